/*
 * Keeps one shared facade: CreateMusicAccessFacadeInstance makes it on first call, and
 * DeleteInstance disposes it and clears the slot so the next call builds a new one.
 */
using System;
using Lanletec.DataSource.MusicData;

namespace Lanletec.MusicAccessFacade
{
    public class MusicDataFacadeFactory
    {       
        public static IMusicAccessFacade CreateMusicAccessFacadeInstance()
        {
            if (null == m_MusicData)
            {
                m_MusicData = new MusicDataFacade();
            }
            return m_MusicData;
        }
        public static void DeleteInstance()
        {
            if(m_MusicData!=null)
            {
                IDisposable pDispose = m_MusicData as IDisposable;
                if(null!=pDispose)
                    pDispose.Dispose();
            }
            m_MusicData = null;
        }
        private static IMusicAccessFacade m_MusicData = null;
    }
}
