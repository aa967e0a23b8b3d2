/*
 * Holds inspector references to four adventurer UI components and registers itself with
 * InstanceAvatar while alive.
 */
using UnityEngine;

public class AdventurerUI : MonoBehaviour {

	public Popup_AdventurerMain _adventurerMain;
	public Popup_AdventurerCombine _adventurerCombine;
	public UIAdventurerSelect _adventurerSelect;
	public Popup_AdventurerShop _adventurerShop;

	private void Awake()
	{
		InstanceAvatar.Add(this);
	}

	private void OnDestroy()
	{
		InstanceAvatar.Remove<AdventurerUI>();
	}

}
