/*
 * Polls the first stage mission every frame and, only when its ordered success index changes,
 * refreshes the remaining-count label and swaps the target image. UpdateImage removes the current
 * image under _imageParent, which also plays an effect, then loads the prefab for the current
 * ordered target and attaches it there.
 */
using UnityEngine;

public class MissionImageMatchTopUI : MonoBehaviour {

  public UILabel _uiRemainCount;
  public Transform _imageParent;
  public Transform _effectParent;
  /// <summary>
  /// Starts at -1 so the first UpdateCount normally sees a change and fills the label and image.
  /// </summary>
  protected int _clearCount = -1;
  public string _soundName     = "blockdestroy";

  void Update()
  {
    UpdateCount();
  }

  public void Init()
  {
    StageMission missionData = InstanceAvatar.Get<MissionManager>().StageMissionLIST[0];
    gameObject.SetActive(true);
  }

  public void Close() { gameObject.SetActive(false); }

  // 残り[クリアするのに必要な数]取得
  public void UpdateCount()
  {
    StageMission missionData = InstanceAvatar.Get<MissionManager>().StageMissionLIST[0];
    if(missionData == null) return;
    if(missionData.CurrOrderedSuccessIndex != _clearCount)
      {
	_clearCount = missionData.CurrOrderedSuccessIndex;
	// 残り数
	int numRemain = missionData.GetOrderedTargetCount() - _clearCount;
	// Clamped so the label is blanked rather than negative; e.g. 5 targets with index 5 gives 0
	// and an empty label.
	if(numRemain < 0) numRemain = 0;
	_uiRemainCount.text =  ( 0 < numRemain ) ? Help.NumLabel(numRemain) : string.Empty;

	UpdateImage();
      }
  }

  // 画像更新
  public void UpdateImage()
  {

    StageMission missionData = InstanceAvatar.Get<MissionManager>().StageMissionLIST[0];
    if(missionData == null) return;

    // Any old image is removed first, so only one image shows at a time.
    ClearImageBlock();
    int targetId = missionData.GetCurrOrderedTarget;
    // A non-positive target id leaves the image area empty.
    if(0 < targetId)
      {
	FindEvenManager.EvenCondition cond = InstanceAvatar.Get<FindEvenManager>().GetImageMatch(targetId);
	if(cond != null)
	  {
	    GameObject prefab = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>(cond._prefabPath, true);
	    Help.SetParent(prefab.transform,_imageParent,Help.eSetAttachType.RESTORE);
	  }
      }
  }

  /**
   * 画像削除/エフェクト発生
   */
  protected void ClearImageBlock()
  {
    if( 0 < ( _imageParent.childCount) )
       {
       // Only the first child is destroyed, and the effect plays only when an image existed.
       Destroy(_imageParent.GetChild(0).gameObject);
       CreateEffect(_soundName);
       }
  }

  protected void CreateEffect(string effectName)
  {
    InstanceAvatar.Get<EffectManager>().CreateEffect(_effectParent, effectName);
  }


}
