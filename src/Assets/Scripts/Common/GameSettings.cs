/*
 * Holds the session's shared data as static fields, and a set of local preferences that round-trip
 * through an XML file under Application.persistentDataPath. ReadXMLSettings copies the file's
 * values into the nine preference fields and SaveXMLSettings copies those fields back out, with
 * XMLSettings as the serializable shape in between.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Components.Entities;
using UnityEngine;

/// <summary>
/// 游戏全局数据和本地设置
/// </summary>
public static class GameSettings
{
    public static Users User;
    public static string sCharName;
    public static HumData humData;
    public static int humDataIdx;
    public static HumData otherHumData;
    public static List<HumData> topLevelHumData;
    public static List<HumItems> humPackageList;
    /// <summary>
    /// These three lists start empty, while the other lists stay null until something assigns them.
    /// </summary>
    public static List<HumItems> humDressList = new List<HumItems>();
    public static List<HumItems> otherHumDressList = new List<HumItems>();
    public static List<HumItems> humStoreList;
    public static List<HumItems> shopItemsList;
    public static List<HumMagic> humSkillList;
    public static List<MonsterInMap> monsterList = new List<MonsterInMap>();
    public static List<Map> mapList;
    public static string outMsg = string.Empty;

    //本地设置
    public static bool isRemanberName;
    public static string uemail;
    public static string pwd;
    public static int serverIndex;
    public static bool sellWhite;
    public static bool sellBlue;
    public static bool sellYellow;
    public static bool sellBook;
    public static bool autoSellOut;

    /// <summary>
    /// XmlSerializer writes each public field as an element named after it, so renaming a field
    /// changes the file format, and a file written before the rename leaves that field at its
    /// default when read.
    /// </summary>
    public class XMLSettings
    {
        public bool isRemanberName;
        public string uemail;
        public string pwd;
        public int serverIndex;
        public bool sellWhite;
        public bool sellBlue;
        public bool sellYellow;
        public bool sellBook;
        public bool autoSellOut;
    }

    private static string SettingsPath
    {
        get { return Path.Combine(Application.persistentDataPath, "GameSettings.xml"); }
    }

    public static void ReadXMLSettings()
    {
        // Without a file, the preference fields keep their current values: false, null or 0 on a
        // first run.
        if (!File.Exists(SettingsPath))
        {
            return;
        }
        XMLSettings settings;
        using (FileStream stream = File.OpenRead(SettingsPath))
        {
            settings = (XMLSettings)new XmlSerializer(typeof(XMLSettings)).Deserialize(stream);
        }
        isRemanberName = settings.isRemanberName;
        uemail = settings.uemail;
        pwd = settings.pwd;
        serverIndex = settings.serverIndex;
        sellWhite = settings.sellWhite;
        sellBlue = settings.sellBlue;
        sellYellow = settings.sellYellow;
        sellBook = settings.sellBook;
        autoSellOut = settings.autoSellOut;
    }

    public static void SaveXMLSettings()
    {
        XMLSettings settings = new XMLSettings();
        settings.isRemanberName = isRemanberName;
        settings.uemail = uemail;
        settings.pwd = pwd;
        settings.serverIndex = serverIndex;
        settings.sellWhite = sellWhite;
        settings.sellBlue = sellBlue;
        settings.sellYellow = sellYellow;
        settings.sellBook = sellBook;
        settings.autoSellOut = autoSellOut;
        // Creating an existing directory does nothing; this only makes sure File.Create has a
        // folder to write into, and File.Create replaces any earlier file.
        Directory.CreateDirectory(Application.persistentDataPath);
        using (FileStream stream = File.Create(SettingsPath))
        {
            new XmlSerializer(typeof(XMLSettings)).Serialize(stream, settings);
        }
    }
}
