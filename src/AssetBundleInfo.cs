using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One asset bundle of the patch index (AssetBundleInfo.xml, read by ResourceLoader): its name, path,
/// version, build type and progress text id, the assets it holds (by asset name) and, once loaded, the
/// bundle itself.
/// </summary>
public class AssetBundleInfo
{
	public string _assetBundleName;
	public string _assetBundlePath;
	public uint _ver;
	public eBuildType _buildType;
	public int _textID;
	public AssetBundle _assetBundle;
	public Dictionary<string, AssetInfo> _assetLIST = new Dictionary<string, AssetInfo>();
}
