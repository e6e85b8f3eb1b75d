// Stand-in for the Samurai content manager, which this machine does not have.
// Host side: Started and Online. Client side: Connect (fails with 0x80044200 while stopped), IsOnline, and
// GetXmlContentItem: an item is the XML file at a path (missing or not XML: 0x80044205), read by XPath
// through IVcmXmlContentItem.
using System;
using System.Collections.Generic;
using System.Xml;

public interface IVcmXmlContentItem
{
    // the text of every node that the XPath selects, in document order
    string[] SelectValues(string xPath);
}

public class VcmContentManager
{
    public const int E_MANAGER_INIT_FAILED = unchecked((int)0x80044200);
    public const int E_GET_WARNING = unchecked((int)0x80044205);
    public const int E_INVALIDARG = unchecked((int)0x80070057);

    #region Host side
    public static bool Started;
    public static bool Online;
    #endregion

    #region Client side
    public static int Connect(out VcmContentManager pManager)
    {
        pManager = Started ? new VcmContentManager() : null;
        return Started ? 0 : E_MANAGER_INIT_FAILED;
    }

    public bool IsOnline
    {
        get { return Started && Online; }
    }

    public int GetXmlContentItem(string path, out IVcmXmlContentItem pItem)
    {
        pItem = null;
        if (string.IsNullOrEmpty(path))
        {
            return E_INVALIDARG;
        }
        XmlDocument document = new XmlDocument();
        try
        {
            document.Load(path);
        }
        catch (Exception e) when (e is System.IO.IOException || e is XmlException)
        {
            return E_GET_WARNING;
        }
        pItem = new XmlContentItem(document);
        return 0;
    }
    #endregion

    class XmlContentItem : IVcmXmlContentItem
    {
        readonly XmlDocument m_Document;

        public XmlContentItem(XmlDocument document)
        {
            m_Document = document;
        }

        public string[] SelectValues(string xPath)
        {
            List<string> values = new List<string>();
            foreach (XmlNode node in m_Document.SelectNodes(xPath))
            {
                values.Add(node.InnerText);
            }
            return values.ToArray();
        }
    }
}
