/*
 * Scene bootstrap component. Every Awake copies its play mode into GameInfo. Only the first Awake
 * in the process, guarded by the static _isLoaded, applies its inspector settings to GameInfo and
 * NetConfig and starts resource loading. It then destroys its own GameObject.
 */
using UnityEngine;

public class LoadInfo : MonoBehaviour {
	public ePlayWork _playWork;
	public bool _isOnline;
	public string _approchFolder = "debug/";
	public eMapWork _mapWork = eMapWork.User;
	protected readonly bool _isLoadAssetBundle = true;
	protected readonly bool _isOnlineFile = true;
	protected static bool _isLoaded = false;


#region property
	/// <summary>
	/// Only a setter exists; setting it to false lets the next LoadInfo run the one-time setup
	/// again.
	/// </summary>
	public static bool IsLoaded{
		set { _isLoaded = value;}
	}
#endregion	
	protected virtual void Awake()
	{
		// playwork setting
		Singleton<GameInfo>.Instance.PlayWork = _playWork;
		if( !_isLoaded )
		{
			_isLoaded =true;
		
			// map setting
			if( Singleton<GameInfo>.Instance.MapWork == eMapWork.None )
			{
				Singleton<GameInfo>.Instance.MapWork = _mapWork;
			}
			// url setting
			Singleton<NetConfig>.Instance.IsOnline = _isOnline;
			Singleton<NetConfig>.Instance.IsOnlineFile = _isOnlineFile;
			NetConfig.ApprochFolder = _approchFolder;
			Singleton<NetConfig>.Instance.IsLoadAssetBundle = _isLoadAssetBundle;
		
			// load
			Singleton<ResourceLoader>.Instance.IsLoadAssetBundle = _isLoadAssetBundle;
			Singleton<ResourceLoader>.Instance.LoadAssetBundleInfo();
		
			if( _isLoadAssetBundle )
			{
				StartCoroutine(Singleton<ResourceLoader>.Instance.LoadAssetBundle(null, string.Empty));
			}
			Singleton<BlockInfoLIST>.Instance.Load();
		}
		// destroy
		Destroy(this.gameObject);
	}
}
