/// <summary>
/// Popup that, in Start, builds one item button per `_makeItemIndexes` entry. It returns the
/// clicked index to the caller's callback and then closes.
/// </summary>
public class MapTool_ObjectSelect : BasePopup
{
	public delegate void CallBack(int index);


	protected CallBack _callBack;

	public UnityEngine.GameObject _objShowItemMake;
	public UIGrid _uiGrid;
	public int[] _makeItemIndexes = new int[0];

	public CallBack callBack
	{
		set
		{
			_callBack = value;
		}
	}

	private void Start()
	{
		foreach(int itemIndex in _makeItemIndexes)
		{
			var objMake = UnityEngine.Object.Instantiate(_objShowItemMake);

			// 모양 덮어씌우기
			var uiShowItemMake = objMake.GetComponent<UIShowItemMake>();
			// Each copy is named and numbered with its item index, which is what SelectObject
			// later receives.
			uiShowItemMake._initItemIndex = itemIndex;

			Help.SetParent(objMake.transform, _uiGrid.transform, Help.eSetAttachType.RESTORE);
			objMake.name = itemIndex.ToString();

			var btn = objMake.GetComponent<UIButton>();
			btn.GetComponent<UIData>()._num_data = itemIndex;
		}
	}

	public void SelectObject(int index)
	{
		if(_callBack != null)
		{
			_callBack(index);

			// With no callback set, the popup stays open.
			OnClose();
		}
	}
}
