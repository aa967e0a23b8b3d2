/*
 * Reads a table of mission types from an XML text asset and keeps one entry per type for later
 * lookup. LoadInfo turns each MissionType element into a MissionTargetInfo and adds it to a
 * dictionary keyed by its type. GetMissionTargetInfo reads from that dictionary, so it only finds
 * types loaded earlier.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 각 미션 타입에 대한 정보를 로드하고 있는 클래스
/// </summary>
public class MapTool_MissionTargetInfo
{
    [Serializable]
    public class MissionTargetInfo
    {
        public StageMission.eMissionType MissionType
        {
            get;
            set;
        }

        /// <summary>
        /// 100%일 경우 필요한 수
        /// </summary>
        public int BaseCount
        {
            get;
            set;
        }

        /// <summary>
        /// 50%일 경우 필요한 수
        /// </summary>
        public int MaxCount
        {
            get;
            set;
        }

        /// <summary>
        /// Filled from the DontWith element. After LoadInfo it is an empty list, not null, when
        /// that element is blank.
        /// </summary>
        public List<StageMission.eMissionType> DontWith
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the trimmed text of every ID child, in document order. It is an empty array when
        /// there are none.
        /// </summary>
        public string[] EnableBlocks
        {
            get;
            set;
        }
    }

    protected Dictionary<StageMission.eMissionType, MissionTargetInfo> _missionInfoLIST = new Dictionary<StageMission.eMissionType, MissionTargetInfo>();

    public MapTool_MissionTargetInfo()
    {
    }

    public void LoadInfo(TextAsset xml)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml.text);
        XmlNode root = doc.SelectSingleNode("Data");

        // Expects a root element named Data. Without it, root is null and this call throws.
        XmlNodeList missionList = root.SelectNodes("MissionType");
        foreach (XmlNode missionNode in missionList)
        {
            MissionTargetInfo info = new MissionTargetInfo();
            int missionType = int.Parse(missionNode.SelectSingleNode("Type").InnerText.Trim());
            info.MissionType = (StageMission.eMissionType)missionType;
            // NeedCount must hold two integers split by ';'. For example, "30;15" gives BaseCount
            // 30 and MaxCount 15. With fewer parts, count[1] throws.
            string[] count = missionNode.SelectSingleNode("NeedCount").InnerText.Trim().Split(new char[] { ';' });
            info.BaseCount = int.Parse(count[0]);
            info.MaxCount = int.Parse(count[1]);
            info.DontWith = new List<StageMission.eMissionType>();
            // The DontWith element must exist even when it is empty, because its InnerText is read
            // directly. A value such as "3;7" yields types 3 and 7.
            string dontWithString = missionNode.SelectSingleNode("DontWith").InnerText.Trim();
            if (!string.IsNullOrEmpty(dontWithString))
            {
                string[] dontWithes = dontWithString.Split(new char[] { ';' });
                foreach (string dontWith in dontWithes)
                {
                    info.DontWith.Add((StageMission.eMissionType)int.Parse(dontWith));
                }
            }

            List<string> idList = new List<string>();
            XmlNodeList idSelector = missionNode.SelectNodes("ID");
            foreach (XmlNode id in idSelector)
            {
                idList.Add(id.InnerText.Trim());
            }
            info.EnableBlocks = idList.ToArray();

            // A second element with the same Type makes Dictionary.Add throw. That ends the load,
            // and entries added earlier are kept.
            _missionInfoLIST.Add(info.MissionType, info);
        }
    }

    public MissionTargetInfo GetMissionTargetInfo(StageMission.eMissionType missionType)
    {
        return _missionInfoLIST.ContainsKey(missionType) ? _missionInfoLIST[missionType] : null;
    }
}
