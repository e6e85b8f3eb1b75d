// The host's part: it fills the stand-in VEP database and writes a small Samurai XML file, then calls the library.
using System;
using System.Collections.Generic;
using System.IO;
using Lanletec.DataSource.MusicData;
using Lanletec.MusicAccessFacade;

/// <summary>
/// The helper reads SamuraiCheckType and FilePath from this request; Main reads State and Item back
/// after GetDataFromSamurai returns, so that call fills them in.
/// </summary>
class Request : IHelperSamurai
{
    public SamuraiCheck SamuraiCheckType { get; set; }
    public ISamuraiItem Item { get; set; }
    public string FilePath { get; set; }
    public samurai_state State { get; set; }
    public Material_type SamuraiFileType => Material_type.STILL;
}

static class Program
{
    /// <summary>
    /// Builds one content's property set, all as strings: the file name comes from the title (for
    /// example "Sunrise" becomes "Sunrise.mp3"), and the numbers are written in decimal, so 1UL
    /// &lt;&lt; 40 is stored as "1099511627776".
    /// </summary>
    static Dictionary<CDB_PROPID, string> Music(string title, string artist, string album, int channelType, ulong channelBits)
    {
        return new Dictionary<CDB_PROPID, string>
        {
            { CDB_PROPID.TITLE, title }, { CDB_PROPID.ARTIST, artist }, { CDB_PROPID.ALBUM, album },
            { CDB_PROPID.FILENAME, title + ".mp3" }, { CDB_PROPID.CHANNEL_TYPE, channelType.ToString() },
            { CDB_PROPID.CHANNEL_BITS, channelBits.ToString() }
        };
    }

    static void PrintChannels(IChannelDataCollection channels)
    {
        foreach (IChannelData channel in channels)
        {
            // ChannelBit is printed in hexadecimal through the X format.
            Console.WriteLine($"  channel {channel.Name} (bit 0x{channel.ChannelBit:X}): {channel.Musics.Count} musics, has music: {channel.HasMusic}");
        }
    }

    static void Main()
    {
        VepContentDB database = VepContentDB.Create();
        VepChannel pop = new VepChannel { Id = 1, Position = 0, Name = "Pop" };
        pop.Names["ja"] = "ポップ";
        database.DefineChannelTree(pop, new VepChannel { Id = 2, Position = 1, Name = "Jazz" }, new VepChannel { Id = 40, Position = 40, Name = "Classic" });
        database.CreateContent("c1", Music("Sunrise", "Alice", "Mornings", 0, 1));
        database.CreateContent("c2", Music("Blue Night", "Bob", "Mornings", 0, 2));
        database.CreateContent("c3", Music("Sonata", "Carl", "Works", 1, 1UL << 40));

        // All channel and music loads go through this facade until DeleteInstance releases it
        // below.
        IMusicAccessFacade facade = MusicDataFacadeFactory.CreateMusicAccessFacadeInstance();
        facade.SetLanguage("ja");
        IChannelDataCollection channels = facade.LoadChannelCollection(false, new CAudioLoadTrack(), ulong.MaxValue);
        Console.WriteLine("Channels:");
        PrintChannels(channels);

        Console.WriteLine("Album \"Mornings\":");
        foreach (IMusicData music in facade.LoadMusicCollection(false, new[] { new SearchCondition(CategoryType.ALBUM, "Mornings") }, null))
        {
            Console.WriteLine($"  {music.MusicName} by {music.Artist}");
        }

        // Only CHANNEL_BITS is given here; the next print reuses the collection loaded earlier
        // without loading it again, so any change it shows comes from the facade updating that
        // collection.
        database.UpdateContent("c1", new Dictionary<CDB_PROPID, string> { { CDB_PROPID.CHANNEL_BITS, "2" } });
        Console.WriteLine("After \"Sunrise\" moved to Jazz in the database:");
        PrintChannels(channels);
        MusicDataFacadeFactory.DeleteInstance();

        // Both static flags are set before the helper is created and asked for data.
        VcmContentManager.Started = true;
        VcmContentManager.Online = true;
        string path = Path.Combine(Path.GetTempPath(), "samurai-example.xml");
        File.WriteAllText(path, "<item><title>Cover art</title></item>");
        IHelperFacade helper = HelperFacade.CreateInstance();
        Request request = new Request { SamuraiCheckType = SamuraiCheck.GetSamuraiItem, FilePath = path };
        helper.GetDataFromSamurai(request);
        // The property path "/item/title" matches the element written to the file above.
        Console.WriteLine($"Samurai item: {request.State}, title \"{request.Item.ObtainProperty("/item/title", "", FLAG_PROPERTY_PATH.UNIQUE)}\"");
        HelperFacade.DestoryInstance();
        // The file is deleted only after the helper instance has been destroyed.
        File.Delete(path);
    }
}
