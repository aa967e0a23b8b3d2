using UnityEngine;

/// <summary>
/// One adventurer the player owns. Only ID, state, field position and the explore end time are
/// kept; grade and skills are read from the AdventurerList row of ID.
/// </summary>
[System.Serializable]
public class Adventurer
{
	public int ID;
	public eAdventureState State = eAdventureState.IDLE;
	// Field slot while exploring, -1 otherwise.
	public int Pos = -1;
	// Explore end time as UTC ticks.
	public long _adventureTime;

	protected static XmlBaseDoc Xml
	{
		get { return Singleton<XmlManager>.Instance.GetXml("AdventurerList", string.Empty); }
	}

	public string GetData(string column)
	{
		return Xml.GetString(ID.ToString(), column);
	}

	public eAdventureGrade Grade { get { return (eAdventureGrade)Xml.GetInt(ID.ToString(), "Grade"); } }

	public int Skill1 { get { return Xml.GetInt(ID.ToString(), "State01"); } }
	public int Skill2 { get { return Xml.GetInt(ID.ToString(), "State02"); } }
	public int Skill3 { get { return Xml.GetInt(ID.ToString(), "State03"); } }

	// A value column may hold a ';' list (read whole through GetData); such a value counts as 0 here.
	public int Skill1Value { get { return ToInt(GetData("State01value")); } }
	public int Skill2Value { get { return ToInt(GetData("State02value")); } }
	public int Skill3Value { get { return ToInt(GetData("State03value")); } }

	protected static int ToInt(string value)
	{
		int ret;
		return int.TryParse(value, out ret) ? ret : 0;
	}

	public int GetRemainTime()
	{
		return SetTimer.GetRemainTime(_adventureTime);
	}

	public string GetRemainTimeStringA
	{
		get { return SetTimer.GetRemainTimeString(_adventureTime); }
	}
}
