/*
 * Builds its effect itself instead of using the base OnEnter. It loads DirectionPrefab, sets the
 * adventurer icon from the "AdventurerList" table and the label to Name, then attaches the
 * optional DirectionPrefabAdd under it. It returns null when IsEnable fails.
 */
using UnityEngine;

public class Buff_AddScore : Buff_AddInt {
	public override GameObject OnEnter() {
		GameObject dirObj = null;
		if (IsEnable()) {
			dirObj = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>(DirectionPrefab, true);
			BuffDirection item = dirObj.GetComponent<BuffDirection>();
			if (item != null)
			{
				if (item._uiSpriteAdventurer != null)
				{
					item._uiSpriteAdventurer.spriteName = Singleton<XmlManager>.Instance.GetXml("AdventurerList").GetString(AdventurerID.ToString(), "SpriteIcon");
				}

				if (item._uiLabelEffect != null)
				{
					item._uiLabelEffect.text = Name;
				}
			}

			if (!string.IsNullOrEmpty(DirectionPrefabAdd)) {
				GameObject addObj = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>(DirectionPrefabAdd, true);
				Help.SetParent(addObj.transform, dirObj.transform, Help.eSetAttachType.RESTORE);
			}
		}
		return dirObj;
	}
}
