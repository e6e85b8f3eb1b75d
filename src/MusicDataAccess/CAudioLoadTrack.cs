/*
 * Keeps one Win32 event handle in a static field that every instance shares, with static helpers
 * that create it, signal it, reset it and close it. Each instance also holds a load handler and a
 * channel collection. When loading starts, the handler's callback writes the track count and a
 * has-music flag into the channel that matches the event's channel bit. Call ConfigChannelSet
 * before any load-start callback runs. Disposing any instance closes the shared handle.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Qualeno.DataSource.MusicData;

namespace Qualeno.MusicAccessFacade
{
    public class CAudioLoadTrack : IAudioLoadTrack, IDisposable
    {
        private readonly AudioLoadHandler m_LoadEvent;
        private ChannelDataCollection m_ChannelSet;
        /// <summary>
        /// Shared by all instances. Zero means no event exists, and every helper checks for zero
        /// before touching the handle.
        /// </summary>
        private static IntPtr m_hEvent;


        public virtual AudioLoadHandler LoadEvent
        {
            get
            {
                return this.m_LoadEvent;
            }
        }

        public virtual IntPtr WaitEvent
        {
            get
            {
                return CAudioLoadTrack.m_hEvent;
            }
        }

        public static unsafe void Signed()
        {
            if (CAudioLoadTrack.m_hEvent.ToPointer() != null)
            {
                // Signals the event only when a handle exists. When the field is zero the call
                // does nothing.
                global::Module1.SetEvent(CAudioLoadTrack.m_hEvent.ToPointer());
            }
        }

        public static unsafe void Unsigned()
        {
            if (CAudioLoadTrack.m_hEvent.ToPointer() != null)
            {
                // Returns the event to the non-signaled state. When no handle exists the call does
                // nothing.
                global::Module1.ResetEvent(CAudioLoadTrack.m_hEvent.ToPointer());
            }
        }

        public static unsafe IntPtr CreateWaitEvent()
        {
            if (CAudioLoadTrack.m_hEvent.ToPointer() != null)
            {
                // Closes any earlier handle first, so calling this again replaces the event
                // instead of leaking the old one.
                global::Module1.CloseHandle(CAudioLoadTrack.m_hEvent.ToPointer());
            }
            // With the standard CreateEventW arguments this makes an unnamed manual-reset event
            // that starts signaled.
            IntPtr intPtr = new IntPtr(global::Module1.CreateEventW(null, 1, 1, null));
            CAudioLoadTrack.m_hEvent = intPtr;

            return CAudioLoadTrack.m_hEvent;
        }

        public static unsafe void DeleteWaitEvent()
        {
            if (CAudioLoadTrack.m_hEvent.ToPointer() != null)
            {
                global::Module1.CloseHandle(CAudioLoadTrack.m_hEvent.ToPointer());
            }
            IntPtr intPtr = new IntPtr(0);
            // Zeroing the field makes later Signed, Unsigned and close calls skip the stale
            // handle.
            CAudioLoadTrack.m_hEvent = intPtr;
        }

        /// <summary>
        /// Must run before a load-start callback, because the callback indexes into this collection
        /// without a null check.
        /// </summary>
        public void ConfigChannelSet(ChannelDataCollection value)
        {
            this.m_ChannelSet = value;
        }

        private void LoadEvent_OnLoadStart(object Sender, AudioLoadEventArgs Param)
        {
            // The channel bit is mapped to an index through its base-2 logarithm. For example, bit
            // 8 gives index 3. A value that is not a power of two is truncated, so 6 gives about
            // 2.58 and then index 2.
            int num = (int)Math.Log((double)Param.ChannelBit, 2.0);
            IChannelData indexer = this.m_ChannelSet[num];
            if (indexer != null)
            {
                ((ChannelData)indexer).MusicCount = Param.Total;
                // A total of 0 clears HasMusic. Any other total sets it.
                bool flag = Param.Total != 0u;
                ((ChannelData)indexer).HasMusic = flag;
            }
            // Cancel is set whether or not a channel was found at that index.
            Param.Cancel = true;
        }

        private unsafe void UnInitialize()
        {
            this.m_LoadEvent.OnLoadStart -= this.LoadEvent_OnLoadStart;
            // The handle is static, so this instance's teardown also closes the event for every
            // other instance.
            if (CAudioLoadTrack.m_hEvent.ToPointer() != null)
            {
                global::Module1.CloseHandle(CAudioLoadTrack.m_hEvent.ToPointer());
                IntPtr intPtr = new IntPtr(0);
                CAudioLoadTrack.m_hEvent = intPtr;
            }
        }

        public void Release()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // When disposing is true, the finally block disposes the load handler even if
            // UnInitialize throws. The finalizer path skips that handler and only runs
            // UnInitialize.
            if (disposing)
            {
                try
                {
                    this.UnInitialize();
                    return;
                }
                finally
                {
                    ((IDisposable)this.m_LoadEvent).Dispose();
                }
            }
            this.UnInitialize();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
