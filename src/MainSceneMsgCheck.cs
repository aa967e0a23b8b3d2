using UnityEngine;

/// <summary>
/// The lobby's answer to GameInfo.MainSceneMsg, the messages other scenes leave for it: once the map has
/// placed the camera (MapSectorManager.AllShowMap off), the player marker walks to the new stage after a
/// clear, the stage start popup opens for GameInfo.NextStageID, the shop opens, or the review popup asks
/// for a review (once). Each message is taken off in order of its kind. Messages left later on the map
/// (the stage start reserved before the shop opens) are taken once no window is open or loading, as
/// TutorialIndexCheck waits.
/// </summary>
public class MainSceneMsgCheck : MonoBehaviour
{
	public BasePopup _reviewPopup;
	protected bool _first = true;

	void Update()
	{
		MapSectorManager map = MapSectorManager.Instance;
		WindowManager wm = MonoSingleton<WindowManager>.Instance;
		if (map == null || map.AllShowMap || (!_first && (wm.IsOpened || !wm.enableEsc)))
			return;
		_first = false;

		GameInfo info = Singleton<GameInfo>.Instance;
		for (eMainSceneMsg msg = info.MainSceneMsg; msg != eMainSceneMsg.None; msg = info.MainSceneMsg)
		{
			switch (msg)
			{
			case eMainSceneMsg.UpdateStagePos:
				map.OnUpdateStagePos();
				break;
			case eMainSceneMsg.OpenStageStart:
				UIMgr.Instance._main_stageStart_pop.SelectStage(info.NextStageID);
				break;
			case eMainSceneMsg.OpenUserStageStart:
				UIMgr.Instance._main_userStageStart_pop.SelectStage(info.NextStageID);
				break;
			case eMainSceneMsg.Review:
				if (0 == Singleton<GamePrefManager>.Instance.hasPreview())
					_reviewPopup.OnWindow();
				break;
			case eMainSceneMsg.OpenShop:
				UIMgr.Instance.OnShop();
				break;
			}
			info.MainSceneMsg = eMainSceneMsg.None;
		}
	}
}
