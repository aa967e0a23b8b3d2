/// <summary>
/// Popup of block images. On first open it reads ID-to-prefab pairs from the BlockImageMatch XML.
/// It then attaches each prefab under the grid child whose UIData number matches. SelectImage
/// passes the chosen index to the caller's callback and closes.
/// </summary>
public class MapTool_BlockImageSelect : BasePopup
{
	public delegate void CallBack(int index);


	protected bool _isInit;
	protected CallBack _callBack;

	public UIGrid _uiGrid;

	public CallBack callBack
	{
		set
		{
			_callBack = value;
		}
	}

	public override void OnWindow()
	{
		base.OnWindow();

		// `_isInit` makes the XML load and prefab attach run once per popup instance.
		if(_isInit == false)
		{
			Init();
		}
	}

	public void SelectImage(int index)
	{
		if(_callBack != null)
		{
			_callBack(index);

			// With no callback set, the popup stays open.
			OnClose();
		}
	}

	protected void Init()
	{
		_isInit = true;

		var paths = new System.Collections.Generic.Dictionary<int, string>();
		var xmlDoc = new System.Xml.XmlDocument();

		var xml = Singleton<ResourceLoader>.Instance.GetAsset<UnityEngine.TextAsset>("06. Xml/BlockImageMatch");
		xmlDoc.LoadXml(xml.text);

		var infoNode = xmlDoc.SelectSingleNode("Info");
		var nodeList = infoNode.SelectNodes("Data");

		foreach(System.Xml.XmlNode node in nodeList)
		{
			int index = int.Parse(node.SelectSingleNode("ID").InnerText.Trim());
			string path = node.SelectSingleNode("Prefab").InnerText.Trim();

			// Dictionary.Add throws on a repeated key, so IDs in the XML must be unique.
			paths.Add(index, path);
		}

		var uiDatas = _uiGrid.GetComponentsInChildren<UIData>();

		foreach(var uiData in uiDatas)
		{
			// Entries numbered 0 get no image; any other number must appear in the XML or the
			// lookup throws.
			if(0 == uiData._num_data) { continue; }

			// 블럭 이미지 띄우기
			var pref = Singleton<ResourceLoader>.Instance.GetAsset<UnityEngine.GameObject>(paths[uiData._num_data]);
			Help.SetParent(pref.transform, uiData.transform, Help.eSetAttachType.RESTORE);
		}
	}
}
