/*
 * Returns only the bonus, truncated: a score of 250 with ValueToPer 0.1 gives 25.
 */
using UnityEngine;

public class Buff_AddInt : BaseBuff {
	public override object Apply(params object[] objects) {
		int score = (int)objects[0];
		return (int)(score * ValueToPer);
	}
}
