/*
 * Lower menu button handlers; OpenStageEdit loads the scene named by _strStageEditSceneName, which
 * is MapTool unless set in the inspector.
 */
using UnityEngine;

public class LowerMenus : MonoBehaviour
{
	public string _strStageEditSceneName = "MapTool";

	#region Public Methods
	//-------------------------------------------------------------
	// Public
	//-------------------------------------------------------------

	public void OpenAdventure()
	{

	}

	public void OpenOre()
	{

	}

	public void OpenArchieve()
	{

	}

	public void OpenFriend()
	{

	}

	public void OpenStageEdit()
	{
		SceneChanger.Scene(_strStageEditSceneName);
	}
	#endregion
}
