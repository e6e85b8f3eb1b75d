// Stand-in for the VEP content database server, which this machine does not have.
// Host side: Create (until then Open fails with 0x80044100), DefineChannelTree (until then GetChannelTree
// fails with 0x80044103), CreateContent, UpdateContent and DeleteContent, each change sent to every advised sink.
// Client side: Open, GetChannelTree in a language, EnumContents, Advise and Unadvise.
// A content travels as a BSTR content id and a tagCDB_PROPERTY array (property id, BSTR value).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public enum CDB_PROPID : uint
{
    TITLE = 1,
    ARTIST,
    ALBUM,
    FILENAME,
    TRACKNUM,       // whole number
    DURATION,       // seconds, invariant culture
    PROTECTED,      // "1" or "0"
    CODEC,          // AudioCodecType as a number
    CHANNEL_TYPE,   // 0: channels at positions 0-31, otherwise 32-63
    CHANNEL_BITS    // 1 << position for each channel, as a number
}

public unsafe struct tagCDB_PROPERTY
{
    public CDB_PROPID propId;
    public char* value;     // BSTR
}

public unsafe interface IVepContentSink
{
    int OnContentCreated(char* contentID, int sizeProps, tagCDB_PROPERTY* pPropertyList);
    int OnContentUpdated(char* contentID, int sizeProps, tagCDB_PROPERTY* pPropertyList);
    int OnContentDeleted(char* contentID);
}

public class VepChannel
{
    public uint Id;
    public int Position;
    public string Name;
    public string Description;
    public Dictionary<string, string> Names = new Dictionary<string, string>();
}

public unsafe class VepContentDB
{
    public const int E_OPENDB_FAILED = unchecked((int)0x80044100);
    public const int E_PROPTREE_FAILED = unchecked((int)0x80044103);

    static VepContentDB s_Database;

    VepChannel[] m_Tree;
    readonly Dictionary<string, Dictionary<CDB_PROPID, string>> m_Contents = new Dictionary<string, Dictionary<CDB_PROPID, string>>();
    readonly List<IVepContentSink> m_Sinks = new List<IVepContentSink>();

    #region Host side
    public static VepContentDB Create()
    {
        s_Database = new VepContentDB();
        return s_Database;
    }

    public static void Destroy()
    {
        s_Database = null;
    }

    public void DefineChannelTree(params VepChannel[] tree)
    {
        m_Tree = tree;
    }

    public void CreateContent(string contentID, Dictionary<CDB_PROPID, string> properties)
    {
        m_Contents[contentID] = new Dictionary<CDB_PROPID, string>(properties);
        Notify(contentID, Change.Created);
    }

    public void UpdateContent(string contentID, Dictionary<CDB_PROPID, string> properties)
    {
        foreach (KeyValuePair<CDB_PROPID, string> property in properties)
        {
            m_Contents[contentID][property.Key] = property.Value;
        }
        Notify(contentID, Change.Updated);
    }

    public void DeleteContent(string contentID)
    {
        m_Contents.Remove(contentID);
        Notify(contentID, Change.Deleted);
    }
    #endregion

    #region Client side
    public static int Open(out VepContentDB pDatabase)
    {
        pDatabase = s_Database;
        return (null != pDatabase) ? 0 : E_OPENDB_FAILED;
    }

    // each channel named in the language, or by its default name where it has none in it
    public int GetChannelTree(string language, out VepChannel[] tree)
    {
        tree = null;
        if (null == m_Tree)
        {
            return E_PROPTREE_FAILED;
        }
        tree = Array.ConvertAll(m_Tree, channel => new VepChannel
        {
            Id = channel.Id,
            Position = channel.Position,
            Description = channel.Description,
            Name = (null != language && channel.Names.ContainsKey(language)) ? channel.Names[language] : channel.Name
        });
        return 0;
    }

    // every content, as a create event to the sink
    public int EnumContents(IVepContentSink pSink)
    {
        foreach (string contentID in new List<string>(m_Contents.Keys))
        {
            Send(pSink, contentID, Change.Created);
        }
        return 0;
    }

    public void Advise(IVepContentSink pSink)
    {
        m_Sinks.Add(pSink);
    }

    public void Unadvise(IVepContentSink pSink)
    {
        m_Sinks.Remove(pSink);
    }
    #endregion

    enum Change
    {
        Created,
        Updated,
        Deleted
    }

    void Notify(string contentID, Change change)
    {
        foreach (IVepContentSink pSink in m_Sinks.ToArray())
        {
            Send(pSink, contentID, change);
        }
    }

    // the content as BSTRs in native memory, freed once the sink has it
    void Send(IVepContentSink pSink, string contentID, Change change)
    {
        Dictionary<CDB_PROPID, string> properties;
        m_Contents.TryGetValue(contentID, out properties);
        int sizeProps = (null != properties) ? properties.Count : 0;
        tagCDB_PROPERTY* pPropertyList = stackalloc tagCDB_PROPERTY[sizeProps];
        char* bstrID = (char*)Marshal.StringToBSTR(contentID);
        int i = 0;
        if (null != properties)
        {
            foreach (KeyValuePair<CDB_PROPID, string> property in properties)
            {
                pPropertyList[i].propId = property.Key;
                pPropertyList[i++].value = (char*)Marshal.StringToBSTR(property.Value);
            }
        }
        try
        {
            switch (change)
            {
                case Change.Created:
                    pSink.OnContentCreated(bstrID, sizeProps, pPropertyList);
                    break;
                case Change.Updated:
                    pSink.OnContentUpdated(bstrID, sizeProps, pPropertyList);
                    break;
                default:
                    pSink.OnContentDeleted(bstrID);
                    break;
            }
        }
        finally
        {
            for (i = 0; i < sizeProps; ++i)
            {
                Marshal.FreeBSTR((IntPtr)pPropertyList[i].value);
            }
            Marshal.FreeBSTR((IntPtr)bstrID);
        }
    }
}
