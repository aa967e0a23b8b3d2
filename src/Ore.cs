/*
 * Research state of one ore. Level-based values come from the "OreStudyLevel" row keyed by _level,
 * and the name id from the "OreResearch" row keyed by the enum's integer value. Each assignment to
 * State is mirrored into OreManager's set of completed ores.
 */
using UnityEngine;

[System.Serializable]
public class Ore {
	public eOreName _oreName;
	public eOreResearchState _state;
	
	public int _level = 1;
	public long _researchCompleteTime;

	public eOreResearchState State
	{
		get {
			return _state;
		}
		set {
			_state = value;
			if (value == eOreResearchState.COMPLETE)
			{
				// Every assignment notifies OreManager: COMPLETE adds this ore, and any other
				// state removes it.
				OreManager.Instance.OreComplete = _oreName;
			}
			else
			{
				OreManager.Instance.RemoveOreComplete = _oreName;
			}
		}
	}
	
	public int StringID
	{
		get {
			return Singleton<XmlManager>.Instance.GetXml("OreResearch").GetInt(((int)_oreName).ToString(), "StringID");
		}
	}
	
	public int Score
	{
		get {
			return Singleton<XmlManager>.Instance.GetXml("OreStudyLevel").GetInt(_level.ToString(), "Score");
		}
	}
	
	public float Match3_Reinforcement
	{
		get {
			return Singleton<XmlManager>.Instance.GetXml("OreStudyLevel").GetFloat(_level.ToString(), "Util3");
		}
	}
	
	public float Match4_Reinforcement
	{
		get {
			return Singleton<XmlManager>.Instance.GetXml("OreStudyLevel").GetFloat(_level.ToString(), "Util4");
		}
	}
	
	public float Explosion_Reinforcement
	{
		get {
			return Singleton<XmlManager>.Instance.GetXml("OreStudyLevel").GetFloat(_level.ToString(), "Strong");
		}
	}
	
	public static float MaxLevel
	{
		get {
			// The maximum level is the row count of the level table.
			return Singleton<XmlManager>.Instance.GetXml("OreStudyLevel").Count;
		}
	}
	
	public bool IsEnable() {
		// 실험실에서는 효과를 볼수 없다..
		if (InstanceAvatar.Get<StageManager>() != null && Singleton<GameInfo>.Instance.StageType == eStageType.MY)
		{
			return false;
		}
		return true;
	}

	public string ToJson()
	{
		return JsonUtility.ToJson(this);
	}
	
}
