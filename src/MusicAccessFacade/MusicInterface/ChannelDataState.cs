/*
 * Three processing stages of channel data, starting at zero.
 */
namespace Lanletec.DataSource.MusicData
{
	public enum ChannelDataState:int
	{
		BEFORE_PROCESSING=0,
		PROCESSING,AFTER_PROCESSING
	}
}
