using UnityEngine;

/// <summary>
/// The board objects the editor places that stage play had not defined (BlockInfo rows 2010, 2012, 2014, 2016,
/// marked "editor" there): the drop point (BlockHitPos), the mole generator (DefenceMonster), the slot link
/// (BlockComponent_SlotLink, its IN / OUT clips) and the random block (BlockComponent_RandomStartBlock, turned
/// into a spawn colour when play starts). Their "Ani N" is built as StagePrefabs builds the others.
/// </summary>
public static class EditorBlockPrefabs
{
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2010")] static GameObject Ani2010() { return Ani(2010); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2012")] static GameObject Ani2012() { return Ani(2012); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2014")] static GameObject Ani2014() { return Ani(2014); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2016")] static GameObject Ani2016() { return Ani(2016); }

	[PrefabBuilder("05. Prefabs/04. Component/SlotLink")]
	static GameObject SlotLink()
	{
		GameObject go = new GameObject("SlotLink");
		go.AddComponent<BlockComponent_SlotLink>()._enableBlocks.AddRange(new int[] { 1, 2, 3, 4, 5, 6, 2001, 2002, 2003, 2004, 2005, 2008 });
		return go;
	}

	[PrefabBuilder("05. Prefabs/04. Component/RandomStart")]
	static GameObject RandomStart()
	{
		GameObject go = new GameObject("RandomStart");
		go.AddComponent<BlockComponent_RandomStartBlock>();
		return go;
	}

	static GameObject Ani(int index)
	{
		GameObject go = new GameObject("Ani");
		Animation ani = go.AddComponent<Animation>();
		foreach (string clip in new string[] { "click", "match", "destroy", "damage" })
			StagePrefabs.AddClip(ani, clip, 0.2f, "EndAnimation", false);
		foreach (string clip in new string[] { "idle", "in", "out" })
			StagePrefabs.AddClip(ani, clip, 1f, null, true);
		go.AddComponent<BlockAni>()._ani = ani;
		go.AddComponent<NGUIWidgetDepth>()._widget = SceneKit.Sprite(go.transform, "Sprite", "block_" + index);
		return go;
	}
}
