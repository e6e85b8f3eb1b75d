/*
 * Describes a data request to the helper facade: what to check, the file path, and the state and
 * item the facade writes back.
 */
namespace Lanletec.MusicAccessFacade
{
	public enum samurai_state : int
	{
		FAILED,
		WAIT,
		FINISH
	}
	public enum Material_type:int
	{
		UnKnown=-1,
		STILL,
		ANIMATE
	}

	public enum SamuraiCheck:int
	{
		CheckOnLine,
		GetSamuraiItem
	}

	public interface IHelperSamurai
	{
		SamuraiCheck SamuraiCheckType
		{
			get;
		}
		ISamuraiItem Item
		{
			get;
			set;
		}

		string FilePath
		{
			get;
			set;
		}

		samurai_state State
		{
			get;
			set;
		}

		Material_type SamuraiFileType
		{
			get;
		}
	}
}
