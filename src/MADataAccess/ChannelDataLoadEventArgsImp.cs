/*
 * Fills the fields of the ChannelDataLoadEventArgs base through write-only properties for total
 * count, read count and current channel. Both Dispose paths only forward to the base.
 */
namespace Lanletec.DataSource.MusicData
{
    class ChannelDataLoadEventArgsImp : ChannelDataLoadEventArgs
    {
        #region Default construction
		public ChannelDataLoadEventArgsImp()
		{
		}
        #endregion

        #region Destructor
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {

                base.Dispose(disposing);
            }
            else
            {
           
                base.Dispose(disposing);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Setters only: the values are stored in fields the base class declares, and they are read
        /// back through the base.
        /// </summary>
        public uint Total
        {
            set { m_Total = value; }
        }
        public uint ReadedNum
        {
            set { m_ReadedNum = value; }
        }

        public IChannelData Channel
        {
            set { m_ChannelData = value; }
        }
        #endregion
    }
}
