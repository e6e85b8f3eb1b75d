/*
 * Declares channel processing stages and two interfaces: one for adding and removing music items,
 * and one for receiving add, remove and update notifications.
 */
using Qualeno.DataSource;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Qualeno.DataSource.MusicData
{
    public enum ChannelDataState
    {
        BEFORE_PROCESSING,      
        PROCESSING,
        AFTER_PROCESSING
    }
    internal interface IMusicContainer
    {
        void AddMusicData(IMusicData item);
        void RemoveMusicData(IMusicData item);
    }

    internal interface IMusicMonitor
    {
        void NotifyMusicAdd(IMusicData item);
        void NotifyMusicRemove(IMusicData item);
        void NotifyMusicUpdate(IMusicData item);
    }

}
