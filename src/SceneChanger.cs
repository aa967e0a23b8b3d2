/*
 * Starts at most one scene change at a time using a static counter. It saves the local user when
 * saving is enabled, creates a loading popup bound to a new GameObject carrying a SceneChanger,
 * and clears null windows.
 */
using UnityEngine;

public class SceneChanger : MonoBehaviour
{
	public AsyncOperation asyncOperation { get; set; }

	static protected int _activeCount = 0;

	static public SceneChanger Scene(string strSceneName, bool async = false)
	{
		// While a change is active, further calls return null and do nothing.
		if(0 < SceneChanger._activeCount)
		{
			return null;
		}
		
		RenviliaLog.Log("SceneChanger : " + strSceneName);
		
		if(Singleton<GameInfo>.Instance.IsGameSave)
		{
			Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal (string.Empty);
		}
		
		GameObject go = new GameObject(typeof(SceneChanger).ToString());
		Popup_LoadingScene popup = Popup_LoadingScene.Create(strSceneName);
		popup._sceneChanger = go.AddComponent<SceneChanger>();

		++SceneChanger._activeCount;
		
		MonoSingleton<WindowManager>.Instance.CleanNullWindow();
		
		return popup._sceneChanger;
	}

	/// <summary>
	/// Destroying any instance resets the counter to zero and allows Scene() again.
	/// </summary>
	void OnDestroy()
	{
		_activeCount = 0;
	}
}
