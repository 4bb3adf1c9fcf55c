/*
 * Wraps PlayerPrefs with getters that seed missing keys with their default. It also caches the XML
 * text of stat elements, read through Helper.ReadTextFile, for name lookups and appends.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public static class Stats 
{
    private static string xmlStats;

    private static void ReadXml()
    {
        // The text is reloaded whenever the cache is null or empty, so an empty source is re-read
        // on every call.
        if (string.IsNullOrEmpty(xmlStats))
            xmlStats = Helper.ReadTextFile("STAT");
    }

    private static string GetStat(string id)
    {
        ReadXml();

        using (XmlTextReader reader = new XmlTextReader(new StringReader(xmlStats)))
        {
            reader.XmlResolver = null;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Returns the text of the first element named id, so with duplicate names
                        // the earliest one wins; no match yields an empty string.
                        if (reader.Name == id)
                            return reader.ReadString();
                        break;
                }
            }
        }
        return string.Empty;
    }

    public static void AddNode(string id, string value)
    {
        ReadXml();

        Debug.Log("Add node:" + id + "=" + value);

        //XML ADDITION
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver keeps the parser from fetching external entities or DTDs.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlStats);

        XmlNode myElement = xmlDoc.CreateElement(id);
        myElement.InnerText = value;
        // Appends the element under the root and replaces the cache, so later GetStat calls see it
        // unless an earlier element has the same name.
        xmlDoc.DocumentElement.AppendChild(myElement);
        xmlStats = Helper.XmlToString(xmlDoc);
    }

    public static string GetString(string id, string value = "")
    {
        if (PlayerPrefs.HasKey(id))
            return PlayerPrefs.GetString(id);

        // Seeding the default means the first read fixes the value; a later call with a different
        // default still returns this stored one.
        PlayerPrefs.SetString(id, value);

        return value;
    }

    public static int GetInt(string id, int value = 0)
    {
        if (PlayerPrefs.HasKey(id))
            return PlayerPrefs.GetInt(id);

        PlayerPrefs.SetInt(id, value);

        return value;
    }

    public static float GetFloat(string id, float value = 0)
    {
        if (PlayerPrefs.HasKey(id))
            return PlayerPrefs.GetFloat(id);

        PlayerPrefs.SetFloat(id, value);

        return value;
    }

    public static void Set(string id, int value)
    {
        PlayerPrefs.SetInt(id, value);
    }

    public static void Set(string id, float value)
    {
        PlayerPrefs.SetFloat(id, value);
    }

    public static void Set(string id, string value)
    {
        PlayerPrefs.SetString(id, value);
    }
}
