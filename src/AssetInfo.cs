/// <summary>
/// One asset of the patch index: the bundle holding it, its path under Assets/ (_localPath), its name
/// (the path without extension), version and checksum.
/// </summary>
public class AssetInfo
{
	public string _assetBundleName;
	public string _localPath;
	public string _assetName;
	public uint _ver;
	public string _md5;
}
