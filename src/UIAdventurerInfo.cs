/*
 * Extends the base view with three skill rows. After the base load it hides itself for index 0.
 * For each of State01 to State03 in AdventurerList, it shows the skill name from AdventurerSkill
 * and the value text, or hides that row when the skill ID is 0. Both label arrays need at least
 * three entries.
 */
using UnityEngine;

public class UIAdventurerInfo : UIAdventurerBase {

	public UILabel[] _uiSkillNames = new UILabel[0];
	public UILabel[] _uiSkillValues = new UILabel[0];

	public override void LoadAdventurer(int index)
	{
		base.LoadAdventurer(index);


		// Index 0 means no adventurer, so the view hides itself, yet the skill rows below are
		// still filled.
		gameObject.SetActive(!(0 == index));
		SetSkillInfo();
	}

	protected void SetSkillInfo()
	{
		XmlBaseDoc advenXml = Singleton<XmlManager>.Instance.GetXml("AdventurerList");
		XmlBaseDoc skillXml = Singleton<XmlManager>.Instance.GetXml("AdventurerSkill");
		AdventurerManager aManager = AdventurerManager.Instance;

		Adventurer adventurer = aManager.GetAdventurer(_id);

		int skillID1 = advenXml.GetInt(_id,"State01");
		// A skill ID of 0 means the slot is empty, so both its labels are turned off.
		if( 0 !=  skillID1)
		{
			_uiSkillNames[0].enabled  = true;
			_uiSkillValues[0].enabled  = true;
			// The skill's String column is a UI text index that SlXmlMgr turns into display text.
			_uiSkillNames[0].text = SlXmlMgr.Instance.GetUIText(skillXml.GetInt(skillID1,"String"));
			
			_uiSkillValues[0].text = advenXml.GetString(_id,"State01Text");
		}
		else
		{
			_uiSkillNames[0].enabled  = false;
			_uiSkillValues[0].enabled  = false;
		}
		
		int skillID2 = advenXml.GetInt(_id,"State02");
		if( 0 !=  skillID2)
		{
			_uiSkillNames[1].enabled  = true;
			_uiSkillValues[1].enabled  = true;
			_uiSkillNames[1].text = SlXmlMgr.Instance.GetUIText(skillXml.GetInt(skillID2,"String"));
			
			_uiSkillValues[1].text = advenXml.GetString(_id,"State02Text");
		}
		else
		{
			_uiSkillNames[1].enabled  = false;
			_uiSkillValues[1].enabled  = false;
		}

		int skillID3 = advenXml.GetInt(_id,"State03");
		if( 0 !=  skillID3)
		{
			_uiSkillNames[2].enabled  = true;
			_uiSkillValues[2].enabled  = true;
			_uiSkillNames[2].text = SlXmlMgr.Instance.GetUIText(skillXml.GetInt(skillID3,"String"));
			
			_uiSkillValues[2].text = advenXml.GetString(_id,"State03Text");
		}
		else
		{
			_uiSkillNames[2].enabled  = false;
			_uiSkillValues[2].enabled  = false;
		}


	}


}
