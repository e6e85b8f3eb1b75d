/*
 * Holds music items using the list operations of its base, adding a native manual-reset event and
 * a critical section. AddItem and ClearData change the list under the lock and then notify a
 * single registered ICollectionChangeEvent listener. Signed and UnSigned set or reset the event
 * together with m_State, and Wait blocks until a Signed call. Clone(true) builds an independent
 * collection with its own native handles, while Dispose closes the event and frees the critical
 * section.
 */
using System;

namespace Lanletec.DataSource.MusicData
{
    internal class MusicDataCollection : IMusicDataCollection, IDisposable
    {
        unsafe void* m_hEvent;

        unsafe _RTL_CRITICAL_SECTION* m_pCritical;

        public unsafe MusicDataCollection()
        {
            m_hEvent = NativeMethods.CreateEventW(null, 1, 0, null);
            m_pCritical = (_RTL_CRITICAL_SECTION*)NativeMethods.@new(sizeof(_RTL_CRITICAL_SECTION));
            NativeMethods.InitializeCriticalSection(m_pCritical);
        }

        #region Destructor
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
        #endregion


        #region Clone
        /// <summary>
        /// With isDeep false this returns the same instance. A deep clone copies the entries under
        /// this collection's lock and is signaled when this collection is AFTER_PROCESSING, so Wait
        /// on the clone does not block. The clone has no listener registered.
        /// </summary>
        public unsafe override IMusicDataCollection Clone(bool isDeep)
        {
            if (isDeep == true)
            {
                MusicDataCollection clone = new MusicDataCollection();
                NativeMethods.EnterCriticalSection(m_pCritical);
                clone.AddRange(this);
                if (MusicDataState.AFTER_PROCESSING == m_State)
                {
                    clone.Signed();
                }
                NativeMethods.LeaveCriticalSection(m_pCritical);
                return clone;
            }
            return this;
        }
        #endregion

        #region Destructor

        /// <summary>
        /// Nulling after freeing makes a second call skip CloseHandle and DeleteCriticalSection.
        /// </summary>
        unsafe void cleanUp()
        {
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

        #region IMusicDataCollection Members
        public unsafe void Wait()
        {
            // uint.MaxValue is the INFINITE timeout, so the call returns only after Signed.
            NativeMethods.WaitForSingleObject(m_hEvent, uint.MaxValue);
        }
        public unsafe void Signed()
        {
            NativeMethods.EnterCriticalSection(m_pCritical);
            NativeMethods.SetEvent(m_hEvent);
            m_State = MusicDataState.AFTER_PROCESSING;
            NativeMethods.LeaveCriticalSection(m_pCritical);
        }
        public unsafe void UnSigned()
        {
            NativeMethods.EnterCriticalSection(m_pCritical);
            NativeMethods.ResetEvent(m_hEvent);
            m_State = MusicDataState.PROCESSING;
            NativeMethods.LeaveCriticalSection(m_pCritical);
        }
        public unsafe void ClearData()
        {
            // The listener runs while the lock is held. Critical sections are re-entrant for the
            // owning thread, so the listener may call back into this collection from that thread.
            NativeMethods.EnterCriticalSection(m_pCritical);
            this.Clear();
            if (m_pEvent != null)
            {
                m_pEvent.OnClear();
            }
            NativeMethods.LeaveCriticalSection(m_pCritical);
        }

        /// <summary>
        /// Only AddItem and ClearData lock and notify the listener. Calling Add directly, as
        /// ChannelData does, does neither.
        /// </summary>
        public unsafe void AddItem(IMusicData item)
        {
            NativeMethods.EnterCriticalSection(m_pCritical);
            this.Add(item);
            if (m_pEvent != null)
            {
                m_pEvent.OnAdd();
            }
            NativeMethods.LeaveCriticalSection(m_pCritical);
        }
        MusicDataState m_State = MusicDataState.PROCESSING;

        public unsafe MusicDataState State
        {
            get
            {
                NativeMethods.EnterCriticalSection(m_pCritical);
                NativeMethods.LeaveCriticalSection(m_pCritical);
                return m_State;
            }
        }



        /// <summary>
        /// Holds one listener, so a later RegistEvent replaces the earlier one.
        /// </summary>
        ICollectionChangeEvent m_pEvent = null;
        public void RegistEvent(ICollectionChangeEvent Event)
        {
            m_pEvent = Event;
        }
        #endregion
    }//public class MusicDataCollection : MusicCollection
}
