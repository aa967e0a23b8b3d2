/*
 * Sets up the item-make mission panel from the first stage mission: shows the item whose id is
 * parsed from AddData, then registers its counter with the count director and sets the combined
 * target to the total target count.
 */
using UnityEngine;

// ステージ/ミッションボード
public class MissionItemMakeTopUI : MonoBehaviour {


  public UIShowItemMake _showItemMake;


  public void Init()
  {

    StageMission missionData = InstanceAvatar.Get<MissionManager>().StageMissionLIST[0];
    // A mismatched mission type only logs a warning; setup still continues.
    if(missionData.MissionType != StageMission.eMissionType.ItemCompleteInTurn)
	  {
	    Debug.LogWarning("This Mission not Item Make");
	  }

    // int.Parse throws if AddData is not an integer.
    int targetItem = int.Parse(missionData.AddData);
    _showItemMake.SetItem(targetItem);

    gameObject.SetActive(true);

    MissionCountDirector director = InstanceAvatar.Get<MissionCountDirector>();
    if(director != null)
      {
	int maxCount = InstanceAvatar.Get<MissionManager>().GetAllTargetCount();
	director.AddMissionCounter( _showItemMake.GetComponent<MissionCounter>() );
	director.IntergrationCounter.TargetCount = maxCount;
      }
  }

  public void Close() { gameObject.SetActive(false); }


}
