/*
 * What a load track exposes: its load events and a native wait-event handle.
 */
using System;
using Lanletec.DataSource.MusicData;

namespace Lanletec.MusicAccessFacade
{
	public interface IAudioLoadTrack
	{
		AudioLoadHandler  LoadEvent
		{
			get;
		}

		IntPtr WaitEvent
		{
			get;
		}
	}
}
