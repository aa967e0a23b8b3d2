/*
 * Singleton holding network settings. The server and patch URLs and the approach folder are static
 * and shared by all callers. The online, online-file and asset-bundle flags live on the singleton
 * instance, and LoadInfo fills them at startup.
 */
using UnityEngine;

public class NetConfig : Singleton<NetConfig> {
	protected static string _serverUrl = string.Empty;
	public static string ServerUrl
	{
		get{return _serverUrl;}
		set{_serverUrl = value;}
	}
	
	protected static string _patchUrl = string.Empty;
	
	public static string patchUrl
	{
		get{return _patchUrl;}
		set{_patchUrl = value;}
	}
	
	protected static string _patchDebugUrl = "http://203.0.113.10:8090/minecrush/uploadFile/patch/";
	public static string PatchDebugUrl
	{
		get{return _patchDebugUrl;}
		set{_patchDebugUrl = value;}
	}
	
	protected static string _patchReleaseUrl = "http://cdn.example/crush/patch/";
	public static string PatchReleaseUrl
	{
		get{return _patchReleaseUrl;}
		set{_patchReleaseUrl = value;}
	}
	
	protected static string _approchFolder = string.Empty;
	public static string ApprochFolder
	{
		get{return _approchFolder;}
		set{_approchFolder = value;}
	}
	
	protected bool _isOnline;
	public bool IsOnline
	{
		get{return _isOnline;}
		set{_isOnline = value;}
	}
	
	protected bool _isOnlineFile;
	public bool IsOnlineFile
	{
		get{return _isOnlineFile;}
		set{_isOnlineFile = value;}
	}

	protected bool _isEnableFacebookLoginInTool;
	public bool IsEnableFacebookLoginInTool
	{
		get;set;
	}

	protected bool _isLoadAssetBundle;
	public bool IsLoadAssetBundle
	{
		get{return _isLoadAssetBundle;}
		set{_isLoadAssetBundle = value;}
	}

	/// <summary>
	/// Returns Unity's per-platform persistent data directory, the same root RenviliaLog uses for
	/// its files.
	/// </summary>
	public string GetAppPath()
	{
		return Application.persistentDataPath;
	}
}
