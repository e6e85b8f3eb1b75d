/// <summary>
/// The facade's link to the VEP content database: it opens it, reads the channel tree and the contents,
/// and advises the event handler.
/// </summary>
unsafe class CVepProxy
{
	private VepContentDB m_pDB;
	private CEventHandler m_pHandler;

	// S_OK at once when the database is open already
	public int Open(CEventHandler pHandler)
	{
		if(null != m_pDB)
			return 0;
		int hr = VepContentDB.Open(out m_pDB);
		if(hr >= 0)
		{
			m_pHandler = pHandler;
			m_pDB.Advise(pHandler);
		}
		return hr;
	}

	public int GetChannelTree(string language, out VepChannel[] tree)
	{
		return m_pDB.GetChannelTree(language, out tree);
	}

	// each content reaches the handler as a create event
	public int EnumContents()
	{
		return m_pDB.EnumContents(m_pHandler);
	}

	public void Unadvise()
	{
		if(null != m_pDB)
			m_pDB.Unadvise(m_pHandler);
	}

	public void Close()
	{
		m_pDB = null;
		m_pHandler = null;
	}
}
