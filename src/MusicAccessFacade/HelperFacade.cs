/*
 * Gives one shared helper that fetches data through a lazily made CDBAccessor. CreateInstance
 * builds the helper on first use; DestoryInstance disposes it and clears it so the next call
 * builds a new one. GetDataFromSamurai connects, then either reports whether the accessor is
 * online or wraps the item at the caller's file path, and writes the outcome to the caller's
 * State.
 */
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
		
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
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

		public void GetDataFromSamurai(IHelperSamurai Samurai)
		{
			if(null == m_pDBAccessor)
			{
				m_pDBAccessor = new CDBAccessor();
			}
			int hr = m_pDBAccessor.Connect();
			if(hr >= 0)
			{
				if(Samurai.SamuraiCheckType == SamuraiCheck.CheckOnLine)
				{
					Samurai.State = m_pDBAccessor.IsOnline() ? samurai_state.FINISH : samurai_state.FAILED;
					return;
				}
				Samurai.State = samurai_state.WAIT;
				IVcmXmlContentItem pItem;
				hr = m_pDBAccessor.GetItem(Samurai.FilePath, out pItem);
				if(hr >= 0)
				{
					Samurai.Item = new SamuraiItem(pItem, Samurai.FilePath);
					Samurai.State = samurai_state.FINISH;
					return;
				}
			}
			// Reached when Connect or GetItem fails; State is set first, because RaiseError then
			// throws a FacadeException mapped from hr.
			Samurai.State = samurai_state.FAILED;
			GlobalObjects.RaiseError(this, hr);
		}

		private void Release()
		{
			// Drops the accessor, so the next GetDataFromSamurai makes and connects a new one.
			m_pDBAccessor = null;
		}

		private CDBAccessor m_pDBAccessor;
	}
}
