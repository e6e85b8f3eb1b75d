/*
 * Base for music categories, holding a CategoryType and a name. ChannelData derives from it and
 * sets Type to CHANNEL.
 */
using System;


namespace Lanletec.DataSource.MusicData
{
    internal class MusicProperty : IMusicProperty, IDisposable
    {
        #region Default construction
        public MusicProperty()
        {

        }
        #endregion

        #region Attribute

        CategoryType m_Type;
        string m_Name;
        public virtual CategoryType Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }
        public virtual string Name
        {
            get
            {
                return m_Name;
            }

            set
            {
                m_Name = value;
            }
        }

        #endregion //Attribute

        #region Destructor
        /// <summary>
        /// Virtual hook for derived classes. ChannelData overrides it and calls this base from a
        /// finally block after disposing its own collection.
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
    } //public class MusicProperty : IMusicProperty
}
