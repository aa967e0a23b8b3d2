using UnityEngine;

/// <summary>
/// The patch step's work, started when IntroPatch enables it: reads the bundle index
/// (ResourceLoader.LoadAssetBundleInfo) and loads every bundle (ResourceLoader.LoadAssetBundle,
/// which reports back through ProgressInfo / EndProgress / EndLoadAssetBundleInfo), showing the
/// progress on MainIntroScene. IsPatchComplete is set when all are loaded. Starts disabled.
/// </summary>
public class PatchLoadScene : MonoBehaviour
{
	protected int _loadedCount = 0;

	public bool IsPatchComplete { get; protected set; }

	void Awake()
	{
		InstanceAvatar.Add(this);
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<PatchLoadScene>();
	}

	// Start runs once, on the first frame the component is enabled.
	void Start()
	{
		ResourceLoader loader = Singleton<ResourceLoader>.Instance;
		if (!loader.IsLoadAssetBundle)
		{
			IsPatchComplete = true;
			return;
		}

		loader.LoadAssetBundleInfo();
		StartCoroutine(loader.LoadAssetBundle(this, string.Empty));
	}

	protected float Progress
	{
		get
		{
			int total = Singleton<ResourceLoader>.Instance.AssetBundleLIST.Count;
			return 0 < total ? (float)_loadedCount / total : 1.0f;
		}
	}

	// ResourceLoader: a bundle starts loading (text = its text id, or a count of preloaded assets).
	public void ProgressInfo(string text, WWW www)
	{
		MainIntroScene scene = InstanceAvatar.Get<MainIntroScene>();
		if (scene != null)
		{
			int textID;
			scene.SetProgress(int.TryParse(text, out textID) && textID != 0 ? SlXmlMgr.Instance.GetUIText(textID) : text, Progress);
		}
	}

	// ResourceLoader: a bundle is done.
	public void EndProgress()
	{
		++_loadedCount;
		MainIntroScene scene = InstanceAvatar.Get<MainIntroScene>();
		if (scene != null)
		{
			scene.SetProgress(string.Empty, Progress);
		}
	}

	// ResourceLoader: every bundle is done.
	public void EndLoadAssetBundleInfo()
	{
		IsPatchComplete = true;
	}
}
