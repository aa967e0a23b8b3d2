using UnityEngine;

public class Buff_MonsterOneKill : BaseBuff {
	// 랜덤이 걸려 있기 때문에.. 실행될 때 체크 하기 위해 override
	public override object Apply(params object[] objects) 
	{
		int iDamage = (int)objects[0];

		// 설정된 데미지가 있다면
		bool bResult = IsEnable () && iDamage == ValueToInt;
		
		return bResult;
	}

}
