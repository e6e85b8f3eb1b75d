/*
 * Wraps a content item for one file path and reads properties from it by XPath, holding a lock for
 * each read. ReleaseLink and Dispose drop the item and lock, after which ObtainProperty cannot be
 * used.
 */
using System;


namespace Lanletec.MusicAccessFacade
{
    unsafe partial class SamuraiItem : ISamuraiItem, IDisposable
    {

        virtual public string FilePath
        {
            get
            {
                return m_Filename;
            }
        }        

        public SamuraiItem(IVcmXmlContentItem pItem, string filename)
        {
            m_pPtrItem = pItem;
            m_Filename = filename;
            m_pLocker = new Helper.System.Locker.CLocker();
        }

        // UNIQUE: the first match's text; MULTIPLE: every match's text joined by Param; no match: ""
        public virtual string ObtainProperty(string xPath, string Param, FLAG_PROPERTY_PATH lPropertyFlags)
        {
            // The lock is taken before the try, so the finally only unlocks a lock that was
            // acquired.
            m_pLocker.Lock();
            try
            {
                string[] values = m_pPtrItem.SelectValues(xPath);
                if (values.Length == 0)
                {
                    return "";
                }
                // Matches "a" and "b" with Param ", " give "a" under UNIQUE and "a, b" under
                // MULTIPLE; any flag other than UNIQUE joins.
                return (lPropertyFlags == FLAG_PROPERTY_PATH.UNIQUE) ? values[0] : string.Join(Param, values);
            }
            finally
            {
                m_pLocker.Unlock();
            }
        }

        public void ReleaseLink()
        {
            m_pPtrItem = null;
            m_pLocker = null;
        }

        private IVcmXmlContentItem m_pPtrItem;
        private Helper.System.Locker.CLocker m_pLocker;
        private string m_Filename;
        private int m_MemorySize;
        private int m_HeaderSize;
        private int m_FileHeaderSize;
        private int m_FileSize;
        private short m_FileTypeInt16;

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Both branches do the same release, so disposing and finalizing act alike.
                ReleaseLink();
            }
            else
            {
                ReleaseLink();
            }
        }
          
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
