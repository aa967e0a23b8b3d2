/*
 * Shows _go at start only if its tutorial ID is at or below the user's finished main tutorial, and
 * shows it whenever OnActive is called.
 */
using UnityEngine;

public class TutorialOnButton : TutorialObject {

	public GameObject _go;

	void Start()
	{
		_go.SetActive( _tutorialID <= Singleton<UserInfoManager>.Instance.MyUser.mainTutorial );
	}

	public override void OnActive()
	{
		_go.SetActive(true);
	}
}
