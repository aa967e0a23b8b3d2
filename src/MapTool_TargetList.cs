/*
 * Builds a horizontal, scrollable pick list of blocks and reports which one the user clicks.
 * LoadTargetLIST empties the grid, puts back block objects cached in _createdObjects by earlier
 * loads, loads only the missing ones through _blockLoader, and gives each new one a click handler
 * that calls OnClickTarget. OnClickTarget and SelectItem both move the shared selection frame, and
 * SelectItem also scrolls to the block's grid position. Clear empties _dicItemPos and
 * _createdObjectsIndex, which describe only the current list, while _createdObjects keeps every
 * object loaded so far.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapTool_TargetList : MonoBehaviour
{
	public delegate void CallBack( Block block );
	protected CallBack _selectBlock;
	public CallBack SelectBlock { get{ return _selectBlock; } set{ _selectBlock = value; } }

	public UIPanel _panel;
	public UIScrollView _scrollView;
	public	UIGrid		_uiTargetGrid;
	public	UISprite	_uiSelectFrame;
	public MapTool_BlockLoader _blockLoader;

	/// <summary>
	/// Maps a block key to its grid position in the current list; SelectItem uses it to decide
	/// whether to scroll and how far.
	/// </summary>
	protected Dictionary<string, int> _dicItemPos = new Dictionary<string, int>();
	protected Dictionary< string, GameObject > _createdObjectsIndex = new Dictionary<string, GameObject>();
	/// <summary>
	/// Cache of every object loaded so far. Clear keeps it, so later loads reuse these objects
	/// instead of calling the loader again.
	/// </summary>
	protected Dictionary< string, GameObject > _createdObjects = new Dictionary<string, GameObject>();
	public string _blockClickPath = string.Empty;

	public void LoadTargetLIST( string[] loadBlocks )
	{
		Clear();
		
		List< string > loadList = new List<string>();
		// cnt is each block's position in the grid, reattached blocks first and then the newly
		// loaded ones; SelectItem multiplies it by the cell width to scroll.
		int cnt = 0;
		foreach(string str in loadBlocks)
		{
			// A key may appear only once per call, because the Add calls below throw on a repeated
			// key.
			if( _createdObjects.ContainsKey(str) == false )
			{
				loadList.Add(str);
			}
			else
			{
				Help.SetParent( _createdObjects[str].transform, _uiTargetGrid.transform, Help.eSetAttachType.RESTORE );
				_createdObjects[str].SetActive(true);
				_dicItemPos.Add(str, cnt);
				_createdObjectsIndex.Add( str, _createdObjects[str] );
				UIData oldData = _createdObjects[str].GetComponent<UIData>();
				if( oldData != null )
				{
					oldData._num_data = cnt;
				}
				++cnt;
			}
		}

		if( 0 < loadList.Count )
		{
			Block[] blocks = _blockLoader.LoadBlock(loadList.ToArray());

			foreach(Block block in blocks)
			{
				_dicItemPos.Add(block.StrBlock, cnt);
				_createdObjectsIndex.Add( block.StrBlock, block.gameObject );
				_createdObjects[block.StrBlock] = block.gameObject;

				UIData uiData = block.gameObject.AddComponent<UIData>();
				uiData._num_data = cnt;
				++cnt;

				BlockClick clickItem = block.GetComponentInChildren<BlockClick>();
				if( clickItem == null )
				{
					// 클릭컴포넌트 추가
					GameObject goItem = Singleton<ResourceLoader>.Instance.GetPrefab(_blockClickPath);
					Help.SetParent( goItem.transform, block.transform, Help.eSetAttachType.INIT );
					clickItem = goItem.GetComponent<BlockClick>();
				}

				// A drag that starts on the item scrolls the list. Press and hover go to Empty, so
				// only a click selects.
				UIDragScrollView uiDrag = clickItem.gameObject.AddComponent<UIDragScrollView>();
				uiDrag.scrollView = _scrollView;
				clickItem.onClick		= OnClickTarget;
				clickItem.onPress		= clickItem.Empty;
				clickItem.onMouseOver	= clickItem.Empty;

				Help.SetParent( block.transform, _uiTargetGrid.transform, Help.eSetAttachType.RESTORE );
			}
		}

		_uiTargetGrid.Reposition();
	}

	

	public void Clear()
	{
		// Moving a child under the panel takes it out of the grid, so taking child 0 on each pass
		// ends once the grid is empty.
		while( 0 < _uiTargetGrid.transform.childCount )
		{
			Transform clearTransform = _uiTargetGrid.transform.GetChild(0);
			clearTransform.parent = _panel.transform;

			clearTransform.gameObject.SetActive(false);
		}

		_dicItemPos.Clear();

		_createdObjectsIndex.Clear();

		SetSelectItemFrame(null);
		Help.ResetPanel( _panel, _scrollView );
	}

	public void Show( bool show )
	{
		_panel.gameObject.SetActive(show);
		if(show)
		{
			Help.ResetPanel( _panel, null);
		}
	}
	
	// 프래임 적용타겟 리스트>>
	public void OnClickTarget( GameObject obj )
	{
		SetSelectItemFrame( obj );

		Block block = obj.GetComponentInParent<Block>();
		if( SelectBlock != null )
		{
			SelectBlock(block);
		}
	}

	public void SelectItem( string key )
	{
		if( !_dicItemPos.ContainsKey(key) )
		{
			SetSelectItemFrame( null );
			return;
		}

		float pos = _dicItemPos[key];

		SetSelectItemFrame( _createdObjectsIndex[key] );

		Help.ResetPanel(_panel, null);

		float wPos = _uiTargetGrid.cellWidth;
		UIScrollView scrollView = _panel.GetComponent<UIScrollView>();
		if( scrollView != null )
		{
			// Example: a key at position 3 with a cell width of 100 moves the view by -300 on x.
			float xMove = ((float)pos)*wPos;
			scrollView.MoveRelative( new Vector3( -xMove, _panel.clipOffset.y, 0.0f ) );
		}
	}

	protected void SetSelectItemFrame( GameObject obj )
	{
		if( obj != null )
		{
			Help.SetParent( _uiSelectFrame.transform, obj.transform, Help.eSetAttachType.INIT );
			// Turning the frame off and on again reruns its disable and enable callbacks each time
			// it moves to another item.
			_uiSelectFrame.gameObject.SetActive(false);
			_uiSelectFrame.gameObject.SetActive(true);
		}
		else
		{
			_uiSelectFrame.gameObject.SetActive(false);
		}
	}

}
