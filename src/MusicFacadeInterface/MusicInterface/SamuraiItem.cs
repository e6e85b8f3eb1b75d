namespace Lanletec.MusicAccessFacade
{
	/// <summary>
	/// UNIQUE takes the first match; MULTIPLE joins all matches with Param.
	/// </summary>
	public enum FLAG_PROPERTY_PATH
	{
		UNIQUE,
		MULTIPLE
	}

	/// <summary>
	/// Summary description for ISamuraiItem.
	/// </summary>
	public interface ISamuraiItem
	{
		string ObtainProperty  (string xPath, string Param, FLAG_PROPERTY_PATH lPropertyFlags);
		string FilePath  { get; }
	}
}
