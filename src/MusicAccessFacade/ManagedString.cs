using System;

namespace Lanletec.MusicAccessFacade
{
	/// <summary>
	/// Summary description for ManagedString.
	/// </summary>
	partial class ManagedString : IDisposable
	{
		unsafe public ManagedString( string str)
		{
			m_str = str;
			m_pTStr = null;
		}

		/// <summary>
		/// Only an explicit Dispose frees the buffer; disposing false does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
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

		unsafe private void Release()
		{
			// The pointer is reset after freeing, so a second Dispose does not pass the freed
			// pointer again.
			NativeMethods.delete(m_pTStr);
			m_pTStr = null;
		}

		private string m_str;
		unsafe private char* m_pTStr;
	}
}
