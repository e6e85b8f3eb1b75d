/*
 * Lets the loader fill a music load event's total, count read and music through write-only
 * setters, and forwards disposal to the base class.
 */
using Lanletec.DataSource.MusicData;

namespace Lanletec.DataSource.MusicData
{
	/// <summary>
	/// Summary description for MusicDataLoadEventArgs. 
	/// </summary>
	internal class MusicLoadEventArgsImp : MusicLoadEventArgs
	{
		public MusicLoadEventArgsImp()
		{
		}

		public uint Total	{set {m_Total=value;}}
		public uint ReadedNum {set{m_ReadedNum=value;}}
		public IMusicData Music {set{m_MusicData=value;}}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				base.Dispose(true);
				// 释放托管对象。
			}
			else
			{
				base.Dispose(false);
				// 释放非托管对象。
			}
		}
	}
}
