/*
 * The loading API of the music facade; MarshalAs U1 makes each isAsyn flag cross to native code as
 * a single byte.
 */
using System.Collections.Generic;
using Lanletec.DataSource.MusicData;

namespace Lanletec.MusicAccessFacade
{
    public interface IMusicAccessFacade
    {
        void SetLanguage(string lang);
        IMusicDataCollection LoadMusicCollection([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isAsyn, IList<SearchCondition> conditions, IAudioLoadTrack pTrack);
        IChannelDataCollection LoadChannelCollection([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isAsyn, IAudioLoadTrack pTrack, ulong showMask);
    }
}
