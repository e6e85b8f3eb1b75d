/*
 * Carries an error code and its message to error handlers. Callers see only the read-only
 * interface, while the internal class lets GlobalObjects set the code and ErrorNotifyHandler write
 * the message.
 */
using System;

namespace Lanletec.MusicAccessFacade
{
	/// <summary>
	/// Summary description for ErrorEventArgs.
	/// </summary>	
	public interface IErrorEventArgs
	{
		uint			ErrorId
		{
			get;
		}
		string			What 
		{
			get;
		}
	}

	internal class ErrorEventArgs : System.EventArgs,IErrorEventArgs,IDisposable
	{
		public ErrorEventArgs()
		{
		}
		private uint	m_ErrorId;
		private uint	m_ObjectId;
		private string	m_What;

		public virtual uint ErrorId 
		{
			get
			{
				return m_ErrorId;
			}
			set
			{
				m_ErrorId=value;
			}
		}	

		public uint ObjectId
		{
			get
			{
				return m_ObjectId;
			}
			set
			{
				m_ObjectId=value;
			}
		}

		public virtual string  What 
		{
			get
			{
				return m_What;
			}
			set
			{
				m_What=value;
			}
		}

		/// <summary>
		/// Holds nothing to release; Dispose exists to meet IDisposable.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
