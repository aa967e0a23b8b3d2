using UnityEngine;

/// <summary>
/// Base of the start power-up items (used once before play, reserved through GameInfo.UsePowerUp):
/// using one plays its production prefab, if set, and ends when the prefab's TimeDelay finishes.
/// </summary>
public class StageItem_StartPowerUp : BaseItem
{
	public string _productionPrefabPath = string.Empty;

	public override void OnEnter()
	{
		base.OnEnter();

		if (string.IsNullOrEmpty(_productionPrefabPath) || null == StartObjectProduction(_productionPrefabPath))
		{
			ProductionEnd();
		}
	}

	public override void Production(GameObject obj)
	{
		if (null != obj)
			Destroy(obj);
		ProductionEnd();
	}
}
