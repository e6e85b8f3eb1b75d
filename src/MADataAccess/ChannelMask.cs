/*
 * Holds two 32-bit masks, mccMask and appMask. MusicData creates one per item, exposes it as
 * ChannelDataMask and disposes it with the item, and disposal releases nothing.
 */
using System;

namespace Lanletec.DataSource.MusicData
{
     internal class ChannelMask : IDisposable
    {
        #region Default construction
        public ChannelMask(UInt32 mccMask, UInt32 appMask)
        { 
            m_mccMask = mccMask;
            m_appMask = appMask;
        }
        public ChannelMask()
        {

        }
        #endregion
        #region Attribute

        UInt32 m_mccMask;
        public UInt32 mccMask
        {
            get { return m_mccMask; }
            set { m_mccMask = value; }
        }

        UInt32 m_appMask;
        public UInt32 appMask
        {
            get { return m_appMask; }
            set { m_appMask = value; }
        }

        #endregion //Attribute

        #region Destructor
        /// <summary>
        /// Empty because the class owns no resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion //Destructor
    }
}
