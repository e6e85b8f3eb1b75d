/*
 * Tracks an audio load for the facade: its OnLoadStart handler marks the channel under load with
 * whether it has music, then cancels the load. One static native event handle is shared by every
 * instance; the static methods create, set, reset and close it, and WaitEvent exposes it.
 * ConfigChannelSet must run before a load starts, because the handler indexes that channel set.
 */
using System;
using Lanletec.DataSource.MusicData;

namespace Lanletec.MusicAccessFacade
{
	public class CAudioLoadTrack: IAudioLoadTrack, IDisposable
	{
		private readonly AudioLoadHandler m_LoadEvent=new AudioLoadHandler();
		public CAudioLoadTrack()
		{
			LoadEvent.OnLoadStart+=new AudioLoadStartHandler(LoadEvent_OnLoadStart);
		}

		public virtual   AudioLoadHandler LoadEvent
		{
			get{return m_LoadEvent;}
		}
		
		private ChannelDataCollection m_ChannelSet =null;
		/// <summary>
		/// Static, so all instances share one handle; zero means none is open.
		/// </summary>
		private static IntPtr m_hEvent = new IntPtr();
		public virtual IntPtr WaitEvent
		{
			get
			{
				return m_hEvent;
			}
		}
		unsafe public static void Signed()
		{
			if(m_hEvent.ToPointer() != null)
			{
				Module1.SetEvent(m_hEvent.ToPointer());
			}
		}

		unsafe public static void Unsigned()
		{
			if( m_hEvent.ToPointer()!= null )
			{
				Module1.ResetEvent(m_hEvent.ToPointer());
			}
		}

		unsafe public static IntPtr CreateWaitEvent()
		{
			if (m_hEvent.ToPointer()!=null)
			{
				Module1.CloseHandle(m_hEvent.ToPointer());
			}
			// Any earlier handle is closed first; per the Win32 CreateEvent arguments, the new
			// event is manual-reset and starts signaled.
			m_hEvent = new IntPtr(Module1.CreateEventW(null,1,1,null));
			return m_hEvent;
		}

		unsafe public static void DeleteWaitEvent()
		{
			if (m_hEvent.ToPointer() != null)
			{
				Module1.CloseHandle(m_hEvent.ToPointer());
			}
			
			m_hEvent = IntPtr.Zero;
		}

		public void ConfigChannelSet(ChannelDataCollection value)
		{
			m_ChannelSet = value;
		}


		unsafe private void LoadEvent_OnLoadStart(Object Sender,AudioLoadEventArgs Param)
		{
			// The channel bit is a single bit, so its base-2 log is the channel's position: a bit
			// of 8 gives index 3.
			int Index = (int)Math.Log(Param.ChannelBit,2);
			IChannelData pChannelData = m_ChannelSet[Index];

			if(null != pChannelData)
			{
				bool HasMusic = (Param.Total!=0);
				((ChannelData)pChannelData).HasMusic =HasMusic;
			}
			// Always cancels, so the facade's StartLoad returns true and skips loading that
			// channel's music.
			Param.Cancel =true;
		}

		private unsafe void Release()
		{
			LoadEvent.OnLoadStart-=new
				AudioLoadStartHandler(LoadEvent_OnLoadStart);
			if(m_hEvent.ToPointer() != null)
			{
				Module1.CloseHandle(m_hEvent.ToPointer());
				m_hEvent = IntPtr.Zero;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				m_LoadEvent.Dispose();
			}
			else
			{
				Release();
			}
		}
		
		public void Dispose()
		{
			// Take yourself off the Finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
