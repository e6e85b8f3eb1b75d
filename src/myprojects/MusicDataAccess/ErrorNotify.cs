/*
 * Turns native error codes into a thrown FacadeException and keeps a thread-safe multicast list of
 * error subscribers. The public OnErrorHandler accessors forward to a private event, and that
 * event's synchronized accessors combine delegates into m_ErrorHandlers. raise_m_OnErrorHandler
 * invokes that list. raise_OnErrorHandler does not call subscribers. It maps the error id to an
 * ErrorId and a message, attaches the arguments, and throws one exception instance that the object
 * reuses. Both release hooks used by Dispose are empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Qualeno.DataSource.MusicData;

namespace Qualeno.MusicAccessFacade
{
    internal class ErrorNotifyHandler : IErrorNotifyHandler, IDisposable
    {
        private ErrorHandler m_ErrorHandlers;

        private void ReleaseManaged()
        {
        }

        private void ReleaseUnmanaged()
        {
        }

        public virtual event ErrorHandler OnErrorHandler
        {
            add
            {
                this.m_OnErrorHandler += value;
            }
            remove
            {
                this.m_OnErrorHandler -= value;
            }
        }

        [SpecialName]
        public virtual void raise_OnErrorHandler(object Sender, IErrorEventArgs Param)
        {
            // Example: 0x80044200 sets the connect-failure id and its message. Any id not listed
            // falls to the unknown-error case. Each case casts Param to ErrorEventArgs, so any
            // other IErrorEventArgs implementation throws InvalidCastException.
            uint nErrorId = Param.ErrorId;
            switch (nErrorId)
            {
                case 0x80044100u:
                    this.m_Except.ErrorID = ErrorId.VEP_CDE_E_OPEN_VEPDB_FAIL;
                    ((ErrorEventArgs)Param).What = "Failed to Open VepDB.";
                    break;
                case 0x80044103u:
                    this.m_Except.ErrorID = ErrorId.VEP_CDE_E_GET_SAMURAI_FAIL;
                    ((ErrorEventArgs)Param).What = "Failed to Get Vep channel Data.";
                    break;
                case 0x80044200u:
                    this.m_Except.ErrorID = ErrorId.VEP_CDE_E_CONNECT_SAMURAI_FAIL;
                    ((ErrorEventArgs)Param).What = "Failed to Connect Samurai.";
                    break;
                case 0x80044205u:
                    this.m_Except.ErrorID = ErrorId.VEP_CDE_E_GET_DATA;
                    ((ErrorEventArgs)Param).What = "Failed to Get data from Samurai.";
                    break;
                default:
                    this.m_Except.ErrorID = ErrorId.VEP_CDE_E_UNKNOWN;
                    ((ErrorEventArgs)Param).What = "An unknown error occurred.";
                    break;
            }
            this.m_Except.Param = Param;
            // The same exception object is thrown every time, so each call overwrites the ErrorID
            // and Param that earlier throws carried.
            throw this.m_Except;
        }

        private event ErrorHandler m_OnErrorHandler
        {
            // Synchronized locks on this instance, so concurrent adds and removes cannot lose a
            // delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_ErrorHandlers = (ErrorHandler)Delegate.Combine(this.m_ErrorHandlers, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_ErrorHandlers = (ErrorHandler)Delegate.Remove(this.m_ErrorHandlers, value);
            }
        }

        [SpecialName]
        protected void raise_m_OnErrorHandler(object sender, IErrorEventArgs param)
        {
            // The local copy keeps a remove on another thread from nulling the list between the
            // check and the call.
            ErrorHandler errorHandler = this.m_ErrorHandlers;
            if (errorHandler != null)
            {
                errorHandler(sender, param);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // disposing true runs only the managed release. The finalizer path runs only the
            // unmanaged one.
            if (disposing)
            {
                this.ReleaseManaged();
                return;
            }
            this.ReleaseUnmanaged();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private readonly FacadeException m_Except = new FacadeException();
    }
}
