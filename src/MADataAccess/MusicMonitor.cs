/*
 * Forwards music add and remove notifications to every registered IMusicContainer, in registration
 * order. NotifyMusicUpdate does nothing, and disposal releases nothing.
 */
using System;
using System.Collections.Generic;

namespace Lanletec.DataSource.MusicData
{
    internal class MusicMonitor : IMusicMonitor, IDisposable
    {
        #region Default construction
        public MusicMonitor()
        {

        }
        #endregion
        #region Destructor
        
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                cleanUpfinal();
            }
        }
        void cleanUpfinal()
        {

        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

       
        public virtual void NotifyMusicAdd(Lanletec.DataSource.MusicData.IMusicData item)
        {
            AddNotify(item);
        }

        public virtual void NotifyMusicRemove(Lanletec.DataSource.MusicData.IMusicData item)
        {
            RemoveNotify(item);
        }

        public virtual void NotifyMusicUpdate(Lanletec.DataSource.MusicData.IMusicData item)
        {

        }

        /// <summary>
        /// Duplicates are allowed: registering a container twice delivers each notification twice.
        /// UnRegister removes only the first occurrence.
        /// </summary>
        readonly List<IMusicContainer> m_Observer = new List<IMusicContainer>();

        public void Register(IMusicContainer pItem)
        {
            m_Observer.Add(pItem);
        }


        public void UnRegister(IMusicContainer pItem)
        {
            m_Observer.Remove(pItem);
        }

        private void AddNotify(IMusicData item)
        {
            // Registering or unregistering from inside a notification changes the list during the
            // foreach, and the enumerator then throws InvalidOperationException.
            foreach (IMusicContainer pMusicContainer in m_Observer)
            {
                pMusicContainer.AddMusicData(item);
            }
        }

        private void RemoveNotify(IMusicData item)
        {
            foreach (IMusicContainer pMusicContainer in m_Observer)
            {
                pMusicContainer.RemoveMusicData(item);
            }

        }
    }
}
