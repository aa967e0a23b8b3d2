/*
 * Timer tagged with an ore type whose display string shows hours and minutes, or only seconds when
 * under a minute.
 */
using UnityEngine;

public class OreResearchTimer : SetTimer {
	protected eOreName _ore;
	public eOreName Ore{
		get{return _ore;}
		set{_ore = value;}
	}
	public override string GetRemainTimeStringA(){
		string str = "00:00:00";
		int remainTime = this.GetRemainTime();
		// For example, 3725 s gives "01:02" and 45 s gives "45s"; zero or less keeps "00:00:00".
		if( 0 < remainTime ){
			int hour = remainTime / 3600;
			int minute = (remainTime - hour*3600) / 60;
			remainTime %= 60;
			if( hour+minute == 0 ){
				str = string.Format("{0}s", remainTime);
			}else{
				str = string.Format("{0:00}:{1:00}", hour , minute);
			}
		}
		return str;
	}
}
