/*
 * Loads channels and music from a native proxy into a shared DataManager and reports progress
 * through an optional IAudioLoadTrack. Each load reopens the proxy, enumerates contents and resets
 * the track's wait event, then runs its work inline or on a new thread. The work raises
 * OnLoadStart, fills collections unless that start is cancelled, and raises per-item events. At
 * the end it sets the wait event and signals the returned collection. The collection is returned
 * at once, so asynchronous callers must wait for those signals. Native failures become thrown
 * FacadeExceptions through the global handler the constructor installs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanletec.DataSource.MusicData;

namespace Lanletec.MusicAccessFacade
{
    unsafe sealed partial class MusicDataFacade : IMusicAccessFacade, IDisposable
    {
        public MusicDataFacade()
        {
            // Installs the global handler and args that GlobalObjects.RaiseError uses, so errors
            // raised anywhere go through them until ReleaseResource clears them.
            GlobalObjects.g_MusicHandler = new ErrorNotifyHandler();
            GlobalObjects.g_MusicParam = new ErrorEventArgs();
            GlobalObjects.g_MusicHandler.OnErrorHandler += new ErrorHandler(OnErrorRaise);
            m_dataMgr = new DataManager();
            m_pEventHandler = new CEventHandler(m_dataMgr);
            m_pProxy = new CVepProxy();
            m_pProxy.Open(m_pEventHandler);
        }

        public IChannelDataCollection LoadChannelCollection(bool isAsyn, IAudioLoadTrack pTrack, ulong showMask)
        {
            VepChannel[] tree;
            // CheckResult throws on a negative result, so a failed open or tree fetch ends the
            // call before any channel is touched.
            CheckResult(m_pProxy.Open(m_pEventHandler));
            CheckResult(m_pProxy.GetChannelTree(m_strLanguage, out tree));
            ChannelDataCollection pChannels = m_dataMgr.ChannelSet;
            List<ChannelData> pLoaded = new List<ChannelData>();
            foreach (VepChannel pNode in tree)
            {
                // Each position maps to one bit: position 3 gives 8, so a showMask of 0x0A keeps
                // positions 1 and 3 and skips the rest.
                ulong channelBit = 1UL << pNode.Position;
                if (0 == (channelBit & showMask))
                {
                    continue;
                }
                // Existing channel objects are reused, so objects from earlier loads are updated
                // in place.
                if (!pChannels.Exist(pNode.Position))
                {
                    pChannels.AddItem(pNode.Position, new ChannelData());
                }
                ChannelData pChannel = (ChannelData)pChannels[pNode.Position];
                pChannel.ChannelId = pNode.Id;
                pChannel.ChannelBit = channelBit;
                pChannel.Name = pNode.Name;
                pChannel.Description = pNode.Description;
                pLoaded.Add(pChannel);
            }
            CheckResult(m_pProxy.EnumContents());
            BeginLoad(pTrack);
            // Cleared before the work starts and signaled only after every channel is done.
            pChannels.UnSigned();
            Run(isAsyn, delegate
            {
                for (int i = 0; i < pLoaded.Count; ++i)
                {
                    IMusicDataCollection pMusics = pLoaded[i].Musics;
                    if (!StartLoad(pTrack, pLoaded[i].ChannelBit, pMusics.Count))
                    {
                        // Passes a copy of the channel's own list, because LoadMusics clears the
                        // target before adding, which would otherwise empty the source.
                        LoadMusics((MusicDataCollection)pMusics, new List<IMusicData>(pMusics), pTrack);
                    }
                    if (null != pTrack)
                    {
                        // ReadedNum counts from 1, so with 4 channels the events report 1/4
                        // through 4/4.
                        using (ChannelDataLoadEventArgsImp pArgs = new ChannelDataLoadEventArgsImp { Total = (uint)pLoaded.Count, ReadedNum = (uint)(i + 1), Channel = pLoaded[i] })
                        {
                            pTrack.LoadEvent.raise_OnChannelLoad(this, pArgs);
                        }
                    }
                }
                SetTrackEvent(pTrack, true);
                pChannels.Signed();
            });
            return pChannels;
        }

        public IMusicDataCollection LoadMusicCollection(bool isAsyn, IList<SearchCondition> conditions, IAudioLoadTrack pTrack)
        {
            CheckResult(m_pProxy.Open(m_pEventHandler));
            CheckResult(m_pProxy.EnumContents());
            MusicDataCollection pResult = new MusicDataCollection();
            BeginLoad(pTrack);
            Run(isAsyn, delegate
            {
                // A music matches only if it meets every condition; with no conditions every music
                // matches.
                List<IMusicData> pMatches = m_dataMgr.MusicDataSet.FindAll(pMusic => conditions.All(pCondition => Meets(pMusic, pCondition)));
                ulong channelBit = 0;
                // The last channel condition whose name is found supplies the bit; with none it
                // stays 0.
                foreach (SearchCondition pCondition in conditions)
                {
                    IChannelData pChannel = (CategoryType.CHANNEL == pCondition.Type) ? FindChannel(pCondition.Name) : null;
                    if (null != pChannel)
                    {
                        channelBit = pChannel.ChannelBit;
                    }
                }
                // Fills the new result unless the track cancels; a cancelled load still sets the
                // event and signals the result.
                if (!StartLoad(pTrack, channelBit, pMatches.Count))
                {
                    LoadMusics(pResult, pMatches, pTrack);
                }
                SetTrackEvent(pTrack, true);
                pResult.Signed();
            });
            return pResult;
        }

        // a channel condition by the channel's name, artist and album by equality
        private bool Meets(IMusicData pMusic, SearchCondition pCondition)
        {
            // Any type other than artist or album, channel included, is treated as a channel name,
            // and an unknown name never matches.
            switch (pCondition.Type)
            {
                case CategoryType.ARTIST:
                    return pCondition.Name == pMusic.Artist;
                case CategoryType.ALBUM:
                    return pCondition.Name == pMusic.Album;
                default:
                    IChannelData pChannel = FindChannel(pCondition.Name);
                    return null != pChannel && pChannel.Musics.Contains(pMusic);
            }
        }

        /// <summary>
        /// Returns the first channel with that name, or null when none has it.
        /// </summary>
        private IChannelData FindChannel(string name)
        {
            foreach (IChannelData pChannel in m_dataMgr.ChannelSet)
            {
                if (pChannel.Name == name)
                {
                    return pChannel;
                }
            }
            return null;
        }

        private void BeginLoad(IAudioLoadTrack pTrack)
        {
            m_pTrack = pTrack;
            // A CAudioLoadTrack needs the channel set to mark channels in its OnLoadStart handler.
            if (pTrack is CAudioLoadTrack)
            {
                ((CAudioLoadTrack)pTrack).ConfigChannelSet(m_dataMgr.ChannelSet);
            }
            SetTrackEvent(pTrack, false);
        }

        private static void SetTrackEvent(IAudioLoadTrack pTrack, bool bSet)
        {
            if (null != pTrack && IntPtr.Zero != pTrack.WaitEvent)
            {
                if (bSet)
                    Module1.SetEvent(pTrack.WaitEvent.ToPointer());
                else
                    Module1.ResetEvent(pTrack.WaitEvent.ToPointer());
            }
        }

        // raises OnLoadStart; true when the track cancels the load
        private bool StartLoad(IAudioLoadTrack pTrack, ulong channelBit, int total)
        {
            AudioLoadEventArgs pArgs = new AudioLoadEventArgs();
            pArgs.ChannelBit = channelBit;
            pArgs.Total = (uint)total;
            if (null != pTrack)
            {
                pTrack.LoadEvent.raise_OnLoadStart(this, pArgs);
            }
            // With no track no handler runs, so Cancel keeps whatever the new args start with.
            return pArgs.Cancel;
        }

        private void LoadMusics(MusicDataCollection pTarget, List<IMusicData> pItems, IAudioLoadTrack pTrack)
        {
            // The target is emptied first, so it ends up holding exactly pItems.
            pTarget.ClearData();
            for (int i = 0; i < pItems.Count; ++i)
            {
                pTarget.AddItem(pItems[i]);
                if (null != pTrack)
                {
                    // Each item raises one OnMusicLoad: 3 items report 1/3, 2/3 and 3/3, and the
                    // args are disposed after each raise.
                    using (MusicLoadEventArgsImp pArgs = new MusicLoadEventArgsImp { Total = (uint)pItems.Count, ReadedNum = (uint)(i + 1), Music = pItems[i] })
                    {
                        pTrack.LoadEvent.raise_OnMusicLoad(this, pArgs);
                    }
                }
            }
        }

        private static void Run(bool isAsyn, ThreadStart pWork)
        {
            // The thread is started and not joined; the caller learns of completion only through
            // the signals the work sets at its end.
            if (isAsyn)
                new Thread(pWork).Start();
            else
                pWork();
        }

        private void CheckResult(int hr)
        {
            if (hr < 0)
            {
                // RaiseError throws, so this returns only when hr is zero or positive.
                GlobalObjects.RaiseError(this, hr);
            }
        }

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
                // Destructs and frees the native proxy, then asks COM to unload DLLs no longer in
                // use, with no delay.
                Module1.Destruct(m_pProxy);
                Module1.delete(m_pProxy);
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
        private CVepProxy m_pProxy;
        private CEventHandler m_pEventHandler;
        private IAudioLoadTrack m_pTrack;
        private string m_strLanguage;

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally makes sure the data manager is disposed even if releasing the native
                // resources throws.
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
