/*
 * Lazily creates one facade and hands that same instance to every caller. DeleteInstance disposes
 * it when it implements IDisposable and then clears the slot, so the next create call builds a
 * fresh facade.
 */
using System;

namespace Qualeno.MusicAccessFacade
{
    public class MusicDataFacadeFactory
    {
        private static IMusicAccessFacade m_MusicData = null;

        public static IMusicAccessFacade CreateMusicAccessFacadeInstance()
        {
            if (m_MusicData == null)
            {
                m_MusicData = new MusicDataFacade();
            }
            return m_MusicData;
        }

        public static void DeleteInstance()
        {
            if (m_MusicData != null)
            {
                if (m_MusicData is IDisposable)
                {
                    ((IDisposable)m_MusicData).Dispose();
                }
            }
            // The slot is cleared even when it was already null, so repeated deletes are harmless.
            m_MusicData = null;
        }
    }
}
