using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using BattleDll;

// The game's XML as Hashtable trees: tag under NODE_NAME, attributes as strings, child elements
// under NODES (only when there are some), text under CONTENT. Paths are relative to
// BattleSpace.EnvPath, without extension. No Unity API: the loaders call it on worker threads.
public static class XMLHandler
{
    // '#' cannot start an XML name, so these keys never clash with an attribute.
    public const string NODE_NAME = "#name";
    public const string NODES = "#nodes";
    public const string CONTENT = "#text";

    // One Hashtable per top-level element; a missing or unreadable file gives an empty list.
    public static ArrayList LoadPersistentXmL(string path)
    {
        string text;
        try
        {
            text = File.ReadAllText(BattleSpace.EnvPath + path + ".xml");
        }
        catch (Exception)
        {
            return new ArrayList();
        }
        return ParseXML(text);
    }

    public static ArrayList ParseXML(string text)
    {
        ArrayList list = new ArrayList();
        try
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.IgnoreWhitespace = true;
            using (XmlReader reader = XmlReader.Create(new StringReader(text), settings))
            {
                reader.MoveToContent();
                while (!reader.EOF)
                {
                    if (reader.NodeType == XmlNodeType.Element)
                        list.Add(ToHashtable((XElement)XNode.ReadFrom(reader)));
                    else
                        reader.Read();
                }
            }
        }
        catch (Exception)
        {
            return new ArrayList();
        }
        return list;
    }

    // Values are written with invariant ToString and read back as strings; nulls are left out.
    public static void SavePersistentXML(string dir, string name, ArrayList doc)
    {
        Directory.CreateDirectory(BattleSpace.EnvPath + dir);
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.ConformanceLevel = ConformanceLevel.Fragment;
        using (XmlWriter writer = XmlWriter.Create(BattleSpace.EnvPath + dir + name + ".xml", settings))
        {
            foreach (Hashtable node in doc)
                ToElement(node).WriteTo(writer);
        }
    }

    public static void SaveXMLEx(string dir, string name, ArrayList doc)
    {
        SavePersistentXML(dir, name, doc);
    }

    static Hashtable ToHashtable(XElement element)
    {
        Hashtable node = new Hashtable();
        node[NODE_NAME] = XmlConvert.DecodeName(element.Name.LocalName);
        foreach (XAttribute attr in element.Attributes())
            node[XmlConvert.DecodeName(attr.Name.LocalName)] = attr.Value;

        ArrayList nodes = new ArrayList();
        foreach (XElement child in element.Elements())
            nodes.Add(ToHashtable(child));
        if (nodes.Count > 0)
            node[NODES] = nodes;
        else if (element.Value != string.Empty)
            node[CONTENT] = element.Value;
        return node;
    }

    static XElement ToElement(Hashtable node)
    {
        XElement element = new XElement(XmlConvert.EncodeLocalName(node[NODE_NAME].ToString()));
        foreach (DictionaryEntry entry in node)
        {
            string key = entry.Key.ToString();
            if (key == NODES)
            {
                foreach (Hashtable child in (ArrayList)entry.Value)
                    element.Add(ToElement(child));
            }
            else if (key == CONTENT)
                element.Add(new XText(Convert.ToString(entry.Value, CultureInfo.InvariantCulture)));
            else if (key != NODE_NAME && entry.Value != null)
                element.SetAttributeValue(XmlConvert.EncodeLocalName(key), Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
        }
        return element;
    }
}
