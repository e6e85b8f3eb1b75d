/// <summary>
/// The sink that the proxy advises: it hands each event of the VEP content database to IVepUpdate.
/// </summary>
unsafe class CEventHandler : IVepContentSink
{
	private readonly IVepUpdate m_pUpdate;

	public CEventHandler(IVepUpdate pUpdate)
	{
		m_pUpdate = pUpdate;
	}

	public int OnContentCreated(char* contentID, int sizeProps, tagCDB_PROPERTY* pPropertyList)
	{
		return m_pUpdate.OnChangeContentCreateUpdate(contentID, sizeProps, pPropertyList);
	}

	public int OnContentUpdated(char* contentID, int sizeProps, tagCDB_PROPERTY* pPropertyList)
	{
		return m_pUpdate.OnChangeContentUpdate(contentID, sizeProps, pPropertyList);
	}

	public int OnContentDeleted(char* contentID)
	{
		return m_pUpdate.OnChangeContentDeleteUpdate(contentID);
	}
}
