/*
 * Processing stages for music data: before, during and after processing.
 */
using Qualeno.DataSource;

namespace Qualeno.DataSource.MusicData
{
    internal enum MusicDataState
    {
        BEFORE_PROCESSING,
        PROCESSING,
        AFTER_PROCESSING
    }
}
