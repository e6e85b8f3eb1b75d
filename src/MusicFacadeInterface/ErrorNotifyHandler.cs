/*
 * Maps native error codes to a facade ErrorId and message, then throws the mapped FacadeException.
 * GlobalObjects.RaiseError routes every facade error through raise_OnErrorHandler. Four known
 * codes have their own mapping, and any other code becomes PB_MSG_UNEXPECTED_ERROR.
 */
using System;

namespace Lanletec.MusicAccessFacade
{
	/// <summary>
	/// Summary description for ErrorNotifyHandler.
	/// </summary>
	public enum ErrorId:int
	{
		PB_MSG_CANNOT_GET_DATA					=	-5,
		PB_MSG_CANNOT_CREATE_SAMURAI_MGR		=	-4,
		PB_MSG_CANNOT_GET_VEP_PROPERTY			=	-3,
		PB_MSG_UNEXPECTED_ERROR					=	-2,
		PB_MSG_CANNOT_OPEN_VEP_DB				=	-1,
	}


	public delegate void ErrorHandler(object sender,IErrorEventArgs param);

	public interface IErrorNotifyHandler
	{
		event ErrorHandler OnErrorHandler;
	}

	internal class ErrorNotifyHandler:IErrorNotifyHandler,IDisposable
	{
		/// <summary>
		/// RaiseError casts the int result to uint before the switch, so a negative int such as
		/// unchecked((int)0x80044100) matches these codes.
		/// </summary>
		private const uint MED_UTILS_E_VEP_OPENDB_FAILED	= 0x80044100;
		private const uint MED_UTILS_E_VEP_PROPTREE_FAILED	= 0x80044103;
		private const uint SAMURAI_E_MANAGER_INIT_FAILED	= 0x80044200;
		private const uint SAMURAI_E_GET_WARNING			= 0x80044205;

		public ErrorNotifyHandler()
		{
			m_Except = new FacadeException();
		}
		public virtual event ErrorHandler OnErrorHandler
		{
			add
			{
				m_OnErrorHandler+=value;
			}
			remove
			{
				m_OnErrorHandler-=value;
			}
		}

		/// <summary>
		/// Param must be an ErrorEventArgs, since its message is set through a cast; for example,
		/// 0x80044103 gives PB_MSG_CANNOT_GET_VEP_PROPERTY (-3) and its channel-data message.
		/// </summary>
		public virtual void raise_OnErrorHandler(Object Sender,IErrorEventArgs Param)
		{
			switch(Param.ErrorId)
			{
				case(MED_UTILS_E_VEP_OPENDB_FAILED):
				{
					m_Except.ErrorID =  ErrorId.PB_MSG_CANNOT_OPEN_VEP_DB;
		    		((ErrorEventArgs)Param).What = "Failed to Open VepDB.";
					break;
				}
				case(MED_UTILS_E_VEP_PROPTREE_FAILED):
				{
					m_Except.ErrorID =  ErrorId.PB_MSG_CANNOT_GET_VEP_PROPERTY;
					((ErrorEventArgs)Param).What ="Failed to Get Vep channel Data.";
					break;
				}
				case(SAMURAI_E_MANAGER_INIT_FAILED):
				{
					m_Except.ErrorID =  ErrorId.PB_MSG_CANNOT_CREATE_SAMURAI_MGR;
					((ErrorEventArgs)Param).What = "Failed to Connect Samurai.";
					break;
				}
				case(SAMURAI_E_GET_WARNING):
				{
					m_Except.ErrorID =  ErrorId.PB_MSG_CANNOT_GET_DATA;
					((ErrorEventArgs)Param).What = "Failed to Get data from Samurai.";
					break;
				}
				default:
				{
					m_Except.ErrorID =  ErrorId.PB_MSG_UNEXPECTED_ERROR;
					((ErrorEventArgs)Param).What ="An unknown error occurred.";
					break;
				}
			}
			// The same exception object is reused for every raise, so each throw overwrites the
			// previous ErrorID and Param.
			m_Except.Param = Param;
			throw m_Except;
		}

		private event ErrorHandler m_OnErrorHandler;

		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		private readonly FacadeException m_Except = null;

	}
}
