/*
 * Runs the detail popup for one adventurer, whose commands match its explore state: equip, send
 * exploring, finish at once for diamonds, and collect the reward. Update recomputes the
 * instant-finish cost every frame and refreshes the buttons. Each command changes the local
 * Adventurer first and then sends a packet; some packets have reply handlers that deduct diamonds
 * or show the reward popup. LoadAdventurer also opens the window, and callBackEquip fires at most
 * once per assignment.
 */
using UnityEngine;

public class UIAdventurerSelect : UIAdventurerInfo {

	/// <summary>
	/// This is a one-shot callback, cleared when it is used and when the popup closes.
	/// </summary>
	Static.function _callbackEquip = null;

	public GameObject _goEquiped;

	public UIGrid _uiGridButton;
	public UILabel _uiLabelGoExploreCost;
	public GameObject[] _goButtonCommands = new GameObject[0];
	public UILabel _uiLabelInstanceCost;
	
	/// <summary>
	/// Holds the last shown instant-finish cost in diamonds and is -1 until first computed;
	/// SetExploreComplete checks the user's diamonds against this value.
	/// </summary>
	protected int _instanceExploerQuitDia = -1;

	public Static.function callBackEquip{ get { return _callbackEquip;} set { _callbackEquip = value;} }

	public override void OnWindow ()
	{
		base.OnWindow();

		if(_uiLabelGoExploreCost != null)
		{
			_uiLabelGoExploreCost.text = Help.NumLabel(Singleton<StringData>.Instance.GetInt("SendCostExplore"));
		}

	}

	public override void OnClose()
	{
		_callbackEquip = null;

		base.OnClose();
		Destroy(gameObject);
	}

	protected override void Update ()
	{
		Adventurer adventurer = AdventurerManager.Instance.GetAdventurer(_id);

		if(adventurer != null)
		{
			
			int remainTime = adventurer.GetRemainTime();
			// Counts whole 10-minute blocks: 1250 s gives 1250/60 = 20, then 20/10 = 2.
			int min = remainTime / 60 / 10;
			
			// Example: at 1250 s the cost is 2 times ExploreInstanceMinuteCost; below 600 s the
			// flat ExploreInstanceMinCost applies instead.
			int cost = 600 <= remainTime ? Singleton<StringData>.Instance.GetInt("ExploreInstanceMinuteCost") * min : Singleton<StringData>.Instance.GetInt("ExploreInstanceMinCost");
			// The label is rewritten only when the cost changes.
			if( cost != _instanceExploerQuitDia)
			{
				_instanceExploerQuitDia = cost;
				_uiLabelInstanceCost.text = cost.ToString();
			}
		}

		SetButtonState();
	}

	public override void LoadAdventurer(int index)
	{
		base.LoadAdventurer(index);
		SetButtonState();
		// Every load reopens the popup, which also refreshes the explore cost label.
		OnWindow();
	}


	// 모험 상태에 맞게, 버튼을 셋팅.
	public void SetButtonState()
	{
		Adventurer adventurer = AdventurerManager.Instance.GetAdventurer(_id);

		if(adventurer != null)
		{
			// The fourth command is clickable only while the adventurer is IDLE.
			_goButtonCommands[3].GetComponent<UIButton>().isEnabled = adventurer.State == eAdventureState.IDLE;

			if(AdventurerManager.Instance.EquipAdventurer != _id)
			{
				for(int i = 0; i < 3; ++i )
				{
					// Shows only the one of the first three commands whose index equals the
					// state's integer value; _goButtonCommands needs at least four entries.
					_goButtonCommands[i].SetActive( i == (int)adventurer.State);
				}
				_goButtonCommands[3].SetActive(true);
				
				_goEquiped.SetActive(false);

				_uiGridButton.Reposition();
			}
			else
			{
				// For the equipped adventurer all four commands hide and only the equipped marker
				// shows.
				for(int i = 0; i < 4; ++i )
				{
					_goButtonCommands[i].SetActive(false);
				}
				_goEquiped.SetActive(true);
			}
		}
		else
		{
			foreach(GameObject go in _goButtonCommands)
			{
				go.SetActive(false);
			}
			
			_goEquiped.SetActive(false);
		}
	}

	public void Equip()
	{
		AdventurerManager.Instance.EquipAdventurer = _id;
		
		SetButtonState();

		if(_callbackEquip != null)
		{
			// The callback is cleared before it runs, so a callback that assigns a new one keeps
			// it instead of losing it.
			Static.function cb = _callbackEquip;
			_callbackEquip = null;
			cb.Invoke();
		}
	}

	public void GoExplore()
	{
		Adventurer adventurer = AdventurerManager.Instance.GetAdventurer(_id);

		// A negative result means the adventurer cannot go; otherwise the value is used below as
		// its position and field slot.
		int ret = AdventurerManager.Instance.IsGoAdventure(adventurer);
		if(0 > ret)
		{
			int err_string_index = (int)eTextUI.Msg_Explore_Err;
			int max_goExploreCount = Singleton<StringData>.Instance.GetInt("MaxGoExploreCount");
			// Switches to the explore-limit message once the gone count reaches MaxGoExploreCount.
			if(max_goExploreCount <= AdventurerManager.Instance.GoneAdventureCount())
			{
				err_string_index = (int)eTextUI.Msg_Explore_Max;
			}

			Popup_MessageBox messagebox =Popup_MessageBox.Create( SlXmlMgr.Instance.GetUIText(err_string_index),"UIErrorSnd", string.Empty, "Alram" );
			return;
		}

		int cost = Singleton<StringData>.Instance.GetInt("SendCostExplore");
		// Without enough coins it opens the coin shop and returns before any state changes.
		if(cost > Singleton<UserInfoManager>.Instance.Coin)
		{
			Popup_GoShop popUp_goShop = UIMgr.Instance._minipop_dirt_less.GetComponent<Popup_GoShop>();
			popUp_goShop.SelectGoods = eShopGoods.Coin;
			popUp_goShop.callBack = MonoSingleton<WindowManager>.Instance.AllClose;
			popUp_goShop.OnWindow();
			return;
		}
		
		// State and deadline are set locally before the packet is sent; the deadline is now plus
		// the grade's AdventurerExploreTimeG value in seconds, stored as ticks.
		adventurer.State = eAdventureState.DO;
		int exploreTime = Singleton<StringData>.Instance.GetInt("AdventurerExploreTimeG" + ((int)adventurer.Grade).ToString() );
		adventurer._adventureTime = System.DateTime.UtcNow.AddSeconds(exploreTime).Ticks;

		MCSendPacket.Instance.SendAdventurerSendExplore(_id, adventurer._adventureTime, string.Empty, null);

		// 시작했다, 업적인가?
		if(Singleton<AchievementManager>.Instance.AchievementCount(eAchievementType.ADVENTURE_COMBINATION_PROCESS, 1) )
		{
			Singleton<AchievementManager>.Instance.AchieveUpload();
		}

		SetButtonState();
		
		adventurer.Pos = ret;
		AdventurerManager.Instance.SetGoAdventurer(adventurer, ret);
		InstanceAvatar.Get<MapSectorManager>().SetFieldAdventurer(ret, _id);

		if(Singleton<GameInfo>.Instance.IsGameSave == true)
		{
			Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();
		}
	}

	public void SetExploreComplete()
	{
		// The check uses the cost from the last Update; the actual deduction happens in
		// RecvExploreComplete using the server's diaCost.
		if( _instanceExploerQuitDia > Singleton<UserInfoManager>.Instance.Cash)
		{
			Popup_GoShop popUp_goShop = UIMgr.Instance._minipop_diamond_less.GetComponent<Popup_GoShop>();
			popUp_goShop.SelectGoods = eShopGoods.Dia;
			popUp_goShop.callBack = MonoSingleton<WindowManager>.Instance.AllClose;
			popUp_goShop.OnWindow();
			return;
		}
		
		Adventurer adventurer = AdventurerManager.Instance.GetAdventurer(_id);

		// Setting the deadline to now and the state to COMPLETE finishes the explore locally
		// before the server replies.
		adventurer._adventureTime = System.DateTime.UtcNow.Ticks;
		adventurer.State = eAdventureState.COMPLETE;

		GameObject timeWarpGO = ResourceLoader.Instance.GetAsset<GameObject>("05. Prefabs/02. Adventurer/04. Time Warp direction", true);
		Help.SetParent(timeWarpGO.transform, transform, Help.eSetAttachType.INIT);
		UITimeWarp timeWarp = timeWarpGO.GetComponent<UITimeWarp>();
		timeWarp.OnWindow();

		MCSendPacket.Instance.SendAdventurerQuickQuitExplore(_id, _instanceExploerQuitDia, RecvExploreComplete);

		SetButtonState();
	}

	protected void RecvExploreComplete(object o)
	{
		Recv_AdventurerQuickQuitExplore packet = o as Recv_AdventurerQuickQuitExplore;
		
		
		// Deducts the cost the server reports, not the locally shown value.
		Singleton<UserInfoManager>.Instance.Cash = Singleton<UserInfoManager>.Instance.Cash - packet.diaCost;
		if(Singleton<GameInfo>.Instance.IsGameSave == true)
		{
			Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();
		}
	}

	public void SetReward()
	{
		
		Adventurer adventurer = AdventurerManager.Instance.GetAdventurer(_id);

		// The adventurer goes back to IDLE and leaves the field before the reward reply arrives.
		adventurer.State = eAdventureState.IDLE;
		AdventurerManager.Instance.EndAdventure(adventurer);
		
		MCSendPacket.Instance.SendAdventurerReceiveReword(_id, RecvReward);

		SetButtonState();
	}

	protected void RecvReward(object o)
	{
		Recv_AdventurerReceiveReward packet = o as Recv_AdventurerReceiveReward;
		
		GameObject receiveRewardGO = ResourceLoader.Instance.GetAsset<GameObject>("05. Prefabs/02. Adventurer/03. Get Collection Item direction", true);
		// The reward prefab is created at once, but its popup opens only after the item update
		// reply.
		Help.SetParent(receiveRewardGO.transform, transform, Help.eSetAttachType.INIT);
		
		MCSendPacket.Instance.SendItemUpdate(packet.itemIndexes, packet.itemCounts,
		                                     (recvData) => { 
			UIAdventurerExploreReward receiveReward = receiveRewardGO.GetComponent<UIAdventurerExploreReward>();
			receiveReward.Reward( eLog.Item_AdventurerReward, packet.itemIndexes, packet.itemCounts );
			
			receiveReward.OnWindow();
		} );
	}
}
