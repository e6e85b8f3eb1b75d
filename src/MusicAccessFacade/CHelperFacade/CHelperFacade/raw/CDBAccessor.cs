/// <summary>
/// The helper's link to the Samurai content manager.
/// </summary>
class CDBAccessor
{
	private VcmContentManager m_pManager;

	public int Connect()
	{
		return VcmContentManager.Connect(out m_pManager);
	}

	public bool IsOnline()
	{
		return m_pManager.IsOnline;
	}

	public int GetItem(string path, out IVcmXmlContentItem pItem)
	{
		return m_pManager.GetXmlContentItem(path, out pItem);
	}
}
