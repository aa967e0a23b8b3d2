/*
 * Sets _widget.depth to Layer*20 + _depth + depth from the parent Block, so layer 2, _depth 3 and
 * depth 1 give 44.
 */
using UnityEngine;

public class NGUIWidgetDepth : MonoBehaviour {
	public int _depth;
	public UIWidget _widget;
	
	public void Set( int depth )
	{
		Block parentBlock = this.GetComponentInParent<Block>();
		try
		{
			_widget.depth = (parentBlock.Layer*20) + _depth + depth;
		}
		catch
		{
		}
	}
}
