/*
 * Describes one music item: its content ID, title, artist, album, file name, track number,
 * duration, protection flag and codec, plus a ChannelBit and a ChannelMask used for channel
 * matching. Only the MusicName and Filename setters raise PropertyChanged, and they raise it
 * through raise_PropertyChanged after checking for subscribers. Disposing with disposing true
 * disposes Channels when it is disposable, then the mask, then the bit object.
 */
using System;
using System.ComponentModel;
namespace Lanletec.DataSource.MusicData
{
    internal class MusicData : IMusicData, IDisposable
    {
        #region Notify
        PropertyChangedEventHandler m_PropertyChanged;
        /// <summary>
        /// Explicit accessors keep the handler in m_PropertyChanged, so raise_PropertyChanged can
        /// invoke it directly.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                m_PropertyChanged += value;

            }
            remove
            {
                m_PropertyChanged -= value;
            }
        }

        public virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Nothing here checks for null. Callers must first confirm a subscriber exists, or
            // Invoke on a null delegate throws NullReferenceException.
            m_PropertyChanged.Invoke(sender, e);
        }

        private void Fire_PropertyChanged(string propertyName)
        {
            PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);

            if (null != m_PropertyChanged)
            {
                raise_PropertyChanged(this, e);
            }
        }
        #endregion
        /// <summary>
        /// The key that DataManager matches and that m_CallBackMusicDic is keyed by.
        /// </summary>
        public string ContentID
        {
            get { return m_strContentID; }
            set { m_strContentID = value; }
        }


        #region Attribute

        String m_MusicName;
        public virtual String MusicName
        {
            get { return m_MusicName; }
            // The event is raised on every set, even when the value is unchanged.
            set
            {
                m_MusicName = value;
                PropertyChangedEventArgs args = new PropertyChangedEventArgs("MusicName");
                if (null != m_PropertyChanged)
                {
                    raise_PropertyChanged(this, args);
                }
            }
        }

        String m_Artist;
        public virtual String Artist
        {
            get { return m_Artist; }
            // Artist, Album, TrackNum, Duration, Protected and CodecAudioType change without
            // raising PropertyChanged.
            set { m_Artist = value; }
        }

        String m_Filename;
        public virtual String Filename
        {
            get { return m_Filename; }
            set
            {
                m_Filename = value;
                PropertyChangedEventArgs args = new PropertyChangedEventArgs("Filename");
                if (null != m_PropertyChanged)
                {
                    raise_PropertyChanged(this, args);
                }
            }
        }

        String m_Album;

        /// <summary>
        /// The reference is fixed, but its mccBit and appBit remain settable.
        /// ChannelDataCollection.AddMusicData compares mccBit with each channel's mask.
        /// </summary>
        readonly ChannelBit m_ChannelBit = new ChannelBit();
        public ChannelBit ChannelDataBit
        {
            get { return m_ChannelBit; }
        }

        readonly ChannelMask m_ChannelMask = new ChannelMask();
        public ChannelMask ChannelDataMask
        {
            get { return m_ChannelMask; }
        }

        IChannelDataCollection m_pChannels;
        public virtual IChannelDataCollection Channels
        {
            get { return m_pChannels; }
        }
        public virtual String Album
        {
            get { return m_Album; }
            set { m_Album = value; }
        }

        String m_strContentID;
        int m_TrackNum = 0;
        public virtual int TrackNum
        {
            get { return m_TrackNum; }
            set { m_TrackNum = value; }
        }

        double m_Length = 0;
        public virtual double Duration
        {
            get { return m_Length; }
            set { m_Length = value; }
        }

        bool m_Protected = false;
        public virtual bool Protected
        {
            get { return m_Protected; }
            set { m_Protected = value; }
        }

        AudioCodecType m_CodecAudioType;
        public virtual AudioCodecType CodecAudioType
        {
            get { return m_CodecAudioType; }
            set { m_CodecAudioType = value; }
        }

        #endregion
        #region Destructor
        
        /// <summary>
        /// Each step of the disposing path sits in a finally block, so the mask and bit objects are
        /// disposed even if an earlier step throws. The other path only disposes Channels.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    cleanUp();

                }
                finally
                {
                    try
                    {
                        m_ChannelMask.Dispose();
                    }
                    finally
                    {
                        m_ChannelBit.Dispose();
                    }

                }
            }
            else
            {
                cleanUpfinal();
            }
        }

        void cleanUp()
        {
            if (m_pChannels is IDisposable)
            {
                ((IDisposable)m_pChannels).Dispose();
            }
        }
        void cleanUpfinal()
        {
            if (m_pChannels is IDisposable)
            {
                ((IDisposable)m_pChannels).Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }//public class MusicData : IMusicData
}
