/*
 * Holds two 64-bit bit sets, mccBit and appBit, for one music item.
 * ChannelDataCollection.AddMusicData tests the item's mccBit against each channel's bits to decide
 * which channels the item joins.
 */
using System;

namespace Lanletec.DataSource.MusicData
{
    internal class ChannelBit : IDisposable
    {
        #region Default construction
        public ChannelBit(UInt64 mccBit, UInt64 appBit)
        { 
            m_mccBit = mccBit;
            m_appBit = appBit;
        }
        public ChannelBit()
        {

        }
        #endregion
        #region Attribute

        UInt64 m_mccBit;
        public UInt64 mccBit
        {
            get { return m_mccBit; }
            set { m_mccBit = value; }
        }

        UInt64 m_appBit;
        public UInt64 appBit
        {
            get { return m_appBit; }
            set { m_appBit = value; }
        }

        #endregion //Attribute

        #region Destructor
        /// <summary>
        /// Empty because the class owns no resources, so Dispose() only suppresses finalization.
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
