/*
 * Contracts for adding and removing music and for being told of music changes, plus the three
 * processing stages of music data.
 */
namespace Lanletec.DataSource.MusicData
{
	interface IMusicContainer
	{
		void AddMusicData(IMusicData item);
		void RemoveMusicData(IMusicData item);
	}

	interface IMusicMonitor
	{
		void NotifyMusicUpdate(IMusicData item);
		void NotifyMusicAdd(IMusicData item);
		void NotifyMusicRemove(IMusicData item);
	}

	enum MusicDataState:int
	{
		BEFORE_PROCESSING=0,
		PROCESSING,
		AFTER_PROCESSING
	}
}
