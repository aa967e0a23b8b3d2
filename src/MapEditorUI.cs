/*
 * Holds inspector references to the map editor, friend map, stage purchase, shovel and
 * friend-stage popups.
 */
using UnityEngine;

public class MapEditorUI : MonoBehaviour {

	public Popup_MyMapEditor _popupMyMapEditor;
	public Popup_FriendMapList _popupFriendMapList;
	public Popup_BuyStage _popupBuyStage;
	public Popup_NotEnoughFriendShovel _popupNotEnoughFriendShovel;
	public Popup_FriendStageStartPop _popupFriendStageStartPop;
}
