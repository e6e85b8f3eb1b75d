/*
 * Defines the progress events of an audio load: three delegates, AudioLoadHandler, which holds one
 * event of each, and the argument types the events carry. Code in the same assembly raises the
 * events through the raise methods. A load start reports a channel bit and a total, and carries a
 * Cancel flag that a subscriber may set. Music and channel arguments are read-only outside derived
 * classes, which fill in the total, the count read so far and the item.
 */
using System;

namespace Lanletec.DataSource.MusicData
{
	public delegate void AudioLoadStartHandler(Object Sender, AudioLoadEventArgs Param);
	public delegate void MusicLoadHandler(Object Sender, MusicLoadEventArgs Param);
	public delegate void ChannelDataLoadHandler(Object Sender, ChannelDataLoadEventArgs Param);

	public class AudioLoadHandler : IDisposable
	{
		public event AudioLoadStartHandler OnLoadStart;
		public event MusicLoadHandler OnMusicLoad;
		public event ChannelDataLoadHandler OnChannelLoad;

		/// <summary>
		/// Each raise method does nothing when no one is subscribed, so a load may raise events on
		/// a handler that has no listeners.
		/// </summary>
		internal void raise_OnLoadStart(Object Sender, AudioLoadEventArgs Param)
		{
			if(null != OnLoadStart)
				OnLoadStart(Sender, Param);
		}
		internal void raise_OnMusicLoad(Object Sender, MusicLoadEventArgs Param)
		{
			if(null != OnMusicLoad)
				OnMusicLoad(Sender, Param);
		}
		internal void raise_OnChannelLoad(Object Sender, ChannelDataLoadEventArgs Param)
		{
			if(null != OnChannelLoad)
				OnChannelLoad(Sender, Param);
		}

		/// <summary>
		/// Drops every subscriber, so any later raise does nothing.
		/// </summary>
		public void Dispose()
		{
			OnLoadStart = null;
			OnMusicLoad = null;
			OnChannelLoad = null;
		}
	}

	public class AudioLoadEventArgs : EventArgs
	{
		private ulong m_ChannelBit;
		private uint m_Total;
		private bool m_Cancel;
		public ulong ChannelBit {get{return m_ChannelBit;} set{m_ChannelBit=value;}}
		public uint Total {get{return m_Total;} set{m_Total=value;}}
		public bool Cancel {get{return m_Cancel;} set{m_Cancel=value;}}
	}

	public abstract class MusicLoadEventArgs : EventArgs, IDisposable
	{
		protected uint m_Total;
		protected uint m_ReadedNum;
		protected IMusicData m_MusicData;
		public uint Total {get{return m_Total;}}
		public uint ReadedNum {get{return m_ReadedNum;}}
		public IMusicData Music {get{return m_MusicData;}}

		protected virtual void Dispose(bool disposing)
		{
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public abstract class ChannelDataLoadEventArgs : EventArgs, IDisposable
	{
		protected uint m_Total;
		protected uint m_ReadedNum;
		protected IChannelData m_ChannelData;
		public uint Total {get{return m_Total;}}
		public uint ReadedNum {get{return m_ReadedNum;}}
		public IChannelData Channel {get{return m_ChannelData;}}

		protected virtual void Dispose(bool disposing)
		{
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
