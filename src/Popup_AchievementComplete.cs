/*
 * Completion popup: assigning AchieveID writes that achievement's title to the label, and closing
 * destroys the object.
 */
using UnityEngine;

public class Popup_AchievementComplete : BasePopup
{
	public UILabel _uiLabelAchieveName;

	public int AchieveID
	{
		set 
		{ 
			_uiLabelAchieveName.text = Singleton<AchievementManager>.Instance.GetAchievement(value).Title;
		}
	}
	
	public override void OnClose()
	{	
		base.OnClose();

		Destroy(gameObject);
	}
}
