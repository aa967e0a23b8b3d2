using UnityEngine;

/// <summary>
/// "05. Prefabs/01. Map/MapEditor" (UIMgr.GetMapEditorUI): MapEditorUI holding the map editor's popups.
/// Each area adds its popups here in one line: the friends' stages, their start popup and the shovel
/// popup (FriendPrefabs.AddToMapEditor); the player's own stage slots and the slot purchase
/// (EditorPrefabs.AddToMapEditor).
/// </summary>
public static class MapEditorPrefab
{
	[PrefabBuilder("05. Prefabs/01. Map/MapEditor")]
	static GameObject Build()
	{
		GameObject go = new GameObject("MapEditor");
		MapEditorUI ui = go.AddComponent<MapEditorUI>();
		FriendPrefabs.AddToMapEditor(ui);
		EditorPrefabs.AddToMapEditor(ui);
		return go;
	}
}
