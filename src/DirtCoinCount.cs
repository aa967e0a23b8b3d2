using UnityEngine;

public class DirtCoinCount : MonoBehaviour 
{
	public UILabel _uiLabel;

	/// <summary>
	/// Starts at -1 so the first frame always writes the label.
	/// </summary>
	protected int _count = -1;
	
	// Update is called once per frame
	void Update () 
	{
		if(Singleton<UserInfoManager>.Instance.Coin != _count)
		{
			_count = Singleton<UserInfoManager>.Instance.Coin;
			
			_uiLabel.text = Help.NumLabel(_count);
		}

		
		// Shift+U adds 1000 coins and U alone removes 1000, in debug builds only.
		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.U))
		{
			if(Input.GetKey(KeyCode.LeftShift))
				Singleton<UserInfoManager>.Instance.Coin += 1000;
			else
				Singleton<UserInfoManager>.Instance.Coin -= 1000;
		}
	}

	public void OnShop()
	{
		// Reserves the Coin shop tab before the shop opens.
		Singleton<GameInfo>.Instance.ReserveOpenShopTabIndex = eShopGoods.Coin;
		MonoSingleton<WindowManager>.Instance.AllClose();
		UIMgr.Instance.OnShop();
	}
}
