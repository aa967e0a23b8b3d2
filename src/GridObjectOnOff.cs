/*
 * Shows only the children of an NGUI grid that fall in a window around the parent panel's scroll
 * position. Reposition collects the grid's children, calls OffShow on each, sizes the window from
 * view and cell size, then calls ExecuteShow. Update re-runs ExecuteShow whenever the panel's clip
 * offset differs from the one last used. Every grid child needs a ScrollShowObject component.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridObjectOnOff : MonoBehaviour
{

	protected UIPanel			_panel;
	protected UIGrid			_uiGrid;
	protected int				_maxShowCount		= 1;
	protected int				_currStartIndex;
	protected int				_currEndIndex		= 1;
	protected Vector2			_offSet				= Vector2.zero;
	
	protected List<Transform>	childLIST;

	// Use this for initialization
	void Awake()
	{
		_panel		= GetComponentInParent<UIPanel>();
		_uiGrid		= GetComponent<UIGrid>();
	}

	// Use this for initialization
	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if( _panel.clipOffset != _offSet )
		{
			ExecuteShow();
		}
	}

	[ContextMenu("Execute")]
	public void Reposition()
	{

		if( _panel == null )
		{
			_panel = GetComponentInParent<UIPanel>();
		}

		if( _uiGrid == null )
		{
			_uiGrid = GetComponent<UIGrid>();
		}

		childLIST = _uiGrid.GetChildList();
		for( int i = 0; i < childLIST.Count; ++i )
		{
			childLIST[i].gameObject.GetComponent<ScrollShowObject>().OffShow(null);
		}

		switch( _uiGrid.arrangement )
		{
			case UIGrid.Arrangement.Horizontal:
				_maxShowCount = (int)(_panel.GetViewSize().x / _uiGrid.cellWidth) + 2;  
				break;
			case UIGrid.Arrangement.Vertical:
				// Example: a 500-unit tall view with 100-unit cells gives 5 + 2 = 7 cells. Other
				// arrangements keep the previous value.
				_maxShowCount = (int)(_panel.GetViewSize().y / _uiGrid.cellHeight) + 2;  
				break;
		}

		ExecuteShow();
	}

	protected void ExecuteShow()
	{
		_offSet = _panel.clipOffset;

		switch( _uiGrid.arrangement )
		{
		case UIGrid.Arrangement.Horizontal:
			float posx = _offSet.x;
			if( 0.0f < posx )
			{
				posx = 0.0f;
			}
			_currStartIndex = Mathf.Abs ((int)(posx / _uiGrid.cellWidth)) - 2;
			break;
		case UIGrid.Arrangement.Vertical:
			float posy = _offSet.y;
			if( 0.0f < posy )
			{
				posy = 0.0f;
			}
			// Positive offsets count as zero. Example: offset -350 with 100-unit cells truncates
			// to -3, so the window starts at 3 - 2 = 1.
			_currStartIndex = Mathf.Abs ((int)(posy / _uiGrid.cellHeight)) - 2;
			break;
		}
		
		
		if( _currStartIndex >= childLIST.Count - _maxShowCount)
		{
			_currStartIndex = childLIST.Count - _maxShowCount;
		}
		
		// This is checked after the upper clamp, so a list shorter than the window still starts at
		// 0.
		if( 0 > _currStartIndex )
		{
			_currStartIndex = 0;
		}
		
		_currEndIndex = _currStartIndex + _maxShowCount + 2;
		if( _currEndIndex > childLIST.Count )
		{
			_currEndIndex = childLIST.Count - 1;
		}
		
		for( int i = _currStartIndex; i <= _currEndIndex; ++i )
		{
			if( childLIST.Count > i )
			{
				Transform child = childLIST[i];
				
				if( child != null )
				{
					child.gameObject.GetComponent<ScrollShowObject>().Show();
				}
			}
		}
	}
}
