/// <summary>
/// Builds one clickable button per grid cell under `_blockParent` and turns presses into (x, y)
/// callbacks. Each button stores its cell as "x;y" in a UIData component. ClickBlock parses that
/// text back and calls the delegate set through onClick.
/// </summary>
public class MapTool_BlockClicks : UnityEngine.MonoBehaviour
{
	public delegate void CallBack(int x, int y);


	protected CallBack _onClick;

	public UnityEngine.Transform _blockParent;
	public UnityEngine.GameObject _prefClick;

	public CallBack onClick
	{
		set
		{
			if(value != null)
			{
				_onClick = value;
			}
			else
			{
				// Assigning null installs a no-op, so later clicks do nothing instead of reaching
				// the previous handler.
				_onClick = new CallBack(Empty);
			}
		}
	}

	void Start()
	{
		CreateClicks();
	}

	public void CreateClicks()
	{
		Clear();

		for(int i = 0; i < InstanceAvatar.Get<BlockManager>()._heightCount; ++i)
		{
			for(int j = 0; j < InstanceAvatar.Get<BlockManager>()._widthCount; ++j)
			{
				CreateClick(j, i);
			}
		}
	}

	protected void Empty(int x, int y)
	{
	}

	protected void Clear()
	{
		while(0 < _blockParent.childCount)
		{
			UnityEngine.Transform tr = _blockParent.GetChild(0);
			// Detaching first lowers childCount at once, because Destroy only takes effect at the
			// end of the frame; without it this loop would not end.
			tr.parent = null;
			Destroy(tr.gameObject);
		}
	}

	protected void CreateClick(int x, int y)
	{
		var cps = Instantiate(_prefClick);
		cps.transform.localPosition = BlockManager.GetLocalPosition(x, y);
		// Example: cell (3, 5) stores "3;5", which ClickBlock splits back into x 3 and y 5.
		cps.AddComponent<UIData>()._str_data = x + ";" + y;

		var btn = cps.GetComponent<UIButton>();
		var eventDelegate = new EventDelegate(this, "ClickBlock");
		// 인자값
		eventDelegate.parameters[0].obj = cps;
		btn.onClick.Add(eventDelegate);

		Help.SetParent(cps.transform, _blockParent, Help.eSetAttachType.RESTORE);
	}

	protected void ClickBlock(UnityEngine.GameObject obj)
	{
		var data = obj.GetComponent<UIData>();
		var posX = data._str_data.Split(';');

		int x = int.Parse(posX[0]);
		int y = int.Parse(posX[1]);

		if(_onClick != null)
		{
			_onClick(x, y);
		}
	}
}
