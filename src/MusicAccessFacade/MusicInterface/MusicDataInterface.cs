/*
 * Declares the public shape of the music data: the categories a search can name, the codec kinds,
 * the channel and music views, their abstract collections and the search condition. IChannelData
 * extends IMusicProperty, and music data reports property changes through INotifyPropertyChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Lanletec.DataSource.MusicData
{
	public enum CategoryType:int
	{
		CHANNEL,
		ARTIST,
		ALBUM
	}

	public enum AudioCodecType:int
	{
		/// <summary>
		/// UnKnown is -1, so the numbered values start with MP3 at 0, and WMA is 1.
		/// </summary>
		UnKnown=-1,
		MP3,
		WMA,
		AAC,
		PCM
	}

	public interface IMusicProperty
	{
		CategoryType Type
		{
			get;
		}
		string Name
		{
			get;
		}
	}

	public interface IChannelData : IMusicProperty
	{
		uint ChannelId {get;}
		ulong ChannelBit {get;}
		string Description {get;}
		IMusicDataCollection Musics {get;}
		bool HasMusic {get;}
		bool MusicsLoaded {get;}
	}

	public interface IMusicData : INotifyPropertyChanged
	{
		string MusicName {get;}
		string Artist {get;}
		string Album {get;}
		string Filename {get;}
		int TrackNum {get;}
		double Duration {get;}
		bool Protected {get;}
		AudioCodecType CodecAudioType {get;}
	}

	interface ICollectionChangeEvent
	{
		void OnClear();
		void OnAdd();
	}

	public abstract class IMusicDataCollection : List<IMusicData>, IDisposable
	{
		public abstract IMusicDataCollection Clone(bool isDeep);
		public abstract void Dispose();
	}

	/// <summary>
	/// The non-generic enumerator forwards to the abstract typed one, so a subclass implements only
	/// the generic GetEnumerator.
	/// </summary>
	public abstract class IChannelDataCollection : IEnumerable<IChannelData>, IDisposable
	{
		public abstract IEnumerator<IChannelData> GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		public abstract void Dispose();
	}

	public class SearchCondition
	{
		public SearchCondition(CategoryType type, string name)
		{
			m_Type = type;
			m_Name = name;
		}
		private CategoryType m_Type;
		private string m_Name;
		public CategoryType Type {get{return m_Type;}}
		public string Name {get{return m_Name;}}
	}
}
