/*
 * Exercises the music facade and the Samurai helper against a content database and content manager
 * that each test sets up. The constructor releases any leftover facade and builds a fresh database
 * with five channels and three contents; Dispose releases the facade and the helper again. The
 * database, the content manager flags and the factory's facade are static, so the assembly
 * attribute runs the tests one at a time. Loads are observed through RecordingTrack and the
 * synchronous helpers Facade, Names and Query.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanletec.DataSource.MusicData;
using Lanletec.MusicAccessFacade;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MusicAccessFacade.Tests
{
    // the host's track: it records what the loads raise
    unsafe class RecordingTrack : IAudioLoadTrack, IDisposable
    {
        public readonly List<AudioLoadEventArgs> Starts = new List<AudioLoadEventArgs>();
        public readonly List<MusicLoadEventArgs> MusicEvents = new List<MusicLoadEventArgs>();
        public readonly List<ChannelDataLoadEventArgs> ChannelEvents = new List<ChannelDataLoadEventArgs>();
        public readonly List<uint> WaitStatesAtStart = new List<uint>();
        public bool Disposed;

        public RecordingTrack(IntPtr waitEvent)
        {
            WaitEvent = waitEvent;
            LoadEvent.OnLoadStart += (sender, e) =>
            {
                Starts.Add(e);
                // Polls the wait event with a zero timeout at each load start. A result of 0x102
                // means the event is still unset and 0 means it is set, so the async tests can
                // show that the event is signalled only when the load ends.
                if (IntPtr.Zero != WaitEvent)
                    WaitStatesAtStart.Add(NativeMethods.WaitForSingleObject(WaitEvent.ToPointer(), 0));
            };
            LoadEvent.OnMusicLoad += (sender, e) => MusicEvents.Add(e);
            LoadEvent.OnChannelLoad += (sender, e) => ChannelEvents.Add(e);
        }

        public AudioLoadHandler LoadEvent { get; } = new AudioLoadHandler();
        public IntPtr WaitEvent { get; }
        /// <summary>
        /// Only records the call, so the facade-lifetime test can see that releasing the facade
        /// disposes the track it was given.
        /// </summary>
        public void Dispose() => Disposed = true;
    }

    /// <summary>
    /// A Samurai request passed to the helper; the tests read back the State and Item that the
    /// helper sets on it.
    /// </summary>
    class Request : IHelperSamurai
    {
        public Request(SamuraiCheck check, string path)
        {
            SamuraiCheckType = check;
            FilePath = path;
        }

        public SamuraiCheck SamuraiCheckType { get; }
        public ISamuraiItem Item { get; set; }
        public string FilePath { get; set; }
        public samurai_state State { get; set; }
        public Material_type SamuraiFileType => Material_type.UnKnown;
    }

    public unsafe class FacadeTests : IDisposable
    {
        /// <summary>
        /// Selects Pop, Jazz, Talk and Classic by their positions 0, 1, 2 and 40.
        /// </summary>
        const ulong Mask = 1 | 2 | 4 | (1UL << 40);     // not News, at position 5
        readonly VepContentDB m_Database;

        public FacadeTests()
        {
            // Releases any facade an earlier test left behind, so the factory builds a new one for
            // this test.
            MusicDataFacadeFactory.DeleteInstance();
            m_Database = VepContentDB.Create();
            VepChannel pop = new VepChannel { Id = 10, Position = 0, Name = "Pop", Description = "Hits" };
            pop.Names["ja"] = "ポップ";
            m_Database.DefineChannelTree(pop,
                new VepChannel { Id = 11, Position = 1, Name = "Jazz" },
                new VepChannel { Id = 12, Position = 2, Name = "Talk" },
                new VepChannel { Id = 15, Position = 5, Name = "News" },
                new VepChannel { Id = 40, Position = 40, Name = "Classic" });
            // Channel type 0 reads the bits as positions 0-31, so c1 is on Pop and c2 is on Pop,
            // Jazz and News (32 is position 5). c3 has type 1, so its bit 1<<40 means position 40,
            // which is Classic.
            m_Database.CreateContent("c1", Music("Song A", "Alice", "First", "a.mp3", 0, 1));
            m_Database.CreateContent("c2", Music("Song B", "Bob", "First", "b.mp3", 0, 1 | 2 | 32));
            m_Database.CreateContent("c3", Music("Sonata", "Carl", "Works", "c.mp3", 1, 1UL << 40));
        }

        public void Dispose()
        {
            MusicDataFacadeFactory.DeleteInstance();
            HelperFacade.DestoryInstance();
        }

        /// <summary>
        /// Every content gets track 7, a duration of 200.5 seconds, protected set and codec 1
        /// (WMA); only the names, the file and the channel fields vary.
        /// </summary>
        static Dictionary<CDB_PROPID, string> Music(string title, string artist, string album, string file, int channelType, ulong channelBits)
        {
            return new Dictionary<CDB_PROPID, string>
            {
                { CDB_PROPID.TITLE, title }, { CDB_PROPID.ARTIST, artist }, { CDB_PROPID.ALBUM, album },
                { CDB_PROPID.FILENAME, file }, { CDB_PROPID.TRACKNUM, "7" }, { CDB_PROPID.DURATION, "200.5" },
                { CDB_PROPID.PROTECTED, "1" }, { CDB_PROPID.CODEC, "1" },
                { CDB_PROPID.CHANNEL_TYPE, channelType.ToString() }, { CDB_PROPID.CHANNEL_BITS, channelBits.ToString() }
            };
        }

        static IMusicAccessFacade Facade => MusicDataFacadeFactory.CreateMusicAccessFacadeInstance();

        static IChannelData Channel(IChannelDataCollection channels, string name) => channels.First(c => c.Name == name);

        static string[] Names(IEnumerable<IMusicData> musics) => musics.Select(m => m.MusicName).OrderBy(n => n).ToArray();

        /// <summary>
        /// Runs a synchronous query with no track and returns sorted names, so the assertions do
        /// not depend on load order.
        /// </summary>
        static string[] Query(params SearchCondition[] conditions) => Names(Facade.LoadMusicCollection(false, conditions, null));

        #region Facade lifetime
        [Fact]
        public void FactoryHandsOutOneFacadeUntilDeleteInstanceReleasesIt()
        {
            IMusicAccessFacade facade = Facade;
            Assert.Same(facade, Facade);
            RecordingTrack track = new RecordingTrack(IntPtr.Zero);
            facade.LoadChannelCollection(false, track, Mask);

            // Releasing the facade must dispose the track from the earlier load and clear the
            // global music handler; after that the factory builds a new facade.
            MusicDataFacadeFactory.DeleteInstance();

            Assert.True(track.Disposed);
            Assert.Null(GlobalObjects.g_MusicHandler);
            Assert.NotSame(facade, Facade);
        }
        #endregion

        #region Channel list
        [Fact]
        public void ChannelLoadListsTheMaskedChannelsInTheLanguageWithTheirMusics()
        {
            Facade.SetLanguage("ja");
            IChannelDataCollection channels = Facade.LoadChannelCollection(false, new CAudioLoadTrack(), Mask);

            // The order follows the channel tree with News masked out, and Pop takes its ja name.
            // The music counts trace the contents: Pop holds c1 and c2, Jazz holds c2, Talk holds
            // none and Classic holds c3.
            Assert.Equal(new[] { "ポップ", "Jazz", "Talk", "Classic" }, channels.Select(c => c.Name));
            Assert.Equal(new[] { 1UL, 2UL, 4UL, 1UL << 40 }, channels.Select(c => c.ChannelBit));
            Assert.Equal(new[] { 2, 1, 0, 1 }, channels.Select(c => c.Musics.Count));
            Assert.Equal(new[] { true, true, false, true }, channels.Select(c => c.HasMusic));
            Assert.Equal("Hits", channels.First().Description);
            Assert.Equal(10u, channels.First().ChannelId);

            Facade.SetLanguage("en");
            // Pop has no name in en, so it falls back to its default name; a null track is
            // accepted.
            Assert.Equal("Pop", Facade.LoadChannelCollection(false, null, Mask).First().Name);
        }

        [Fact]
        public void AsyncChannelLoadRaisesProgressAndSignalsWhenItEnds()
        {
            RecordingTrack track = new RecordingTrack(CAudioLoadTrack.CreateWaitEvent());
            ChannelDataCollection channels = (ChannelDataCollection)Facade.LoadChannelCollection(true, track, Mask);
            channels.Wait();

            Assert.Equal(ChannelDataState.AFTER_PROCESSING, channels.State);
            // At each of the four channel starts the wait event was still unset (0x102), and after
            // the load it is set (0). The start totals are the channel music counts, the four
            // music events add up to 2+1+0+1, and the channel events count 1 to 4 out of 4.
            Assert.Equal(new[] { 0x102u, 0x102u, 0x102u, 0x102u }, track.WaitStatesAtStart);
            Assert.Equal(0u, NativeMethods.WaitForSingleObject(track.WaitEvent.ToPointer(), 0));
            Assert.Equal(new uint[] { 2, 1, 0, 1 }, track.Starts.Select(s => s.Total));
            Assert.Equal(4, track.MusicEvents.Count);
            Assert.Equal(new uint[] { 1, 2, 3, 4 }, track.ChannelEvents.Select(e => e.ReadedNum));
            Assert.All(track.ChannelEvents, e => Assert.Equal(4u, e.Total));
            Assert.True(Channel(channels, "Pop").MusicsLoaded);
        }

        [Fact]
        public void ChannelLoadWithoutDatabaseOrChannelTreeRaisesFacadeException()
        {
            // After Destroy there is no database, so opening fails. A new database without a
            // channel tree opens, but its tree cannot be read, and that error is thrown even for
            // an async load.
            VepContentDB.Destroy();
            FacadeException noDatabase = Assert.Throws<FacadeException>(() => Facade.LoadChannelCollection(false, null, Mask));
            Assert.Equal(ErrorId.PB_MSG_CANNOT_OPEN_VEP_DB, noDatabase.ErrorID);
            Assert.Equal("Failed to Open VepDB.", noDatabase.Param.What);

            VepContentDB.Create();
            FacadeException noTree = Assert.Throws<FacadeException>(() => Facade.LoadChannelCollection(true, null, Mask));
            Assert.Equal(ErrorId.PB_MSG_CANNOT_GET_VEP_PROPERTY, noTree.ErrorID);
            Assert.Equal("Failed to Get Vep channel Data.", noTree.Param.What);
        }
        #endregion

        #region Music query
        [Fact]
        public void MusicQueryReturnsTheMusicsOfAnAlbumWithTheirFields()
        {
            IMusicDataCollection musics = Facade.LoadMusicCollection(false, new[] { new SearchCondition(CategoryType.ALBUM, "First") }, null);

            // Album First holds c1 and c2. The fields trace the Music helper's strings: TRACKNUM
            // 7, DURATION 200.5, PROTECTED 1 read as true, and CODEC 1 read as WMA.
            Assert.Equal(new[] { "Song A", "Song B" }, Names(musics));
            IMusicData song = musics.First(m => m.MusicName == "Song A");
            Assert.Equal(("Alice", "First", "a.mp3", 7, 200.5, true, AudioCodecType.WMA),
                (song.Artist, song.Album, song.Filename, song.TrackNum, song.Duration, song.Protected, song.CodecAudioType));
            Assert.Equal("c1", ((MusicData)song).ContentID);
        }

        [Fact]
        public void MusicQueryKeepsOnlyMusicsThatMeetEveryCondition()
        {
            // The channel list is loaded first; the CHANNEL conditions below name channels from
            // it.
            Facade.LoadChannelCollection(false, null, Mask);

            Assert.Equal(new[] { "Song B" }, Query(new SearchCondition(CategoryType.ARTIST, "Bob")));
            Assert.Equal(new[] { "Song B" }, Query(new SearchCondition(CategoryType.CHANNEL, "Jazz")));
            // Conditions combine with and: Pop holds Song A and Song B, adding Alice narrows the
            // result to Song A, and Alice with album Works matches nothing.
            Assert.Equal(new[] { "Song A" }, Query(new SearchCondition(CategoryType.CHANNEL, "Pop"), new SearchCondition(CategoryType.ARTIST, "Alice")));
            Assert.Empty(Query(new SearchCondition(CategoryType.ARTIST, "Alice"), new SearchCondition(CategoryType.ALBUM, "Works")));
            // c2 carries the News bit, but News is outside Mask, so the query finds nothing. With
            // no conditions, all three contents come back.
            Assert.Empty(Query(new SearchCondition(CategoryType.CHANNEL, "News")));
            Assert.Equal(new[] { "Sonata", "Song A", "Song B" }, Query());
        }

        [Fact]
        public void MusicQueryStaysEmptyWhenCancelledAndOtherwiseRaisesProgress()
        {
            Facade.LoadChannelCollection(false, null, Mask);
            SearchCondition[] pop = { new SearchCondition(CategoryType.CHANNEL, "Pop") };
            // A synchronous load given a new CAudioLoadTrack must return an empty collection.
            Assert.Empty(Facade.LoadMusicCollection(false, pop, new CAudioLoadTrack()));

            RecordingTrack track = new RecordingTrack(CAudioLoadTrack.CreateWaitEvent());
            MusicDataCollection musics = (MusicDataCollection)Facade.LoadMusicCollection(true, pop, track);
            musics.Wait();

            Assert.Equal(MusicDataState.AFTER_PROCESSING, musics.State);
            // The async query on Pop raises one start, reporting Pop's bit 1 and its two musics.
            // It then raises music events counting 1 and 2, which carry the same musics the
            // collection ends with.
            Assert.Equal((1UL, 2u), (track.Starts.Single().ChannelBit, track.Starts.Single().Total));
            Assert.Equal(new uint[] { 1, 2 }, track.MusicEvents.Select(e => e.ReadedNum));
            Assert.Equal(Names(track.MusicEvents.Select(e => e.Music)), Names(musics));
            MusicDataCollection copy = (MusicDataCollection)musics.Clone(true);
            Assert.Equal(Names(musics), Names(copy));
            Assert.Equal(MusicDataState.AFTER_PROCESSING, copy.State);
        }
        #endregion

        #region Live updates
        [Fact]
        public void DatabaseChangesReachChannelsAndMusicsUntilTheFacadeIsReleased()
        {
            IChannelDataCollection channels = Facade.LoadChannelCollection(false, new CAudioLoadTrack(), Mask);
            IChannelData talk = Channel(channels, "Talk"), jazz = Channel(channels, "Jazz");

            // c4, with bit 2, joins Jazz as soon as the database creates it, without a reload.
            m_Database.CreateContent("c4", Music("Song D", "Dan", "Live", "d.mp3", 0, 2));
            IMusicData song = jazz.Musics.Single(m => m.MusicName == "Song D");
            Assert.False(talk.HasMusic);

            List<string> changed = new List<string>();
            song.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            // The update moves c4 to bit 4 (Talk), renames it and sets track, duration, codec and
            // channel type to empty strings.
            m_Database.UpdateContent("c4", new Dictionary<CDB_PROPID, string> { { CDB_PROPID.TITLE, "Song D2" }, { CDB_PROPID.FILENAME, "d2.mp3" }, { CDB_PROPID.CHANNEL_BITS, "4" },
                { CDB_PROPID.TRACKNUM, "" }, { CDB_PROPID.DURATION, "" }, { CDB_PROPID.CODEC, "" }, { CDB_PROPID.CHANNEL_TYPE, "" } });
            // PropertyChanged fires only for the name and then the file. The emptied fields read
            // back as 0, 0.0 and UnKnown, and the same music object moves from Jazz to Talk.
            Assert.Equal(new[] { "MusicName", "Filename" }, changed);
            Assert.Equal((0, 0.0, AudioCodecType.UnKnown), (song.TrackNum, song.Duration, song.CodecAudioType));
            Assert.DoesNotContain(song, jazz.Musics);
            Assert.Same(song, Assert.Single(talk.Musics));
            Assert.True(talk.HasMusic);

            // Deleting c4 removes it from Talk and from later queries.
            m_Database.DeleteContent("c4");
            Assert.Empty(talk.Musics);
            Assert.False(talk.HasMusic);
            Assert.DoesNotContain("Song D2", Query());

            IChannelData pop = Channel(channels, "Pop");
            // Once the facade is released it no longer receives database changes, so creating c5
            // on Pop leaves the loaded Pop channel at two musics.
            MusicDataFacadeFactory.DeleteInstance();
            m_Database.CreateContent("c5", Music("Song E", "Eve", "Late", "e.mp3", 0, 1));
            Assert.Equal(2, pop.Musics.Count);
        }

        [Fact]
        public void ChannelTypeChoosesWhichHalfOfTheChannelBitsCounts()
        {
            IChannelDataCollection channels = Facade.LoadChannelCollection(false, null, Mask);
            // Both contents set bits 0 and 40. Type 0 counts only the low half, placing Low on
            // Pop; type 1 counts only the high half, placing High on Classic.
            m_Database.CreateContent("low", Music("Low", "X", "Y", "low.mp3", 0, 1 | (1UL << 40)));
            m_Database.CreateContent("high", Music("High", "X", "Y", "high.mp3", 1, 1 | (1UL << 40)));

            Assert.Equal(new[] { "Low", "Song A", "Song B" }, Names(Channel(channels, "Pop").Musics));
            Assert.Equal(new[] { "High", "Sonata" }, Names(Channel(channels, "Classic").Musics));
        }
        #endregion

        #region Samurai helper
        [Fact]
        public void HelperChecksOnlineAndReadsItemProperties()
        {
            // The content manager flags are static: Started lets Connect succeed, and Online
            // decides the result of the online check.
            VcmContentManager.Started = true;
            VcmContentManager.Online = true;
            IHelperFacade helper = HelperFacade.CreateInstance();
            Request online = new Request(SamuraiCheck.CheckOnLine, null);
            helper.GetDataFromSamurai(online);
            // CheckOnLine ends in FINISH while online and in FAILED once Online is cleared, and
            // throws neither time.
            Assert.Equal(samurai_state.FINISH, online.State);
            VcmContentManager.Online = false;
            helper.GetDataFromSamurai(online);
            Assert.Equal(samurai_state.FAILED, online.State);

            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<item><title>Cover</title><tag>a</tag><tag>b</tag></item>");
            Request request = new Request(SamuraiCheck.GetSamuraiItem, path);
            helper.GetDataFromSamurai(request);

            Assert.Equal(samurai_state.FINISH, request.State);
            Assert.Equal(path, request.Item.FilePath);
            // UNIQUE returns the first node's text, MULTIPLE joins every node's text with the
            // separator, and a path that selects nothing gives an empty string.
            Assert.Equal("Cover", request.Item.ObtainProperty("/item/title", ",", FLAG_PROPERTY_PATH.UNIQUE));
            Assert.Equal("a", request.Item.ObtainProperty("//tag", ",", FLAG_PROPERTY_PATH.UNIQUE));
            Assert.Equal("a,b", request.Item.ObtainProperty("//tag", ",", FLAG_PROPERTY_PATH.MULTIPLE));
            Assert.Equal("", request.Item.ObtainProperty("//none", ",", FLAG_PROPERTY_PATH.MULTIPLE));
            File.Delete(path);
        }

        [Fact]
        public void HelperFailuresRaiseTheirFacadeExceptionWithoutAMusicFacade()
        {
            IHelperFacade helper = HelperFacade.CreateInstance();
            // Each failing request must throw a FacadeException with the expected id and message
            // and leave the request in FAILED.
            void Fails(string path, ErrorId expected, string what)
            {
                Request request = new Request(SamuraiCheck.GetSamuraiItem, path);
                FacadeException e = Assert.Throws<FacadeException>(() => helper.GetDataFromSamurai(request));
                Assert.Equal((expected, what, samurai_state.FAILED), (e.ErrorID, e.Param.What, request.State));
            }

            // With the manager stopped, Connect fails. With it started, a missing file fails the
            // item read. An empty path is rejected as an invalid argument, which the helper
            // reports as an unknown error.
            VcmContentManager.Started = false;
            Fails("item.xml", ErrorId.PB_MSG_CANNOT_CREATE_SAMURAI_MGR, "Failed to Connect Samurai.");
            VcmContentManager.Started = true;
            Fails(Path.Combine(Path.GetTempPath(), "missing-item.xml"), ErrorId.PB_MSG_CANNOT_GET_DATA, "Failed to Get data from Samurai.");
            Fails("", ErrorId.PB_MSG_UNEXPECTED_ERROR, "An unknown error occurred.");
        }
        #endregion
    }
}
