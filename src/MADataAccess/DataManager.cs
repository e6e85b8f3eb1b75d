/*
 * Keeps a master list of music items and a set of channels in step with content-database change
 * callbacks. Each OnChangeContent handler first creates, updates or removes the item in m_AllMusic
 * by content ID, then fixes its channel membership, then recomputes HasMusic for every channel. It
 * returns 0 when a channel was involved and 1 when none was. m_CallBackMusicDic maps content IDs
 * to the items created here, which is how the channel steps find an item. Removals from the master
 * list are announced through m_MusicMonitor, which forwards them to the registered channel set.
 */
using System;
using StringUtilities;
using std;
using System.Collections.Generic;

namespace Lanletec.DataSource.MusicData
{
    //*****************************************************************************************
    // 类  名 : DataManager
    // 功  能 : CDB Data manager
    // 参数1 : 无
    // 返 回 值 : 无
    //*****************************************************************************************
    sealed partial class DataManager : IVepUpdate, IDisposable
    {
        #region member attribute
        
        readonly ChannelDataCollection m_AllChannel;

        /// <summary>
        /// The collections held here are disposed only on the Dispose(false) path.
        /// </summary>
        readonly Dictionary<int, IMusicDataCollection> m_dicMusic;

        readonly MusicDataCollection m_AllMusic;

        readonly MusicMonitor m_MusicMonitor;

        /// <summary>
        /// Maps content ID to item. CreateMusicData fills it, the channel create and update steps
        /// read it, and RemoveMusicDataFromChannelDataCollection removes entries.
        /// </summary>
        readonly Dictionary<String, IMusicData> m_CallBackMusicDic = new Dictionary<string, IMusicData>();

        #endregion

        #region Default construction
        public DataManager()
        {
            m_AllChannel = new ChannelDataCollection();
            m_dicMusic = new Dictionary<int, IMusicDataCollection>();
            m_AllMusic = new MusicDataCollection();
            m_MusicMonitor = new MusicMonitor();
            // Registration makes the monitor forward NotifyMusicRemove and NotifyMusicAdd to the
            // channel set's RemoveMusicData and AddMusicData.
            m_MusicMonitor.Register(m_AllChannel);
        }
        #endregion

        #region Destructor
        /// <summary>
        /// On the disposing path each disposal sits in a finally block, so the monitor, the music
        /// set and the channel set are each disposed even if an earlier step throws. The other path
        /// only disposes the individual items and the keyed collections.
        /// </summary>
        protected void Dispose(bool disposing)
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
                        m_MusicMonitor.Dispose();
                    }
                    finally
                    {
                        try
                        {
                            m_AllMusic.Dispose();
                        }
                        finally
                        {
                            m_AllChannel.Dispose();
                        }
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
        }
        void cleanUpfinal()
        {
            foreach (IMusicData pItem in m_AllMusic)
            {

                if (pItem is IDisposable)
                {
                    ((IDisposable)pItem).Dispose();
                }
            }

            foreach (IMusicDataCollection pTempList in m_dicMusic.Values)
            {
                if (pTempList is IDisposable)
                {
                    ((IDisposable)pTempList).Dispose();
                }
            }
        }


        #endregion
        #region Attribute
        public ChannelDataCollection ChannelSet
        {
            get
            {
                return m_AllChannel;
            }
        }
        public MusicMonitor MusicDataMonitor
        {
            get
            {
                return m_MusicMonitor;
            }
        }
        public MusicDataCollection MusicDataSet
        {
            get
            {
                return m_AllMusic;
            }
        }
        #endregion //Attribute

        #region Implement IVepUpdate

        #region Implementation of IMusicAction
        public void AddMusicData(int key, IMusicData music)
        {

        }

        public void RemoveMusicData(IMusicData music)
        {

        }
        public IMusicDataCollection LoadMusicCollection(int key)
        {
            return null;
        }
        #endregion //Implementation of IMusicAction

        #endregion //Implement IVepUpdate

        #region IInternalNotifyCDB

        unsafe public int OnChangeContentCreateUpdate(char* contentID, int sizeProps, tagCDB_PROPERTY* pPropertyList)
        {
            // A content ID that already exists is neither re-added nor reset, but the channel step
            // still runs for the item already recorded in m_CallBackMusicDic.
            CreateMusicData(contentID, sizeProps, pPropertyList);
            bool relateChannel = CreateMusicDataFromChannelDataCollection(contentID, sizeProps, pPropertyList);
            UpdateMusicNumInChannel(); 
            return (relateChannel == true ? 0 : 1);
        }

        unsafe public int OnChangeContentDeleteUpdate(char* contentID)
        {
            // Removing from m_AllMusic notifies the monitor, which asks every channel to remove
            // the item. The search by content ID that follows then also drops the item's
            // dictionary entry.
            RemoveMusicDataByContentID(contentID);
            bool relateChannel = RemoveMusicDataFromChannelDataCollection(contentID);
            UpdateMusicNumInChannel();
            return (relateChannel == true ? 0 : 1);
        }

        unsafe public int OnChangeContentUpdate(char* contentID, int sizeProps, tagCDB_PROPERTY* pPropertyList)
        {
            // Properties are overwritten in place, and the channel membership is then rebuilt from
            // the new CHANNEL_TYPE and CHANNEL_BITS values.
            UpdateMusicDataByContentID(contentID, sizeProps, pPropertyList);
            bool relateChannel = UpdateMusicDataFromChannelDataCollection(contentID, sizeProps, pPropertyList);
            UpdateMusicNumInChannel();
            return (relateChannel == true ? 0 : 1);
        }

        #endregion

        #region Private Implementation
        /// <summary>
        /// Scans the whole list linearly, using string.Compare's default culture-sensitive
        /// comparison. contentID must be null-terminated. *index is written only on a match, so
        /// callers read it only when the result is true.
        /// </summary>
        unsafe bool CheckItemExist(char* contentID, int* index)
        {
            bool bIsInList = false;

            string strItem = new string(contentID);


            int count = m_AllMusic.Count;
            for (int i = 0; i < count; ++i)
            {
                if (string.Compare(strItem, ((MusicData)m_AllMusic[i]).ContentID) == 0)
                {
                    bIsInList = true;
                    *index = i;
                    break;
                }
            }

            return bIsInList;
        }

        unsafe void CreateMusicData(char* contentID, int sizeProps, tagCDB_PROPERTY* pPropertyList)
        {
            int index;
            if (CheckItemExist(contentID, &index))
            {
                return;
            }
            // The indexer assignment into m_CallBackMusicDic replaces any stale entry for the same
            // content ID instead of throwing.
            MusicData item = new MusicData();
            item.ContentID = new string(contentID);
            SetMusicProperties(item, sizeProps, pPropertyList);
            m_AllMusic.AddItem(item);
            m_CallBackMusicDic[item.ContentID] = item;
        }

        unsafe void UpdateMusicDataByContentID(char* contentID, int sizeProps, tagCDB_PROPERTY* pPropertyList)
        {
            int index;
            if (CheckItemExist(contentID, &index))
            {
                SetMusicProperties((MusicData)m_AllMusic[index], sizeProps, pPropertyList);
            }
        }

        unsafe void RemoveMusicDataByContentID(char* contentID)
        {
            int index;
            if (CheckItemExist(contentID, &index))
            {
                IMusicData item = m_AllMusic[index];
                m_AllMusic.RemoveAt(index);
                m_MusicMonitor.NotifyMusicRemove(item);
            }
        }

        /// <summary>
        /// Property ids not listed in the switch are ignored. An empty value gives 0, false or
        /// UnKnown, while a non-empty, non-numeric value makes int.Parse or double.Parse throw
        /// FormatException. For example, TRACKNUM "7" gives 7 and "" gives 0.
        /// </summary>
        unsafe void SetMusicProperties(MusicData item, int sizeProps, tagCDB_PROPERTY* pPropertyList)
        {
            for (int i = 0; i < sizeProps; ++i)
            {
                string value = ConvertValue(&pPropertyList[i].value);
                switch (pPropertyList[i].propId)
                {
                    case CDB_PROPID.TITLE:
                        item.MusicName = value;
                        break;
                    case CDB_PROPID.ARTIST:
                        item.Artist = value;
                        break;
                    case CDB_PROPID.ALBUM:
                        item.Album = value;
                        break;
                    case CDB_PROPID.FILENAME:
                        item.Filename = value;
                        break;
                    case CDB_PROPID.TRACKNUM:
                        item.TrackNum = ("" == value) ? 0 : int.Parse(value);
                        break;
                    case CDB_PROPID.DURATION:
                        // Invariant culture makes "3.5" parse as 3.5 whatever the thread's locale
                        // is.
                        item.Duration = ("" == value) ? 0 : double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case CDB_PROPID.PROTECTED:
                        item.Protected = ("1" == value);
                        break;
                    case CDB_PROPID.CODEC:
                        item.CodecAudioType = ("" == value) ? AudioCodecType.UnKnown : (AudioCodecType)int.Parse(value);
                        break;
                }
            }
        }

        // the music joins the channels that its channel type and channel bits name
        unsafe bool CreateMusicDataFromChannelDataCollection(char* contentID, int sizeProps, tagCDB_PROPERTY* pPropertyList)
        {
            IMusicData item;
            // Content IDs that CreateMusicData never recorded join no channel.
            if (!m_CallBackMusicDic.TryGetValue(new string(contentID), out item))
            {
                return false;
            }
            // TryParse writes 0 on failure, so a missing or bad CHANNEL_TYPE means type 0. A
            // missing or bad CHANNEL_BITS value means 0, so no channel is joined. If an id
            // repeats, the last occurrence decides.
            ushort channelType = 0;
            ulong channelBits = 0;
            for (int i = 0; i < sizeProps; ++i)
            {
                if (CDB_PROPID.CHANNEL_TYPE == pPropertyList[i].propId)
                    ushort.TryParse(ConvertValue(&pPropertyList[i].value), out channelType);
                else if (CDB_PROPID.CHANNEL_BITS == pPropertyList[i].propId)
                    ulong.TryParse(ConvertValue(&pPropertyList[i].value), out channelBits);
            }
            return AddMusicItemToChannelDataCollection((MusicData)item, channelType, channelBits);
        }

        // the music leaves every channel, then joins those that its properties name now
        unsafe bool UpdateMusicDataFromChannelDataCollection(char* contentID, int sizeProps, tagCDB_PROPERTY* pPropertyList)
        {
            IMusicData item;
            // The item leaves every channel first, so memberships its new bits no longer name do
            // not remain.
            if (m_CallBackMusicDic.TryGetValue(new string(contentID), out item))
            {
                m_AllChannel.RemoveMusicData(item);
            }
            return CreateMusicDataFromChannelDataCollection(contentID, sizeProps, pPropertyList);
        }

        void UpdateMusicNumInChannel()
        {
            // Each channel's ChannelData is cast and its flag is set from the collection's current
            // count, whatever add or remove just happened.
            foreach (IChannelData ch in m_AllChannel)
            {
                ((ChannelData)ch).HasMusic = (ch.Musics.Count > 0);
            }
        }

        unsafe bool RemoveMusicDataFromChannelDataCollection(char* contentID)
        {
            bool relateChannel = false;

            foreach (IChannelData ch in m_AllChannel)
            {
                int sizeData = ch.Musics.Count;
                string strinput = new string(contentID);

                // i advances only when no match is found, because a removal shifts later items
                // down. sizeData is re-read after each removal.
                for (int i = 0; i < sizeData; )
                {
                    if (string.Compare(strinput, ((MusicData)ch.Musics[i]).ContentID) == 0)
                    {
                        ((ChannelData)ch).RemoveMusicData(ch.Musics[i]);
                        relateChannel = true;
                        sizeData = ch.Musics.Count;
                    }
                    else
                        ++i;
                }
            }
            // The dictionary entry is dropped even when no channel held the item.
            if (m_CallBackMusicDic.ContainsKey(new string(contentID)))
            {
                m_CallBackMusicDic.Remove(new string(contentID));
            }
            return relateChannel;
        }

        bool AddMusicItemToChannelDataCollection(MusicData item, System.UInt16 channelType, System.UInt64 channelBits)
        {
            bool relateChannel = false;

            // Tests 32 candidate bits of channelBits and adds the item to the channel whose index
            // equals each set bit's position. Returns true if at least one channel took the item.
            for (uint i = 0; i < 32; ++i)
            {
                ulong result;
                int pos;

                // Type 0 tests the low 32 bits. 1 << i is an int shift, so at i = 31 it yields
                // int.MinValue, which widens to 0xFFFFFFFF80000000 and is trimmed back to
                // 0x80000000 below.
                if (0 == channelType)
                {
                    result = (ulong)(1 << (int)i);
                }
                else
                {
                    // Any nonzero type tests the high 32 bits from the top down. i = 0 gives 1 <<
                    // 31, which after widening and the shift by 32 below becomes bit 63; i = 31
                    // gives 1, which becomes bit 32.
                    result = (ulong)(1 << (31 - (int)i));
                }

                if (0 == channelType)
                {
                    result &= 0xFFFFFFFF;
                }
                else
                {
                    result = result << 32;
                }

                if ((result & channelBits) != 0)
                {
                    // pos is the base-2 logarithm of the single tested bit, used as the channel
                    // index. For example, type 0 with channelBits 0x5 hits bits 0 and 2, so
                    // channels 0 and 2; type 1 with bit 32 set gives channel 32.
                    pos = (int)Math.Log(result, 2.0);

                    // Set bits with no channel registered under that index are skipped.
                    if (m_AllChannel.Exist(pos))
                    {
                        IChannelData pChannelData = m_AllChannel[pos];

                        if (null != pChannelData)
                        {
                            ((ChannelData)pChannelData).AddMusicData(item);
                            relateChannel = true;
                        }
                    }
                }
            }

            return relateChannel;
        }

        /// <summary>
        /// Takes a pointer to an OLE BSTR. A null pointer or a zero SysStringLen gives "". new
        /// string(char*) stops at the first null character.
        /// </summary>
        unsafe string ConvertValue(char** bstr)
        {
            if (*bstr != null && NativeMethods.SysStringLen(*bstr) > 0)
            {
                return new string(*bstr);
            }
            return "";
        }

        void DebugShowData()
        {

        }
        #endregion //Private Implementation

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }//class DataAccess : IVepUpdate, IInternalNotifyCDB

}
