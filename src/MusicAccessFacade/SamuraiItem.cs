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

        private IVcmXmlContentItem* m_pPtrItem;
        private Helper.System.Locker.CLocker* m_pLocker;
        private string m_Filename;
        private int m_MemorySize;
        private int m_HerderSize;
        private int m_FileHeaderSize;
        private int m_FileSize;
        private short m_FileTypeInt16;

        protected virtual void Dispose(bool e)
        {
            if (e)
            {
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
