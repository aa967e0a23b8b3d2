/*
 * Holds an icon's slot index, its item and its sprite.
 */
using UnityEngine;

public class SlotMechineIcon : MonoBehaviour {
	public int Index { get; set; }
	public int ItemIndex { get; set; }
	public UISprite _uiSpriteIcon;
}
