namespace Lanletec.MusicAccessFacade
{
	/// <summary>
	/// Summary description for IHelperFacade.
	/// </summary>
	public interface IHelperFacade
	{
		/// <summary>
		/// Sets State and, on success, Item. On a failed connect or lookup it sets FAILED, then
		/// throws.
		/// </summary>
		void GetDataFromSamurai(IHelperSamurai Samurai);
	}
}
