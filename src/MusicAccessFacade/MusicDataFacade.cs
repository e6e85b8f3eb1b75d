using System;
using Lanletec.DataSource.MusicData;

namespace Lanletec.MusicAccessFacade
{
    unsafe sealed partial class MusicDataFacade : IMusicAccessFacade, IDisposable
    {
        public void SetLanguage(string lang)
        {
            m_strLanguage = lang;
        }

        private void OnErrorRaise(Object sender, IErrorEventArgs Param)
        {

        }

        private void ReleaseResource()
        {

            if (m_pProxy != null)
            {
                CVepProxy* pProxy;
                pProxy = m_pProxy;
                Module1.ama(pProxy);
                Module1.delete(pProxy);
                m_pProxy = null;

                Module1.CoFreeUnusedLibrariesEx(0, 0);
            }

            if (null != GlobalObjects.g_MusicHandler)
            {
                GlobalObjects.g_MusicHandler.Dispose();
            }
            GlobalObjects.g_MusicHandler = null;

            if (null != GlobalObjects.g_MusicParam)
            {
                GlobalObjects.g_MusicParam.Dispose();
            }
            GlobalObjects.g_MusicParam = null;

            IAudioLoadTrack pTrack = m_pTrack;
            if (null!= pTrack)
            {
                IDisposable pDispose = pTrack as IDisposable;
                if (null != pDispose)
                {
                    pDispose.Dispose();
                }
            }
        }

        readonly private DataManager m_dataMgr;
        private CVepProxy* m_pProxy;
        private CEventHandler* m_pEventHandler;
        private IAudioLoadTrack m_pTrack;
        private string m_strLanguage;

        protected void Dispose(bool e)
        {
            if (e)
            {
                try
                {
                    ReleaseResource();
                } 
                finally
                {
                    m_dataMgr.Dispose();
                }
            } 
            else
            {
                ReleaseResource();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    } 
}
