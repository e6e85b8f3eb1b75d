/*
 * Represents one channel category with its id, packed channel bits, description and its own
 * collection of music items. The constructor registers the channel as the collection's change
 * listener, so the collection's AddItem and ClearData calls set and clear MusicsLoaded.
 * AddMusicData and RemoveMusicData keep a Filename-keyed dictionary and the collection in step,
 * and they maintain HasMusic. Disposing the channel disposes its collection and then the
 * MusicProperty base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Lanletec.DataSource.MusicData
{
    internal class ChannelData : MusicProperty, IChannelData, ICollectionChangeEvent
    {
        /// <summary>
        /// The channel registers itself before the collection is stored, so the collection's
        /// AddItem and ClearData calls reach OnAdd and OnClear here from the start.
        /// </summary>
        public ChannelData()
        {
            MusicDataCollection pMusics = new MusicDataCollection();
            pMusics.RegistEvent(this);
            m_pMusics = pMusics;
            Type = CategoryType.CHANNEL;
        }

        #region Attribute

        uint m_ChannelId;
        public virtual uint ChannelId
        {
            get { return m_ChannelId; }
            set { m_ChannelId = value; }
        }

        /// <summary>
        /// Holds two 32-bit halves. ChannelDataCollection.AddMusicData matches items against the
        /// high half only and skips the channel when the high half is zero.
        /// </summary>
        ulong m_ChannelBit;
        public virtual ulong ChannelBit
        {
            get { return m_ChannelBit; }
            set { m_ChannelBit = value; }
        }

        String m_ChannelName;

        String m_Description;
        public virtual string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        bool m_MusicsLoaded;

        IMusicDataCollection m_pMusics;
        public virtual IMusicDataCollection Musics
        {
            get { return m_pMusics; }
        }

        bool m_HasMusic = false;
        public virtual bool HasMusic
        {
            get { return m_HasMusic; }
            set { m_HasMusic = value; }
        }

        public virtual bool MusicsLoaded
        {
            get { return m_MusicsLoaded; }
            set { m_MusicsLoaded = value; }
        }



        #endregion
        #region MusicCollectionEvent
        /// <summary>
        /// Called by MusicDataCollection.ClearData while that collection holds its lock.
        /// </summary>
        public virtual void OnClear()
        {
            m_MusicsLoaded = false;
        }

        /// <summary>
        /// Called by MusicDataCollection.AddItem. AddMusicData below uses Add rather than AddItem.
        /// </summary>
        public virtual void OnAdd()
        {
            m_MusicsLoaded = true;
        }
        #endregion
        #region AddRemove
        /// <summary>
        /// Keyed by Filename, so a second item with the same file name is ignored. A null Filename
        /// makes ContainsKey throw ArgumentNullException.
        /// </summary>
        readonly Dictionary<string, IMusicData> m_MusicDic = new Dictionary<string, IMusicData>();
        public void AddMusicData(IMusicData item)
        {
            if (!m_MusicDic.ContainsKey(item.Filename))
            {
                m_MusicDic.Add(item.Filename, item);
                m_pMusics.Add(item);
                if (m_pMusics.Count > 0)
                    m_HasMusic = true;
            }
        }

        /// <summary>
        /// The item is removed from the collection even when its file name is not in the
        /// dictionary. HasMusic is cleared once the collection is empty.
        /// </summary>
        public void RemoveMusicData(IMusicData item)
        {
            if (m_MusicDic.ContainsKey(item.Filename))
                m_MusicDic.Remove(item.Filename);
            m_pMusics.Remove(item);
            if (m_pMusics.Count <= 0)
                m_HasMusic = false;
        }
        #endregion

        #region Destructor
      
        /// <summary>
        /// Both paths dispose the music collection first and call base.Dispose in a finally block,
        /// so the base runs even if the collection's disposal throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    cleanUp();

                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                try
                {
                    cleanUpfinal();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        void cleanUp()
        {
            if (m_pMusics is IDisposable)
            {
                ((IDisposable)m_pMusics).Dispose();
            }
        }
        void cleanUpfinal()
        {
            if (m_pMusics is IDisposable)
            {
                ((IDisposable)m_pMusics).Dispose();
            }
        }


        #endregion

    }//public class ChannelData : MusicProperty
}
