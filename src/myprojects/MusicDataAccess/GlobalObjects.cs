/*
 * Static slots for a shared error handler and its arguments. Both start as null.
 */
using Qualeno.DataSource.MusicData;

namespace Qualeno.MusicAccessFacade
{
    internal class GlobalObjects
    {
        public static ErrorNotifyHandler g_MusicHandler = null;
        public static ErrorEventArgs g_MusicParam = null;
    }
}
