using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class XmlManager : Singleton<XmlManager>
{
    protected Dictionary<string, XmlBaseDoc> _xmlLIST = new Dictionary<string, XmlBaseDoc>();

    public XmlManager()
    {
        Init();
    }

    protected void Init()
    {
        LoadXml("StageMapInfo", "06. Xml/StageMapInfo");
        LoadXml("AdventurerCollection", "06. Xml/AdventurerCollection");
        LoadXml("AdventurerCombine", "06. Xml/AdventurerCombine");
        LoadXml("AdventurerList", "06. Xml/AdventurerList");
        LoadXml("AdventurerReward", "06. Xml/AdventurerReward");
        LoadXml("AdventurerSkill", "06. Xml/AdventurerSkill");
        XmlItem xmlItem = new XmlItem();
        xmlItem.LoadXml("06. Xml/Item");
        AddXml("Item", xmlItem);
        LoadXml("OreResearch", "06. Xml/OreResearch");
        LoadXml("OreStudyLevel", "06. Xml/OreStudyLevel");
        LoadXml("OreCombine", "06. Xml/OreCombine");
        LoadXml("FriendShipReward", "06. Xml/FriendShipReward");
        LoadXml("SlotMechineReward", "06. Xml/SlotMechineReward");
        LoadXml("Episode", "06. Xml/Episode");
        LoadXml("Achievement", "06. Xml/Achievement");
        LoadXml("ShopGoods", "06. Xml/ShopGoods");
        LoadXml("DailyReward", "06. Xml/DailyReward");
        LoadXml("Inapp", "06. Xml/Inapp");
        LoadXml("FieldAdventurerMent", "06. Xml/FieldAdventurerMent");
    }

    public XmlBaseDoc LoadXml(string key, string path)
    {
        XmlBaseDoc xmlDoc = new XmlBaseDoc();
        xmlDoc.LoadXml(path);
        AddXml(key, xmlDoc);
        return xmlDoc;
    }

    public void AddXml(string key, XmlBaseDoc xml)
    {
        if (!_xmlLIST.ContainsKey(key))
        {
            _xmlLIST.Add(key, null);
        }
        else
        {
            Debug.LogWarning("Already exist xml, this will changed " + key);
        }
        _xmlLIST[key] = xml;
    }

    public XmlBaseDoc GetXml(string key, string path = "")
    {
        XmlBaseDoc xmlBase = null;
        if (_xmlLIST.ContainsKey(key))
        {
            xmlBase = _xmlLIST[key];
        }
        if (null == xmlBase && !string.IsNullOrEmpty(path))
        {
            xmlBase = LoadXml(key, path);
        }

        return xmlBase;
    }
}
