/*
 * Facade that holds a data manager, native pointers to a proxy and an event handler, a load track
 * and a language setting. Disposal with disposing true tears down through UnInitialize, then
 * disposes the data manager in a finally block so the manager is freed even if teardown throws.
 * The finalizer path only runs UnInitialize. ReleaseProxy is another route to the same teardown.
 * CheckMusicAccess allows every item.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Qualeno.DataSource;
using Qualeno.DataSource.MusicData;

namespace Qualeno.MusicAccessFacade
{
    internal sealed partial class MusicDataFacade : IMusicAccessFacade, IDisposable
    {
        private readonly DataManager m_dataMgr;
        private unsafe CVepProxy* m_pProxy;
        private unsafe CEventHandler* m_pEventHandler;
        private IAudioLoadTrack m_pTrack;
        private string m_strLanguage;

        private void ReleaseProxy()
        {
            this.UnInitialize();
        }

        public void CheckAllChannelDataCount()
        {
        }

        public void SetLanguage(string lang)
        {
            // Stored as given. Null is not rejected.
            this.m_strLanguage = lang;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool CheckMusicAccess(IMusicData musicData)
        {
            // Returns true for any argument, null included.
            bool result = true;
            return result;
        }

        private void OnErrorRaise(object sender, IErrorEventArgs Param)
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.UnInitialize();
                    return;
                }
                finally
                {
                    ((IDisposable)this.m_dataMgr).Dispose();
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
