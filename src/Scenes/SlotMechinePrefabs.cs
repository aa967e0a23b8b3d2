using UnityEngine;

/// <summary>
/// The daily lucky slot (05. Prefabs/16. LuckySlot/DailyLuckySlot): Popup_SlotMechine over a SlotMechine of
/// three reels, the plays left and the refill time, the gem cost when no play is left, Spin and Close.
/// </summary>
public static class SlotMechinePrefabs
{
	[PrefabBuilder("05. Prefabs/16. LuckySlot/DailyLuckySlot")]
	static GameObject DailyLuckySlot()
	{
		Popup_SlotMechine pop = new GameObject("DailyLuckySlot").AddComponent<Popup_SlotMechine>();
		pop.gameObject.SetActive(false);
		Transform t = pop.transform;
		pop._uiLabelCount = SceneKit.Label(t, "Plays");
		pop._uiLabelTime = SceneKit.Label(t, "RefillTime");

		SlotMechine slot = SceneKit.Child<SlotMechine>(t, "SlotMechine");
		slot._direction = SlotMechine.eRotateDirection.VERTICAL;
		slot._slotParents = new Transform[3];
		for (int i = 0; i < slot._slotParents.Length; ++i)
			slot._slotParents[i] = SceneKit.Child(slot.transform, "Line" + (i + 1)).transform;
		SlotMechineIcon icon = SceneKit.Child<SlotMechineIcon>(AdventurerPrefabs.Templates(slot.transform), "Icon");
		icon._uiSpriteIcon = SceneKit.Sprite(icon.transform, "Sprite");
		slot._goSlotIcon = icon.gameObject;
		pop._slotMechine = slot;

		UIButton spin = SceneKit.Button(t, "Spin", pop, "StartSlot", "Spin");
		pop._uiLabelCost = SceneKit.Label(spin.transform, "GemCost");
		SceneKit.Button(t, "CloseLuckySlot", pop, "OnClose", "Close");
		return pop.gameObject;
	}
}
