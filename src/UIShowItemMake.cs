/*
 * Shows the sprites of an item being made, read from the mission item-make XML. Start applies
 * _initItemIndex, and SetItem can change it later.
 */
using UnityEngine;

public class UIShowItemMake : MonoBehaviour {

	public UISprite _uiBackItem;
	public UISprite _uiBackLine;
	public UISprite _uiFrontItem;

	public int _initItemIndex = 1000;
	
	void Start(){
		SetItem( _initItemIndex );
	}

	public void SetItem( int itemIndex ){
		_initItemIndex = itemIndex;
		// A new XmlMissionItemMake is created on each call.
		XmlMissionItemMake itemMake = new XmlMissionItemMake();
		if( _uiBackLine != null ){
			_uiBackLine.spriteName = itemMake.GetString(_initItemIndex.ToString(), "LineSprite");
		}
		if( _uiBackItem != null ){
			// The back and front item sprites use the same ItemSprite value. A sprite slot left
			// unassigned is skipped.
			_uiBackItem.spriteName = itemMake.GetString(_initItemIndex.ToString(), "ItemSprite");
		}
		if( _uiFrontItem != null ){
			_uiFrontItem.spriteName = itemMake.GetString(_initItemIndex.ToString(), "ItemSprite");
		}
	}
}
