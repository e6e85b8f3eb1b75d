/*
 * The base class allocates two native std.vector objects in its constructor through InternalInit,
 * and InternalCleanUp frees them with NativeMethods.delete and clears the pointers. Dispose(true)
 * frees them directly. Dispose(false) frees them through cleanUpfinal, which also writes a trace
 * message. StringConvertor adds a string field that ToString, CharArray and op_Implicit return.
 */
using System;
using std;
using System.Diagnostics;

namespace StringUtilities
{
    abstract partial class StringConvertorBase : IDisposable
    {
        protected unsafe std.vector* m_vec_hglobal;
        protected unsafe std.vector* m_vec_bstr;

        #region construction
        protected StringConvertorBase()
        {
            InternalInit();
        }
        #endregion

        #region Destructor
        
        void cleanUp()
        {
            InternalCleanUp();
        }
        void cleanUpfinal()
        {
            InternalCleanUp();
            Trace.WriteLine("Finalizer should not have got called");
        }
        #endregion
        
        #region Init
        protected unsafe void InternalInit()
        {
            m_vec_hglobal = std.vector.InternalAlloc();
            m_vec_bstr = vector.InternalAlloc();
        }
        protected unsafe void InternalCleanUp()
        {
            // The pointers are nulled after deletion so the object holds no dangling addresses.
            NativeMethods.delete(m_vec_hglobal);
            NativeMethods.delete(m_vec_bstr);
            m_vec_hglobal = null;
            m_vec_bstr = null;
        }
        #endregion
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                InternalCleanUp();
            }
            else
            {
                cleanUpfinal();
            }
        }


        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    class StringConvertor : StringConvertorBase
    {
        #region Attribute
        protected string m_String;
        public override string ToString()
        {
            return m_String;
        }
        public char[] CharArray
        {
            // ToCharArray returns a new array on each call, and it throws NullReferenceException
            // while m_String is null.
            get
            {
                return m_String.ToCharArray();
            }
        }



        public string op_Implicit()
        {
            return m_String;
        }
        #endregion
    }

}
