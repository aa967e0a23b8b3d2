/*
 * Reads an XML description of asset bundles and their assets into two indexes. Bundles are keyed
 * by name; assets are keyed by their lowercased path without extension. LoadAssetBundle then
 * fetches each bundle, either from a local copy or by download, saving downloaded bytes under
 * Data/ and the bundle version in PlayerPrefs. Assets come out synchronously (GetAsset<T>(path),
 * GetPrefab, GetText, GetSound) or asynchronously (ReserveLoad and the callback GetAsset
 * overloads). The async calls queue delegates in two request dictionaries and run a coroutine that
 * caches the asset in _loadedAssets and then fires the delegates. The XML must be parsed before
 * LoadAssetBundle, and bundles must be loaded before assets are fetched; callers always receive
 * Instantiate clones while the cache keeps the originals.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using Utills;

[System.Serializable]
public class ResourceLoader : Singleton<ResourceLoader>
{
	/// <summary>
	/// When true, LoadAssetBundle loads every asset of each bundle as soon as the bundle arrives
	/// and puts it in _loadedAssets.
	/// </summary>
	protected bool _isPreloadingAllAssets = false;

	// 로딩 요청된 파일 목록
	protected Dictionary<string, Static.function> _reqAssetLoadLIST = new Dictionary<string, Static.function>();
	/// <summary>
	/// Pending async loads keyed by lowercased path: _reqAssetLoadLIST holds no-argument callbacks
	/// and this one holds callbacks that receive a clone. A key in either dictionary marks a load
	/// as in flight, and CoroutineLoad removes both entries when it finishes.
	/// </summary>
	protected Dictionary<string, Static.functionParam1> _reqAssetLoadCallBackLIST = new Dictionary<string, Static.functionParam1>();

	// 로딩된 리소스 파일들
	protected Dictionary<string, UnityEngine.Object> _resourceObjects = new Dictionary<string, UnityEngine.Object>();

	// 로딩된 데이터 파일들
	protected Dictionary<string, AssetBundleInfo> _assetBundleLIST = new Dictionary<string, AssetBundleInfo>();
	/// <summary>
	/// Keyed by the lowercased asset name, while each bundle's own _assetLIST keeps the
	/// original-case name.
	/// </summary>
	protected Dictionary<string, AssetInfo> _assetLIST = new Dictionary<string, AssetInfo>();

	// 로딩된 프리팹들
	protected Dictionary<string, UnityEngine.Object> _loadedAssets = new Dictionary<string, UnityEngine.Object>();

	// Asset 리스트에 목록이 없을 때 메세지 출력 여부
	protected bool _showMsgBox = true;

	// AssetBundle 정보 파일의 경로
	protected string _assetBundleInfoPath = "../Patch/AssetBundleInfo.xml";

	/// <summary>
	/// Created by the first StartCoroutineLoad as a GameObject named "Coroutine" and reused for
	/// every later load.
	/// </summary>
	protected CoroutineObject _coroutine;

	/// <summary>
	/// Read by GetText and GetSound: when false they return only assets already in _loadedAssets
	/// and never touch a bundle.
	/// </summary>
	public bool IsLoadAssetBundle { get; set; }
	public string ServerUrl { get; set; }
	public string PatchUrl { get; set; }
	public Help.ePATCHPATH PatchPath {get;set;}

	/// <summary>
	/// Holds the request of the bundle currently loading in LoadAssetBundle and is reset to null
	/// after each bundle.
	/// </summary>
	public WWW www
	{
		get;
		set;
	}

	public Dictionary<string, AssetBundleInfo> AssetBundleLIST
	{
		get
		{ return _assetBundleLIST; }
	}

	/// <summary>
	/// Unload(false) releases each bundle's own data but keeps objects already loaded from it, so
	/// _loadedAssets entries stay valid.
	/// </summary>
	public void ClearLoadedAssetBundle()
	{
		foreach(AssetBundleInfo assetBundle in AssetBundleLIST.Values)
		{
			if(assetBundle._assetBundle != null)
			{
				assetBundle._assetBundle.Unload(false);
			}
		}
	}

	public Dictionary<string, AssetInfo> AssetLIST
	{
		get
		{ return _assetLIST; }
	}

	/// <summary>
	/// Drops only the cached originals; indexes, bundles and pending requests are untouched.
	/// </summary>
	public void ClearLoadedAssets()
	{
		_loadedAssets.Clear();
	}

	// AssetBundle 정보를 '../Patch/AssetBundleInfo.xml'파일을 읽어들인 doc으로 AssetBundleInfo 만들어 냄
	public void LoadAssetBundleInfo()
	{
		// 데이터를 XML로 읽어들일 Document 생성
		XmlDocument doc = new XmlDocument();

		// Document 로딩
		string filePath = Application.dataPath + "/" + _assetBundleInfoPath;
		// XmlDocument.Load throws on a missing or malformed file, and nothing here catches it.
		doc.Load(filePath);

		AssetBundleInfo(doc);
	}

	// XmlDocument로 부터 AssetBundle 정보 읽어들임
	public void AssetBundleInfo(XmlDocument doc)
	{
		// Both indexes are rebuilt from scratch, so a second call replaces earlier data instead of
		// merging with it.
		_assetBundleLIST.Clear();
		_assetLIST.Clear();

		XmlNode rootNode = doc.SelectSingleNode("AssetBundleInfo");
		// The URLs come from NetConfig, not from the XML.
		ServerUrl = NetConfig.ServerUrl;
		PatchUrl = NetConfig.patchUrl;

		// AssetBundle 정보
		XmlNode assetBundleinfo_NODE = rootNode.SelectSingleNode("AssetBundleInfos");
		XmlNodeList assetBundle_NODES = assetBundleinfo_NODE.SelectNodes("AssetBundle");

		foreach(XmlNode assetBundle_NODE in assetBundle_NODES)
		{
			AssetBundleInfo assetBundle = new AssetBundleInfo();
			// Name, Path, Ver and BuildType are read without null checks. A missing node or a
			// non-numeric Ver or BuildType throws and stops the rebuild partway through.
			assetBundle._assetBundleName = assetBundle_NODE.SelectSingleNode("Name").InnerText.Trim();			
			assetBundle._assetBundlePath = assetBundle_NODE.SelectSingleNode("Path").InnerText.Trim();	
			assetBundle._ver = uint.Parse(assetBundle_NODE.SelectSingleNode("Ver").InnerText.Trim());
			assetBundle._buildType = (eBuildType)int.Parse(assetBundle_NODE.SelectSingleNode("BuildType").InnerText.Trim());
			
			// Text is optional; when it is absent, _textID keeps its default, and LoadAssetBundle
			// uses that value as the progress label.
			XmlNode text = assetBundle_NODE.SelectSingleNode("Text");
			if(text != null)
			{
				assetBundle._textID = int.Parse(assetBundle_NODE.SelectSingleNode("Text").InnerText.Trim());
			}					

			// Dictionary.Add throws on a duplicate bundle name.
			_assetBundleLIST.Add(assetBundle._assetBundleName, assetBundle);
		}

		// Asset 정보
		XmlNode assetinfo_NODE = rootNode.SelectSingleNode("AssetInfos");
		XmlNodeList asset_NODES = assetinfo_NODE.SelectNodes("Asset");

		foreach(XmlNode asset_NODE in asset_NODES)
		{
			AssetInfo asset = new AssetInfo();
			asset._assetBundleName = asset_NODE.SelectSingleNode("AssetBundleName").InnerText.Trim();
			asset._localPath = asset_NODE.SelectSingleNode("Path").InnerText.Trim();			 
			asset._ver = uint.Parse(asset_NODE.SelectSingleNode("Ver").InnerText.Trim());
			asset._md5 = asset_NODE.SelectSingleNode("Md5").InnerText.Trim();

			// Cuts the last extension: "Prefabs/House/house.prefab" becomes "Prefabs/House/house".
			// A path with no '.' gives LastIndexOf = -1, and Remove throws.
			asset._assetName = asset._localPath.Remove(asset._localPath.LastIndexOf("."));

			try
			{
				// A lowercased name that is already present throws here. The catch keeps the first
				// entry, shows a popup if _showMsgBox is set, and still goes on to register the
				// asset in its bundle below.
				_assetLIST.Add(asset._assetName.ToLower(), asset);
			}
			catch
			{
				if(_showMsgBox)
				{
					Popup_MessageBox.Create("Not Found AssetList " + asset._assetName, string.Empty, string.Empty, "Alram");
				}
			}

			// AssetBundleName must match a bundle from AssetBundleInfos; an unknown name returns
			// null and the next line throws.
			AssetBundleInfo assetBundle = GetAssetBundleInfo(asset._assetBundleName);

			// The bundle's own list uses the original-case name and silently skips duplicates.
			if(!assetBundle._assetLIST.ContainsKey(asset._assetName))
			{
				assetBundle._assetLIST.Add(asset._assetName, asset);
			}

		}

	}

	/// <summary>
	/// Coroutine that handles bundles one at a time, each waiting for its request before the next
	/// starts. The target receives "ProgressInfo" and "EndProgress" for each bundle and
	/// "EndLoadAssetBundleInfo" at the end through Help.SetMethodData.
	/// </summary>
	public IEnumerator LoadAssetBundle(MonoBehaviour target, string path = "")
	{
		string strData = "Data/";
		string strDir = "../Patch/";
		string extName = "_Android.unity3d";

		foreach( AssetBundleInfo assetBundleInfo in _assetBundleLIST.Values)
		{
			string fileUrl = string.Empty;
			bool isFileWrite = false;

			//로컬에 있는지 체크하자 except assetbundleinfo
			fileUrl = Help.GetUrl(Help.ePathType.LOCAL) + strData;

			if(!Directory.Exists(fileUrl))
			{
				Directory.CreateDirectory(fileUrl);
			}

			if(File.Exists(fileUrl + assetBundleInfo._assetBundleName))
			{
				if(PlayerPrefs.HasKey(strData + assetBundleInfo._assetBundleName))
				{
					int localVer = PlayerPrefs.GetInt(strData + assetBundleInfo._assetBundleName);

					//로컬버젼 보다 새로운 버전이면
					if(localVer < assetBundleInfo._ver)
					{
						if(Singleton<NetConfig>.Instance.IsOnlineFile)
						{
							// Download URL: the patch path, then NetConfig.ApprochFolder, then the
							// bundle name with "_Android.unity3d" appended.
							fileUrl = Help.GetUrl(Help.ePathType.PATCH) + NetConfig.ApprochFolder + assetBundleInfo._assetBundleName + extName;
							isFileWrite = true;
						}
						else
						{
							fileUrl = "file://" + Help.GetUrl(Help.ePathType.LOCAL) + strData + assetBundleInfo._assetBundleName;
						}
					}
					else
					{
						fileUrl = "file://" + Help.GetUrl(Help.ePathType.LOCAL) + strData + assetBundleInfo._assetBundleName;
					}
				}
				else
				{
					// No version is stored yet, so 0 is recorded. A successful download below
					// replaces it with the real version; taking the local branch leaves it at 0.
					PlayerPrefs.SetInt(strData + assetBundleInfo._assetBundleName, 0);

					if(Singleton<NetConfig>.Instance.IsOnlineFile)
					{
						fileUrl = Help.GetUrl(Help.ePathType.PATCH) + NetConfig.ApprochFolder + assetBundleInfo._assetBundleName + extName;
						isFileWrite = true;
					}
					else
					{
						fileUrl = "file://" + Help.GetUrl(Help.ePathType.LOCAL) + strData + assetBundleInfo._assetBundleName;
					}
				}
			}
			// exception case
			else
			{
				if(Singleton<NetConfig>.Instance.IsOnlineFile)
				{							
					fileUrl = Help.GetUrl(Help.ePathType.PATCH) + NetConfig.ApprochFolder + assetBundleInfo._assetBundleName + extName;
					isFileWrite = true;
				}
				else
				{
					fileUrl = "file://" + Help.GetUrl(Help.ePathType.LOCAL) + strData + assetBundleInfo._assetBundleName;
				}
			}

			RenviliaLog.Log(fileUrl);
			www = new WWW(fileUrl);

			if(target != null)
			{
				// Hands the target's "ProgressInfo" the bundle's text id and the live request.
				Help.SetMethodData("ProgressInfo", target, assetBundleInfo._textID.ToString(), www);
			}

			yield return www;

			// On an error nothing is written or cached, but the loop still sends EndProgress and
			// moves to the next bundle.
			if(string.IsNullOrEmpty(www.error) && www.isDone)
			{
				if(isFileWrite)
				{
					string fileWritepath = Help.GetUrl(Help.ePathType.LOCAL) + strData + assetBundleInfo._assetBundleName;
					// File.Create truncates any old copy. The write is asynchronous and polled
					// every 10 ms so the frame is not blocked. The version is stored only after
					// EndWrite, so an interrupted write leaves the older number, and the next run
					// downloads again when online.
					FileStream fs = File.Create(fileWritepath);

					IAsyncResult ar = fs.BeginWrite(www.bytes, 0, www.bytes.Length, null, fs);
					while(!ar.IsCompleted)
					{
						yield return new WaitForSeconds(0.01f);
					}

					fs.EndWrite(ar);
					fs.Close();

					// The uint version is cast to int because PlayerPrefs stores ints.
					PlayerPrefs.SetInt(strData + assetBundleInfo._assetBundleName, (int)assetBundleInfo._ver);
				}

				assetBundleInfo._assetBundle = www.assetBundle;

				Help.Log("Loaded Asset : " + fileUrl);

				// 모든 에셋을 프리로딩 한다.
				if(_isPreloadingAllAssets)
				{
					// Bundle asset names start with "Assets/". Stripping that prefix and
					// lowercasing in AddLoadedAssets turns "Assets/Prefabs/House.prefab" into the
					// key "prefabs/house.prefab", with the extension kept.
					string[] assetNames = assetBundleInfo._assetBundle.GetAllAssetNames();
					int count = 0;
					int max = assetNames.Length;

					foreach(string assetName in assetNames)
					{
						// Label example "12 3/10": the text id, then the 1-based position and the
						// total.
						Help.SetMethodData("ProgressInfo", target, assetBundleInfo._textID.ToString() + " " + ++count + "/" + max, www);

						AssetBundleRequest request = assetBundleInfo._assetBundle.LoadAssetAsync(assetName);
						yield return request;

						if(request.isDone)
						{
							UnityEngine.Object go = request.asset;
							AddLoadedAssets(assetName.Replace("Assets/", string.Empty), go);
						}
					}
				}

				www.Dispose();
			}

			if(target != null) Help.SetMethodData("EndProgress", target);

			www = null;
		}

		if(target != null)
		{
			Help.SetMethodData("EndLoadAssetBundleInfo", target);
		}

		yield return null;
	}

	/// <summary>
	/// Returns null for an unknown bundle name instead of throwing.
	/// </summary>
	public AssetBundleInfo GetAssetBundleInfo(string assetBundleName)
	{
		return _assetBundleLIST.ContainsKey(assetBundleName) ? _assetBundleLIST[assetBundleName] : null;
	}

	/// <summary>
	/// Expects an already lowercased name, since keys are stored lowercased and no lowercasing
	/// happens here.
	/// </summary>
	public AssetInfo GetAssetInfo(string assetName)
	{
		return _assetLIST.ContainsKey(assetName) ? _assetLIST[assetName] : null;
	}

	/// <summary>
	/// Add throws on a duplicate bundle name. The bundle's assets go into the global index, and
	/// names already present there are kept as they were.
	/// </summary>
	public void AddAssetBundleInfo(AssetBundleInfo assetBundleInfo)
	{
		_assetBundleLIST.Add(assetBundleInfo._assetBundleName, assetBundleInfo);

		foreach(var asset in assetBundleInfo._assetLIST.Values)
		{
			AddAssetInfo(asset);
		}
	}	

	/// <summary>
	/// Removes the bundle's assets from the global index by lowercased name. Unload(true) then
	/// destroys every object loaded from the bundle; cached entries in _loadedAssets remain as keys
	/// but compare equal to null, so the GetAsset overloads treat them as not loaded.
	/// </summary>
	public bool RemoveAssetBundleInfo(string assetBundleName)
	{
		AssetBundleInfo assetBundle = GetAssetBundleInfo(assetBundleName);

		if(assetBundle == null)
		{
			return false;
		}

		foreach(var asset in assetBundle._assetLIST.Values)
		{
			RemoveAssetInfo(asset._assetName.ToLower());
		}

		assetBundle._assetLIST.Clear();

		if(assetBundle._assetBundle != null)
		{
			assetBundle._assetBundle.Unload(true);
		}
		
		_assetBundleLIST.Remove(assetBundleName);

		return true;
	}

	/// <summary>
	/// Empties both indexes without unloading any bundle.
	/// </summary>
	public void ClearAssetBundleInfo()
	{
		_assetBundleLIST.Clear();
		_assetBundleLIST = new Dictionary<string, AssetBundleInfo>();

		_assetLIST.Clear();
		_assetLIST = new Dictionary<string, AssetInfo>();
	}	

	/// <summary>
	/// Lowercases the key; the first registration of a name wins.
	/// </summary>
	public void AddAssetInfo(AssetInfo assetInfo)
	{
		string assetName = assetInfo._assetName.ToLower();

		if(!_assetLIST.ContainsKey(assetName))
		{
			_assetLIST.Add(assetName, assetInfo);
		}
	}

	/// <summary>
	/// The key must already be lowercase; returns false when it is absent.
	/// </summary>
	public bool RemoveAssetInfo(string assetName)
	{
		if(!_assetLIST.ContainsKey(assetName))
		{
			return false;
		}

		_assetLIST.Remove(assetName);

		return true;
	}

	// path는 확장자 빼고! 예) "Prefabs/house/house"
	public void ReserveLoad(string path, Static.function func)
	{
		// 로컬에서 경로를 만들면 소문자로 바뀌는데 여기서는 대문자가 돌아오니깐 문제가 생길것 같아서 수정함
		path = path.ToLower();

		// 이미 로드해놨으면
		if(GetLoadedAsset(path))
		{
			return;
		}

		// Nothing happens, and func is dropped uncalled, when the asset is cached or any request
		// for the path is pending. Otherwise both request entries are created, the callback one
		// holding null, so the other GetAsset overloads see the load as in flight and only append
		// their delegates.
		bool hasLoadReq = _reqAssetLoadLIST.ContainsKey(path);
		bool hasLoadCallBackReq = _reqAssetLoadCallBackLIST.ContainsKey(path);

		// 로딩 요청이 돼있으면 리턴
		if(hasLoadReq || hasLoadCallBackReq)
		{
			return;
		}

		if(!hasLoadReq)
		{
			_reqAssetLoadLIST.Add(path, func);
		}

		if(!hasLoadCallBackReq)
		{
			_reqAssetLoadCallBackLIST.Add(path, null);
		}

		StartCoroutineLoad(path);
	}	

	public T GetAsset<T>(string path, Static.function func) where T : UnityEngine.Object
	{
		// 로컬에서 경로를 만들면 소문자로 바뀌는데 여기서는 대문자가 돌아오니깐 문제가 생길것 같아서 수정함
		path = path.ToLower();

		UnityEngine.Object newObj = null;				

		// NetConfig's flag, not this class's IsLoadAssetBundle, chooses between asset bundles and
		// the synchronous lookup.
		if(Singleton<NetConfig>.Instance.IsLoadAssetBundle)
		{
			// 리소스 가져오기
			UnityEngine.Object obj = GetLoadedAsset(path);

			// 불러오려고 했던 리소스가 없으면 로딩
			if(obj == null)
			{
				// When the asset is not cached, null is returned, func is queued, and a load
				// coroutine starts whenever the callback-request list has no entry for the path.
				bool reqFlag = false;

				if(!_reqAssetLoadLIST.ContainsKey(path))
				{
					reqFlag = true;
					_reqAssetLoadLIST.Add(path, null);
				}

				reqFlag = !_reqAssetLoadCallBackLIST.ContainsKey(path);

				if(reqFlag)
				{
					StartCoroutineLoad(path);
				}

				if(func != null)
				{
					// Delegates combine with +=, so a null entry plus func yields func and later
					// callers stack up.
					_reqAssetLoadLIST[path] += func;
				}
			}
			else
			{
				// A cached asset returns a clone right away, and func is not called in that case.
				newObj = GameObject.Instantiate(obj);
			}
		}
		else
		{
			// Synchronous path; func is never called here.
			newObj = GetAsset<T>(path);
		}

		return (T)newObj;
	}	

	public T GetAsset<T>(string path, Static.functionParam1 func, bool showLoad = true) where T : UnityEngine.Object
	{
		// 로컬에서 경로를 만들면 소문자로 바뀌는데 여기서는 대문자가 돌아오니깐 문제가 생길것 같아서 수정함
		path = path.ToLower();

		UnityEngine.Object newObj = null;

		// Callback variant: func receives the clone at once when cached or outside bundle mode,
		// where it may receive null. Otherwise this returns null and CoroutineLoad passes a clone
		// later. showLoad toggles the progress indicator popup.
		if(Singleton<NetConfig>.Instance.IsLoadAssetBundle)
		{
			// 리소스 가져오기
			UnityEngine.Object obj = GetLoadedAsset(path);		// find

			// 불러오려고 했던 리소스가 없으면 로딩
			if(obj == null)
			{
				bool reqFlag = false;
				if(!_reqAssetLoadCallBackLIST.ContainsKey(path))
				{
					reqFlag = true;
					_reqAssetLoadCallBackLIST.Add(path, null);
				}

				reqFlag = !_reqAssetLoadLIST.ContainsKey(path);

				if(reqFlag)
				{
					// CoroutineObject 하나를 파보겠다 코루틴으로 개별로 로드
					StartCoroutineLoad(path, showLoad);
				}

				if(func != null)
				{
					_reqAssetLoadCallBackLIST[path] += func;
				}
			}
			else
			{
				newObj = GameObject.Instantiate(obj);	// Clone

				// func을 오브젝트로
				if(func != null)
				{
					func(newObj);
				}
			}
		}
		else
		{
			newObj = GetAsset<T>(path);

			if(func != null)
			{
				func(newObj);
			}
		}

		return (T)newObj;
	}

	/// <summary>
	/// A single CoroutineObject hosts every load, and each call hands it CoroutineLoad with the
	/// path and showLoad as arguments.
	/// </summary>
	protected void StartCoroutineLoad(string path, bool showLoad = true)
	{
		if(_coroutine == null)
		{
			_coroutine = new GameObject("Coroutine").AddComponent<CoroutineObject>();
		}

		_coroutine.SetCoroutine(new Static.funcCoroutineParams(CoroutineLoad), path, showLoad);
	}

	/// <summary>
	/// Loads one asset asynchronously from its bundle. For a path missing from _assetLIST it hides
	/// the indicator and drops both pending entries without calling any callback. On completion it
	/// caches the original and runs the no-argument callbacks once. It then makes one clone, so
	/// every delegate queued on the callback list receives that same object.
	/// </summary>
	private IEnumerator CoroutineLoad(params object[] objects)
	{
		string path = (string)objects[0];
		bool showLoad = (bool)objects[1];

		if(showLoad)
		{
			Popup_Process_Indicator.Instance.Show(true, path);
		}

		AssetInfo assetInfo = GetAssetInfo(path);
		if(assetInfo == null)
		{
			if(showLoad)
			{
				Popup_Process_Indicator.Instance.Show(false, path);
			}

			_reqAssetLoadLIST.Remove(path);
			_reqAssetLoadCallBackLIST.Remove(path);
			yield break;
		}
		// The bundle must already have been filled in by LoadAssetBundle, because _assetBundle is
		// dereferenced next.
		AssetBundleInfo assetBundleName = GetAssetBundleInfo(assetInfo._assetBundleName);
		AssetBundleRequest request;

		// Bundle paths include "Assets/" and the extension, e.g. "Assets/Prefabs/house.prefab".
		request = assetBundleName._assetBundle.LoadAssetAsync("Assets/" + assetInfo._localPath);

		yield return request;

		if(showLoad)
		{
			Popup_Process_Indicator.Instance.Show(false, path);
		}

		if(request.isDone)
		{
			AddLoadedAssets(path, request.asset);

			if(_reqAssetLoadLIST.ContainsKey(path))
			{
				if(_reqAssetLoadLIST[path] != null)
				{
					_reqAssetLoadLIST[path]();
				}

				_reqAssetLoadLIST.Remove(path);
			}

			if(_reqAssetLoadCallBackLIST.ContainsKey(path))
			{
				if(_reqAssetLoadCallBackLIST[path] != null)
				{
					UnityEngine.Object go = GameObject.Instantiate(GetLoadedAsset(path));

					_reqAssetLoadCallBackLIST[path](go);
				}

				_reqAssetLoadCallBackLIST.Remove(path);
			}
		}
	}

	/// <summary>
	/// Same flow as the params version, but it takes only the path and always shows the indicator.
	/// </summary>
	private IEnumerator CoroutineLoad(object o)
	{
		string path = (string)o;

		Popup_Process_Indicator.Instance.Show(true, path);


		AssetInfo assetInfo = GetAssetInfo(path);
		AssetBundleInfo assetBundle = GetAssetBundleInfo(assetInfo._assetBundleName);
		AssetBundleRequest request;

		request = assetBundle._assetBundle.LoadAssetAsync("Assets/" + assetInfo._localPath);

		yield return request;

		Popup_Process_Indicator.Instance.Show(false, path);

		if(request.isDone)
		{
			AddLoadedAssets(path, request.asset);

			if(_reqAssetLoadLIST.ContainsKey(path))
			{
				if(_reqAssetLoadLIST[path] != null)
				{
					_reqAssetLoadLIST[path]();
				}

				_reqAssetLoadLIST.Remove(path);
			}

			if(_reqAssetLoadCallBackLIST.ContainsKey(path))
			{
				if(_reqAssetLoadCallBackLIST[path] != null)
				{
					UnityEngine.Object go = GameObject.Instantiate(GetLoadedAsset(path));

					_reqAssetLoadCallBackLIST[path](go);
				}

				_reqAssetLoadCallBackLIST.Remove(path);
			}
		}
	}

	/// <summary>
	/// Dispatches on T: GameObject goes to GetPrefab, TextAsset to GetText, AudioClip to GetSound.
	/// Any other T gives null and, with showMsg, a "Not Found" popup.
	/// </summary>
	public T GetAsset<T>(string path, bool showMsg = true) where T : UnityEngine.Object
	{
		// 로컬에서 경로를 만들면 소문자로 바뀌는데 여기서는 대문자가 돌아오니깐 문제가 생길것 같아서 수정함
		string assetName = path.ToLower();

		object obj = null;

		System.Type type = typeof(T);

		if(typeof(GameObject) == type)
		{
			obj = GetPrefab(assetName);
		}
		else if(typeof(TextAsset) == type)
		{
			obj = GetText(assetName);
		}

		if(typeof(AudioClip) == type)
		{
			obj = GetSound(assetName);
		}

		if(showMsg && obj == null)
		{
			Popup_MessageBox.Create("Not Found " + path, string.Empty, string.Empty, "Alram");
		}

		return obj as T;
	}

	public GameObject GetPrefab(string path)
	{
		// 로컬에서 경로를 만들면 소문자로 바뀌는데 여기서는 대문자가 돌아오니깐 문제가 생길것 같아서 수정함
		string assetName = path.ToLower();
		return GetPrefabFromAsset(path);
	}

	protected GameObject GetPrefabFromAsset(string path)
	{
		return GetPrefabFromAsset(path, typeof(GameObject));
	}

	/// <summary>
	/// Checks the cache first; otherwise loads a listed asset synchronously from its bundle and
	/// caches it. Exceptions, such as an unloaded bundle, are only logged, and null is returned.
	/// </summary>
	protected GameObject GetPrefabFromAsset(string path, Type type)
	{
		// 로컬에서 경로를 만들면 소문자로 바뀌는데 여기서는 대문자가 돌아오니깐 문제가 생길것 같아서 수정함
		string assetName = path.ToLower();

		UnityEngine.Object go = GetLoadedAsset(assetName);

		try
		{
			if(go == null && _assetLIST.ContainsKey(assetName))
			{
				AssetInfo assetInfo = _assetLIST[assetName];
				AssetBundleInfo assetBundleInfo = GetAssetBundleInfo(assetInfo._assetBundleName);
				go = assetBundleInfo._assetBundle.LoadAsset("Assets/" + assetInfo._localPath, type);

				if(go != null)
				{
					AddLoadedAssets(assetName, go);
				}
			}
		}
		catch
		{
			Help.LogWarning("GetPrefab Fail - " + assetName);
		}

		// The `as` cast turns an object that is not a GameObject into null.
		return go != null ? GameObject.Instantiate(go) as GameObject : null;
	}

	/// <summary>
	/// Does not lowercase path, so the caller must pass the lowercased key. Returns a clone of the
	/// TextAsset.
	/// </summary>
	public UnityEngine.Object GetText(string path)
	{
		try
		{
			TextAsset asset = GetLoadedAsset(path) as TextAsset;

			// 로딩된 파일에 없으면 AssetInfo 디셔너리에서 TextAsset을 가져온다
			if(asset == null && _assetLIST.ContainsKey(path))
			{
				AssetInfo assetInfo = _assetLIST[path];
				AssetBundleInfo assetBundleInfo = GetAssetBundleInfo(assetInfo._assetBundleName);
				
				string loadPath = "Assets/" + assetInfo._localPath;
				
				if(IsLoadAssetBundle)
				{
					asset = assetBundleInfo._assetBundle.LoadAsset(loadPath, typeof(TextAsset)) as TextAsset;

					if(asset != null)
					{
						AddLoadedAssets(path, asset);
					}
				}
			}

			return asset != null ? GameObject.Instantiate(asset) : null; ;
		}
		catch
		{
			Help.LogWarning("GetText Fail - " + path);
		}
	
		return null;
	}

	/// <summary>
	/// On a miss with _showMsgBox set, the popup distinguishes a name absent from the index ("Not
	/// Found AssetList") from an indexed asset that did not load ("Not Found Asset").
	/// </summary>
	public UnityEngine.Object GetSound(string path)
	{
		string assetName = path.ToLower();

		try
		{
			AudioClip asset = GetLoadedAsset(assetName) as AudioClip;
			AssetInfo assetInfo = GetAssetInfo(assetName);

			if(asset == null && assetInfo != null)
			{
				AssetBundleInfo assetBundleInfo = GetAssetBundleInfo(assetInfo._assetBundleName);
				string loadPath = "Assets/" + assetInfo._localPath;

				if(IsLoadAssetBundle)
				{
					asset = assetBundleInfo._assetBundle.LoadAsset(loadPath, typeof(AudioClip)) as AudioClip;

					if(asset != null)
					{
						AddLoadedAssets(assetName, asset);
					}
					else if(_showMsgBox)
					{
						Popup_MessageBox.Create("LoadAsset Fail " + loadPath, string.Empty, string.Empty, "Alram");
					}
				}
			}

			if(asset == null && _showMsgBox)
			{
				if(!_assetLIST.ContainsKey(path))
				{
					Popup_MessageBox.Create("Not Found AssetList " + path, string.Empty, string.Empty, "Alram");
				}
				else
				{
					Popup_MessageBox.Create("Not Found Asset " + path, string.Empty, string.Empty, "Alram");
				}
			}

			return asset != null ? GameObject.Instantiate(asset) : null;
		}
		catch
		{
			Help.LogWarning("GetSound Fail - " + assetName);
		}

		return null;
	}

	/// <summary>
	/// Insert or overwrite, under the lowercased key.
	/// </summary>
	protected void AddLoadedAssets(string path, UnityEngine.Object asset)
	{
		// 로컬에서 경로를 만들면 소문자로 바뀌는데 여기서는 대문자가 돌아오니깐 문제가 생길것 같아서 수정함
		string assetName = path.ToLower();

		if(!_loadedAssets.ContainsKey(assetName))
		{
			_loadedAssets.Add(assetName, null);
		}

		_loadedAssets[assetName] = asset;
	}

	/// <summary>
	/// Returns null for unknown names; an entry destroyed by Unload(true) also comes back, and it
	/// compares equal to null.
	/// </summary>
	protected UnityEngine.Object GetLoadedAsset(string path)
	{
		// 로컬에서 경로를 만들면 소문자로 바뀌는데 여기서는 대문자가 돌아오니깐 문제가 생길것 같아서 수정함
		string assetName = path.ToLower();
		return _loadedAssets.ContainsKey(assetName) ? _loadedAssets[assetName] : null;
	}

	/// <summary>
	/// Searches the folder of sourcePath under the app path for a file whose name matches
	/// case-insensitively, ignoring the extension and skipping .meta files. Example:
	/// "Prefabs/House" with ".../Prefabs/house.prefab" present gives dirPath "Prefabs/", fileName
	/// "house" and the result "Prefabs/house.prefab". Returns an empty string when nothing matches.
	/// </summary>
	protected string GetSimilarFile(string sourcePath)
	{
		string dirPath = sourcePath.Remove(sourcePath.LastIndexOf("/") + 1);
		string fileName = sourcePath.Replace(dirPath, string.Empty).ToLower();
		string basePath = Singleton<NetConfig>.Instance.GetAppPath() + "/";

		foreach(string path in Directory.GetFiles(Singleton<NetConfig>.Instance.GetAppPath() + "/" + dirPath))
		{
			if(path.Contains(".meta"))
			{
				continue;
			}

			string sub = path.Remove(0, path.LastIndexOf("/") + 1).ToLower();
			sub = sub.Remove(sub.LastIndexOf("."));

			if(sub.ToLower() == fileName)
			{
				string returnPath = path.Replace(basePath, string.Empty);
				return returnPath;
			}
		}

		return string.Empty;
	}	

	/// <summary>
	/// Caches the Resources.Load original under the exact, case-sensitive path and returns a clone
	/// cast to T.
	/// </summary>
	public T LoadFromResource<T>(string path) where T : UnityEngine.Object
	{
		UnityEngine.Object go = GetResource(path);

		if(go == null)
		{
			go = UnityEngine.Resources.Load(path);
			_resourceObjects.Add(path, go);
		}

		return GameObject.Instantiate(go) as T;
	}

	protected UnityEngine.Object GetResource(string path)
	{
		return _resourceObjects.ContainsKey(path) ? _resourceObjects[path] : null;
	}
}
