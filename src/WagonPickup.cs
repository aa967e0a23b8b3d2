/*
 * Serializable holder of two protected ints, where _x is readable from outside as X and _y has no
 * accessor.
 */
using UnityEngine;

[System.Serializable]
public class WagonPickup {

	[HideInInspector]
	protected int _x =0;
	public int X { get { return _x; } }

	[HideInInspector]
	protected int _y =0;
}
