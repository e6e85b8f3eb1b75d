/*
 * Holds the set of channels in a list for enumeration and in an index-keyed dictionary for lookup.
 * It also acts as a music container: the monitor's add and remove notifications reach AddMusicData
 * and RemoveMusicData, which pass each item on to the matching channels. A native manual-reset
 * event and a critical section publish the loading state. Signed sets the event and marks
 * AFTER_PROCESSING, UnSigned resets it back to PROCESSING, and Wait blocks until a Signed call.
 * Dispose disposes the channels and frees the native handles.
 */
using System;
using System.Collections.Generic;

namespace Lanletec.DataSource.MusicData
{
    public class ChannelDataCollection : IChannelDataCollection, IMusicContainer, IDisposable
    {
        IList<IChannelData> m_plist;

        /// <summary>
        /// Only AddItem(int, item) fills this dictionary. Channels added through AddItem(item) are
        /// enumerated but cannot be found by the indexer or by Exist.
        /// </summary>
        readonly Dictionary<int, IChannelData> m_dataList = new Dictionary<int, IChannelData>();

        unsafe void* m_hEvent;

        unsafe _RTL_CRITICAL_SECTION* m_pCritical;

        public unsafe ChannelDataCollection()
        {
            m_plist = new List<IChannelData>();
            // CreateEventW with manual reset set to 1 and initial state 0 creates an event that
            // starts unsignaled and stays signaled until it is explicitly reset. The critical
            // section is allocated on the native heap, and cleanUp must delete it.
            m_hEvent = NativeMethods.CreateEventW(null, 1, 0, null);
            m_pCritical = (_RTL_CRITICAL_SECTION*)NativeMethods.@new(sizeof(_RTL_CRITICAL_SECTION));
            NativeMethods.InitializeCriticalSection(m_pCritical);
        }

        public override IEnumerator<IChannelData> GetEnumerator()
        {
            return m_plist.GetEnumerator();
        }

        #region Implementation of IMusicContainer
        #region IChannelDataCollection Members
        ChannelDataState m_State = ChannelDataState.PROCESSING;

        public unsafe ChannelDataState State
        {
            get
            {
                // Entering and leaving the lock before the read makes the getter wait out any
                // Signed or UnSigned call that is in progress.
                NativeMethods.EnterCriticalSection(m_pCritical);
                NativeMethods.LeaveCriticalSection(m_pCritical);
                return m_State;
            }
        }


        public void AddItem(int index, IChannelData item)
        {
            // Dictionary.Add throws on a duplicate index before the list is touched, so the list
            // and the dictionary do not diverge.
            m_dataList.Add(index, item);
            m_plist.Add(item);
        }

        public void AddItem(IChannelData item)
        {
            m_plist.Add(item);
        }

        /// <summary>
        /// Returns null for an index that was never registered, rather than throwing.
        /// </summary>
        public virtual IChannelData this[int index]
        {
            get
            {
                IChannelData pChannelData = null;
                m_dataList.TryGetValue(index, out pChannelData);
                return pChannelData;
            }
        }

        public virtual void AddMusicData(IMusicData item)
        {
            // Each element is cast to ChannelData, and the item is cast to MusicData. Any other
            // implementation of either type throws InvalidCastException.
            foreach (ChannelData pChannelData in m_plist)
            {
                ulong mccbit;
                uint len;
                ulong MccBit = pChannelData.ChannelBit;
                // Example: with ChannelBit 0x0000000300000005, mccbit is first 5 and len is 3.
                mccbit = (uint)(MccBit & 0xffffffff);
                len = (uint)((MccBit >> 32 & 0xffffffff));

                if (0 == len)
                {
                    continue;
                }

                // The mask actually compared is the high half. The item joins only when it has
                // every bit of that mask set: item mccBit 0x7 & 3 == 3 joins, but 0x1 & 3 == 1
                // does not.
                mccbit = len;
                if (mccbit == (((MusicData)item).ChannelDataBit.mccBit & mccbit))
                {
                    pChannelData.AddMusicData(item);
                }
            }

        }

        public virtual void RemoveMusicData(IMusicData item)
        {
            // Every channel is asked to remove the item, whether or not it holds it.
            foreach (ChannelData pChannelData in m_plist)
            {
                pChannelData.RemoveMusicData(item);
            }

        }

        public unsafe void Wait()
        {
            // uint.MaxValue is the Win32 INFINITE timeout, so the call returns only after Signed.
            NativeMethods.WaitForSingleObject(m_hEvent, uint.MaxValue);
        }
        public unsafe void Signed()
        {
            // The event and m_State change inside the same lock, so State never reports a value
            // that disagrees with the event.
            NativeMethods.EnterCriticalSection(m_pCritical);
            NativeMethods.SetEvent(m_hEvent);
            m_State = ChannelDataState.AFTER_PROCESSING;
            NativeMethods.LeaveCriticalSection(m_pCritical);
        }
        public unsafe void UnSigned()
        {
            NativeMethods.EnterCriticalSection(m_pCritical);
            NativeMethods.ResetEvent(m_hEvent);
            m_State = ChannelDataState.PROCESSING;
            NativeMethods.LeaveCriticalSection(m_pCritical);
        }
        public bool Exist(int index)
        {
            IChannelData pChannelData = null;

            m_dataList.TryGetValue(index, out pChannelData);

            return null != pChannelData;
        }
        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                cleanUp();
            }
            else
            {
                cleanUp();
            }
        }

        /// <summary>
        /// Disposes each channel, then the list if it is disposable, then the native event and
        /// critical section. Nulling the pointers makes a repeated call skip the native frees.
        /// </summary>
        unsafe void cleanUp()
        {
            foreach (IChannelData pChannelData in m_plist)
            {
                if (pChannelData is IDisposable)
                {
                    ((IDisposable)pChannelData).Dispose();
                }
            }

            if (m_plist is IDisposable)
            {
                ((IDisposable)m_plist).Dispose();
            }

            if (m_hEvent != null)
            {
                NativeMethods.CloseHandle(m_hEvent);
            }
            m_hEvent = null;

            if (m_pCritical != null)
            {
                NativeMethods.DeleteCriticalSection(m_pCritical);
                NativeMethods.delete(m_pCritical);
                m_pCritical = null;
            }

        }
        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }//public class ChannelDataCollection : ChannelCollection
}
