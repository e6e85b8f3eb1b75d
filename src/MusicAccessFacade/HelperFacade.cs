using System;


namespace Lanletec.MusicAccessFacade
{
	/// <summary>
	/// Summary description for HelperFacade.
	/// </summary>
	public partial class HelperFacade:IHelperFacade, IDisposable
	{	
		unsafe public static IHelperFacade CreateInstance()
		{
			if( null == m_pInstance )
			{
				m_pInstance = new HelperFacade();
			}
			return m_pInstance;
		}

		unsafe public static void DestoryInstance()
		{
            if (m_pInstance != null)
            {
                IDisposable pDispose = m_pInstance as IDisposable;
                if (null != pDispose)
                    pDispose.Dispose();
            }
            m_pInstance = null;
		}

		private static IHelperFacade m_pInstance = null;
		private unsafe HelperFacade()
		{
			m_pDBAccessor = null;
		}
		
		protected virtual void Dispose(bool e)
		{
			if(e)
			{
				Release();
			}
			else
			{
				Release();
			}
		}

		public void Dispose()
		{
			// Take yourself off the Finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe CDBAccessor* m_pDBAccessor;
	}
}
