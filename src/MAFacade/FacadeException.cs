/*
 * Exception that carries an ErrorId and optional error arguments. They default to
 * PB_MSG_UNEXPECTED_ERROR and null and can both be set after construction.
 */
using System;
namespace Lanletec.MusicAccessFacade
{
    public class FacadeException : Exception
    {
        IErrorEventArgs m_Param;
        ErrorId m_ErrorID;
        public FacadeException()
        {
            m_Param = null;
            m_ErrorID = ErrorId.PB_MSG_UNEXPECTED_ERROR;
        }
        public IErrorEventArgs Param
        {
            get { return m_Param; }
            set { m_Param = value; }
        }
        public ErrorId ErrorID
        {
            get { return m_ErrorID; }
            set { m_ErrorID = value; }
        }


    }//public class FacadeException : Exception

}
