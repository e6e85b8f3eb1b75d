namespace Lanletec.MusicAccessFacade
{
    unsafe class GlobalObjects
    {
        /// <summary>
        /// Set by the MusicDataFacade constructor and nulled on its release.
        /// </summary>
        public static ErrorNotifyHandler g_MusicHandler = null;
        public static ErrorEventArgs g_MusicParam = null;

        // throws the FacadeException that the handler maps hr to; a handler of its own where no facade has one
        public static void RaiseError(object sender, int hr)
        {
            // The shared args are reused, so each error overwrites ErrorId and What.
            ErrorEventArgs pParam = (null != g_MusicParam) ? g_MusicParam : new ErrorEventArgs();
            pParam.ErrorId = (uint)hr;
            ((null != g_MusicHandler) ? g_MusicHandler : new ErrorNotifyHandler()).raise_OnErrorHandler(sender, pParam);
        }
    }
}
