/*
 * Adds a fraction of an int score, with the fractional part truncated: a score of 100 with
 * ValueToFloat 0.2 gives 120.
 */
using UnityEngine;

public class Buff_AddFloat : BaseBuff {
	public override object Apply(params object[] objects) {
		int score = (int)objects[0];
		return score + (int)(score * ValueToFloat);
	}
}
