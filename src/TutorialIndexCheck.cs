/*
 * Each frame, while no window is open and Esc is allowed, asks Popup_Tutorial for the main
 * tutorial that follows the user's last finished one. If the user's last stage is past that
 * tutorial's threshold, it loads the tutorial popup, parents it under the PopupPosition object,
 * and hands it the ID with EndTutorial as its callback. EndTutorial records the finished ID on the
 * user and activates each listed TutorialObject that carries the same ID. A lookup result of 0
 * disables the component, which ends all further checks.
 */
using UnityEngine;
using System.Collections.Generic;


// 튜토리얼 매니저
public class TutorialIndexCheck : MonoBehaviour {

	protected int _tutorialID;
	public List<TutorialObject> _tutorialObjectLIST = new List<TutorialObject>();
	
	/// <summary>
	/// Looks in the InstanceAvatar registry first and falls back to a scene search; it returns null
	/// when neither finds one.
	/// </summary>
	public static TutorialIndexCheck Instance
	{
		get
		{
			TutorialIndexCheck instance = InstanceAvatar.Get<TutorialIndexCheck>();

			if(instance == null)
			{
				instance = GameObject.FindObjectOfType(typeof(TutorialIndexCheck)) as TutorialIndexCheck;
			}

			return instance;
		}
	}
	
	void Awake() 
	{
		// Only the first instance registers itself; any later duplicate stays unregistered but
		// still runs Update.
		if(InstanceAvatar.Get<TutorialIndexCheck>() == null) 
		{
			InstanceAvatar.Add(this);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// 뒤로가기 막히는가
		if(WindowManager.Instance.IsOpened || !WindowManager.Instance.enableEsc ) {return;}

		//튜토리얼이 끝났는가 검사.
		if(eMainSceneMsg.None > Singleton<GameInfo>.Instance.MainSceneMsg) {return;}

		// mainTutorial holds the last completed ID, so adding 1 asks for the next one; a result of
		// 0 means all are done, and 1 or 2 select a popup gated by stage.
		_tutorialID = Popup_Tutorial.GetMainTutorial(	Singleton<UserInfoManager>.Instance.MyUser.mainTutorial + 1 );
		switch(_tutorialID)
		{
		case 0 : // 모두 보셨다.
			this.enabled = false;
			break;
		case 1 : // 보여줘
			// Example: with LastStage 6 tutorial 1 opens; with LastStage 5 nothing happens and the
			// check repeats next frame.
			if(Singleton<UserInfoManager>.Instance.MyUser.LastStage > 5)
			{
				ResourceLoader.Instance.GetAsset<GameObject>("05. Prefabs/15. UI/99. Tutorial System Pop Up", 
				                              (_object) => {	GameObject popup_tuto = (GameObject)_object; 
					                              {
														Help.SetParent( popup_tuto.transform, InstanceAvatar.Get<PopupPosition>().transform, Help.eSetAttachType.RESTORE);
						                                
						                                Popup_Tutorial popupTutorialSript = popup_tuto.GetComponent<Popup_Tutorial>();
						                                
						                                // The lambda reads the _tutorialID field when the
						                                // asset arrives, not when it was requested.
						                                popupTutorialSript.Tutorial = _tutorialID;
						                                popupTutorialSript.callBack = this.EndTutorial;
						                            }}, true);	
			}
			break;
		case 2 : // 보여줘
			if(Singleton<UserInfoManager>.Instance.MyUser.LastStage > 10)
			{
				ResourceLoader.Instance.GetAsset<GameObject>("05. Prefabs/15. UI/99. Tutorial System Pop Up", 
				                                                    (_object) => {	GameObject popup_tuto = (GameObject)_object; 
					{
						Help.SetParent( popup_tuto.transform, InstanceAvatar.Get<PopupPosition>().transform, Help.eSetAttachType.RESTORE);
						
						Popup_Tutorial popupTutorialSript = popup_tuto.GetComponent<Popup_Tutorial>();
						
						popupTutorialSript.Tutorial = _tutorialID;
						popupTutorialSript.callBack = this.EndTutorial;
					}}, true);	
			}
			break;
		default :
			break;
		}
	}

	protected void EndTutorial(object o)
	{
		// o must be a boxed int; any other type throws InvalidCastException here.
		int tutoID = (int)o;
		Singleton<UserInfoManager>.Instance.MyUser.mainTutorial = tutoID;

		// Only objects placed in _tutorialObjectLIST are told that the tutorial finished.
		foreach(TutorialObject go in _tutorialObjectLIST)
		{
			if(go._tutorialID == tutoID)
			{
				go.OnActive();
			}
		}
	}

}
