/*
 * Popup list. Create instantiates the prefab under a parent and sets its depth two above the
 * parent's panel. SetList adds one button per string, each carrying the matching int value, and a
 * click passes that value to the callback. The popup destroys itself on any finished touch or when
 * disabled.
 */
using UnityEngine;

public class PopListUI : MonoBehaviour {
	public delegate void CallBack( int result );
	
	protected CallBack _callBack;
	public UIPanel _panel;
	public UIScrollView _scrollView;
	public UIGrid _uiGrid;
	public GameObject _prefObj;
	public Vector3 StartPosition{
		set{transform.localPosition = value;}
	}
	public int Depth{
		set{
			_panel.depth = value;
		}
	}
	public UIWidget.Pivot Pivot{
		set{
			if( _scrollView != null ){
				_scrollView.contentPivot = value;
			}
			if(_uiGrid != null ){
				_uiGrid.pivot = value;
			}
		}
	}
	public int Width{
		set{_uiGrid.cellWidth = value;}
	}
	public int Height{
		set{_uiGrid.cellHeight = value;}
	}
	public UIGrid.Sorting Sorting{
		set{_uiGrid.sorting = value;}
	}
	
	/// <summary>
	/// listValues must be at least as long as strList; each value is stored on its item's UIData.
	/// </summary>
	public void SetList( string[] strList , int[] listValues , CallBack callBack ){
		_callBack = callBack;
		for( int i=0 ; i<strList.Length ; i++ ){
			GameObject obj = Instantiate(_prefObj) as GameObject;
			// Names start at 1000 so they share a digit count, and name order follows insertion
			// order for the first 9000 items.
			obj.name = (1000+_uiGrid.transform.childCount).ToString();
			obj.GetComponentInChildren<UILabel>().text = strList[i];
			obj.AddComponent<UIData>()._num_data = listValues[i];
			
			EventDelegate del = new EventDelegate(this,"Select");
			// The click delegate receives the item itself, so Select can read its UIData.
			del.parameters[0].obj = obj;
			obj.GetComponent<UIButton>().onClick.Add(del);
			
			Help.SetParent(obj.transform,_uiGrid.transform,Help.eSetAttachType.RESTORE);
		}
	}
	
	void Update () {
		if( Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended ){
			Destroy( gameObject );
		}
	}
	
	void OnDisable()
	{
		Destroy(gameObject);
	}
	
	protected void Select(GameObject obj)
	{
		if( _callBack != null )
		{
			_callBack(obj.GetComponent<UIData>()._num_data);
		}
	}
	
	public static PopListUI Create( Transform parent , Vector3 pos , string prebPath = "05. Prefabs/11. Popup/PopList" ){
		GameObject obj = Singleton<ResourceLoader>.Instance.GetPrefab( prebPath );
		Help.SetParent( obj.transform , parent , Help.eSetAttachType.INIT );
		PopListUI popListUI = obj.GetComponent<PopListUI>();
		popListUI.Depth = parent.GetComponentInParent<UIPanel>().depth + 2;
		popListUI.StartPosition = pos;
		return popListUI;
	}
}
