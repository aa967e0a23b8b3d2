using UnityEngine;

public class DiaCoinCount : MonoBehaviour
{
	public UILabel _uiLabel;
	
	/// <summary>
	/// Starts at -1 so the first frame always writes the label.
	/// </summary>
	protected int _count = -1;
	
	// Update is called once per frame
	void Update ()
	{
		if(Singleton<UserInfoManager>.Instance.Cash != _count)
		{
			_count = Singleton<UserInfoManager>.Instance.Cash;
			
			_uiLabel.text = Help.NumLabel(_count);
		}

		// Shift+D adds 100 gems and D alone removes 100, in debug builds only.
		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.D))
		{
			if(Input.GetKey(KeyCode.LeftShift))
				Singleton<UserInfoManager>.Instance.Cash += 100;
			else
				Singleton<UserInfoManager>.Instance.Cash -= 100;
		}
	}

	public void OnShop()
	{
		// Reserves the Dia shop tab before closing all windows and opening the shop.
		Singleton<GameInfo>.Instance.ReserveOpenShopTabIndex = eShopGoods.Dia;
		MonoSingleton<WindowManager>.Instance.AllClose();
		UIMgr.Instance.OnShop();
	}
}
