/*
 * Item-drop missions reuse the block-count target picker unchanged.
 */
using UnityEngine;

public class MapTool_MS_ItemDrop : MapTool_MS_GetMaterial
{
}
