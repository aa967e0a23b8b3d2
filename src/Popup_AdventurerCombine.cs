/*
 * Lets the player pick two owned adventurers of the same grade and merge them through a server
 * request. OnWindow fills a grid with one entry per owned adventurer. SelectAdventurer and
 * DiselectAdventurer fill or empty the two slots in _combineTargetAdventurer, where an ID of 0
 * marks an empty slot, and show the combine button once both are filled. Combine checks the coin
 * cost for the slots' grade and then either opens the coin shop or sends the request.
 * RecvCombineResult loads a direction prefab, and ProcessCombineResult updates coins and the
 * adventurer list and rebuilds the grid.
 */
using UnityEngine;

public class Popup_AdventurerCombine : BasePopup
{
	/// <summary>
	/// Cached copies of the last displayed adventurer count and coin balance. Starting at -1 forces
	/// Update to write both labels on its first frame.
	/// </summary>
	protected int _myADventurerCount = -1;
	protected int _coin = -1; 
	/// <summary>
	/// Slot widgets indexed by eCombineTarget, MAIN first and SUB second. The code reads indices 0
	/// and 1, so the inspector must supply at least two entries. A slot ID of 0 means the slot is
	/// empty.
	/// </summary>
	public UIAdventurerBase[] _combineTargetAdventurer = new UIAdventurerBase[0];
	
	public UIPanel _panelMyAdventurer;
	public GameObject _goMyAdventurer;
	public UIGrid _uiGridMyAdventurer;
	
	public UILabel _uiLabelCombineCost;
	public UILabel _uiMyAdventurerCount;
	public UILabel _uiLabelCoin;
	
	public GameObject _goCombineBtn;
	
	/// <summary>
	/// MAX is the slot count used as every loop bound, so MAIN and SUB give two slots.
	/// </summary>
	public enum eCombineTarget
	{
		MAIN = 0,
		SUB,
		MAX
	}

	/// <summary>
	/// Prefix of the StringData cost key. The grade's numeric value is appended, so grade value 2
	/// looks up this prefix followed by "2".
	/// </summary>
	public string _strNeedCoinAdventurerCombineName = "NeedCoinAdventurerCombineG";
	
	public override void OnWindow()
	{
		base.OnWindow();

		ShowMyAdventurer();
        // The button stays hidden until both slots hold adventurers.
        _goCombineBtn.SetActive(false);
	}

	public override void OnClose()
	{
        // Slot IDs are zeroed here because ClearMyAdventurer only hides the slot objects, so
        // reopening starts with empty slots.
        _combineTargetAdventurer[0].ID = 0;
        _combineTargetAdventurer[1].ID = 0;

        ClearMyAdventurer();
		
		UIMgr.Instance.OnAdventurerMain();
		
		base.OnClose();
	}

	protected override void Update()
	{
		int TempMyAdventurer = AdventurerManager.Instance.AdventurerCount;
		if(_myADventurerCount != TempMyAdventurer)
		{
			_myADventurerCount = TempMyAdventurer;

			// Shows the owned count over the number of IDs in the AdventurerList table, both
			// padded to two digits; 7 owned of 40 listed renders "07 / 40".
			_uiMyAdventurerCount.text = string.Format("{0:00} / {1:00}", _myADventurerCount, Singleton<XmlManager>.Instance.GetXml("AdventurerList", string.Empty).GetIDString().Length);
		}
		
		int coin = Singleton<UserInfoManager>.Instance.Coin;
		if(_coin != coin)
		{
			_coin = coin;
			
			_uiLabelCoin.text = Help.NumLabel(_coin);
		}
	}

	#region Adventurer
	public void ShowMyAdventurer()
	{
		SetExploreAdventurer();
	}

	public void SetExploreAdventurer()
	{
		// Resets the panel and removes previous entries before building, so repeated calls do not
		// stack duplicates. This also hides both slot objects.
		Help.ResetPanel(this._panelMyAdventurer);
		
		ClearMyAdventurer();
		
		int[] adventurers = AdventurerManager.Instance.GetAdventurerIDs();
		foreach(int adventurerID in adventurers)
		{
			Adventurer adventurer = AdventurerManager.Instance.GetAdventurer(adventurerID);
			// IDs the manager cannot resolve to an adventurer get no grid entry.
			if(adventurer == null) continue;
			
			GameObject goAdventurer = Instantiate(this._goMyAdventurer) as GameObject;
			// The object name is the fixed prefix followed by the ID; ID 15 gives the prefix plus
			// "15".
			goAdventurer.name = "19740619" + adventurerID.ToString();
			Help.SetParent(goAdventurer.transform, this._uiGridMyAdventurer.transform, Help.eSetAttachType.INIT);
			
			UIAdventurerState UIMyAdventurer = goAdventurer.GetComponent<UIAdventurerState>();
			UIMyAdventurer.LoadAdventurer(adventurerID);
		}

		_uiGridMyAdventurer.Reposition();
	}

	/// <summary>
	/// Handles a click on a grid entry. Adventurers in the DO, COMPLETE or EQUIP state are refused
	/// with a message. Clicking one that already sits in a slot takes it out. Otherwise it must
	/// match the grade of any slotted adventurer and goes into the first empty slot.
	/// </summary>
	public void SelectAdventurer(GameObject go)
	{
		UIAdventurerBase UIAdventurer = go.GetComponent<UIAdventurerBase>();
		
		int adventurerID = UIAdventurer.ID;
		switch (UIAdventurer.myAdventurer.State)
		{
			case eAdventureState.DO:
			case eAdventureState.COMPLETE:
				{
					Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(11022));
				}
				return;
				
			case eAdventureState.EQUIP:
				{
					Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(11023));
				}
				return;
		}

		// A second click on an adventurer already placed empties its slot and hides the button.
		for(int i=0 ; i<(int)eCombineTarget.MAX ; ++i)
		{
			UIAdventurerBase targetAdventurer = _combineTargetAdventurer[i];
			if(targetAdventurer.ID == adventurerID)
			{
				targetAdventurer.ID = 0;
				targetAdventurer.gameObject.SetActive(false);
				_goCombineBtn.SetActive(false);
				return;
			}
		}
		
		// Reads the grade from the filled slots; if both were filled, the later slot's grade wins.
		// NONE afterwards means both slots are empty.
		eAdventureGrade grade = eAdventureGrade.NONE;
		for(int i=0 ; i<(int)eCombineTarget.MAX ; ++i)
		{
			UIAdventurerBase targetAdventurer = _combineTargetAdventurer[i];
			if(targetAdventurer.ID != 0)
			{
				Adventurer adventurer = AdventurerManager.Instance.GetAdventurer(targetAdventurer.ID);
				grade = adventurer.Grade;
			}
		}

		// A candidate whose grade differs from the slotted adventurer's is rejected with an error
		// sound.
		if(grade != eAdventureGrade.NONE)
		{
			Adventurer otherAdventurer = AdventurerManager.Instance.GetAdventurer(adventurerID);
			if(otherAdventurer.Grade != grade)
			{
				Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(11012), "UIErrorSnd");
				return;
			}
		}

		// Places the adventurer in the first empty slot. If both slots are full, nothing happens.
		for(int i=0 ; i<(int)eCombineTarget.MAX ; ++i)
		{
			UIAdventurerBase targetAdventurer = _combineTargetAdventurer[i];
			if(targetAdventurer.ID == 0)
			{
				targetAdventurer.LoadAdventurer(adventurerID);
				targetAdventurer.gameObject.SetActive(true);
				InstanceAvatar.Get<SoundManager>().PlayEffectSound("UIPopOpen");

				// grade is only set when another slot was already filled, so this branch means
				// both slots are now full. The cost label reads the grade key; grade value 3 reads
				// the prefix plus "3".
				if(grade != eAdventureGrade.NONE)
				{
					_goCombineBtn.SetActive(true);
					int needCoin = Singleton<StringData>.Instance.GetInt(_strNeedCoinAdventurerCombineName + ((int)grade).ToString());
					_uiLabelCombineCost.text = Help.NumLabel(needCoin);
				}
				return;
			}
		}
	}
	
	/// <summary>
	/// Handles a click on a slot widget itself and empties that slot. The button hides because at
	/// most one slot can still be filled.
	/// </summary>
	public void DiselectAdventurer(GameObject go)
	{
		UIAdventurerBase targetAdventurer = go.GetComponent<UIAdventurerBase>();

		if(targetAdventurer != null)
		{
			InstanceAvatar.Get<SoundManager>().PlayEffectSound("UIPopOpen");
			targetAdventurer.ID = 0;
			targetAdventurer.gameObject.SetActive(false);
			_goCombineBtn.SetActive(false);
		}
	}

    /// <summary>
    /// Recomputes the grade from the slots the same way SelectAdventurer does, then compares that
    /// grade's cost with the coin balance. If coins are short, it opens the coin shop popup with a
    /// callback that closes all windows. Otherwise it sends the MAIN and SUB IDs with the cost and
    /// registers RecvCombineResult as the reply handler.
    /// </summary>
    public void Combine()
    {
		eAdventureGrade grade = eAdventureGrade.NONE;
		for(int i=0 ; i<(int)eCombineTarget.MAX ; ++i)
		{
			UIAdventurerBase targetAdventurer = _combineTargetAdventurer[i];
			if(targetAdventurer.ID != 0)
			{
				Adventurer adventurer = AdventurerManager.Instance.GetAdventurer(targetAdventurer.ID);
				grade = adventurer.Grade;
			}
		}
		int needCoin = Singleton<StringData>.Instance.GetInt(_strNeedCoinAdventurerCombineName + ((int)grade).ToString());
		if(needCoin > Singleton<UserInfoManager>.Instance.Coin)
		{
			Popup_GoShop UIShop = UIMgr.Instance._minipop_dirt_less.GetComponent<Popup_GoShop>();		
			UIShop.SelectGoods = eShopGoods.Coin;
			UIShop.callBack = MonoSingleton<WindowManager>.Instance.AllClose;
			UIShop.OnWindow();
		}
		else
		{
			 MCSendPacket.Instance.SendAdventurerCombine(_combineTargetAdventurer[(int)eCombineTarget.MAIN].ID,
														_combineTargetAdventurer[(int)eCombineTarget.SUB].ID,
														needCoin,
														this.RecvCombineResult);
		}
    }

    /// <summary>
    /// On an error reply, only the missing-adventurer code shows a message; other codes return
    /// silently with no state change. On success it counts achievement progress and uploads when
    /// that call returns true. It then loads the direction prefab asynchronously and hands it to
    /// ProcessCombineResult.
    /// </summary>
    protected void RecvCombineResult(object o)
    {
        Recv_AdventurerCombine recv = o as Recv_AdventurerCombine;
        if(recv.error != (int)eError.NONE)
        {
            eError errorCode = (eError)recv.error;
            
            switch(errorCode)
            {
                case eError.AnymoreNoneAdventurer:
                    {
                        Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10574), "UIErrorSnd");
                    }
                    break;
                default:
                    break;
            }
            return;
        }

        // Achieve
        if (Singleton<AchievementManager>.Instance.AchievementCount(32001, 1, 0))
        {
            Singleton<AchievementManager>.Instance.AchieveUpload();
        }
		
		Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/02. Adventurer/01. Combine direction", (go) => {
			ProcessCombineResult(((GameObject)go).GetComponent<UIADventurerCombineDirection>(), recv);
		}, true);

    }
	/// <summary>
	/// Attaches the direction effect under the popup parent and gives it both consumed IDs and the
	/// new ID before opening it. Then it applies the result locally: coin deduction, swapping the
	/// two consumed adventurers for one new Adventurer carrying only the new ID, rebuilding the
	/// grid and resetting the slots.
	/// </summary>
	protected void ProcessCombineResult(UIADventurerCombineDirection combineDirection, Recv_AdventurerCombine recv)
	{
		Help.SetParent(combineDirection.transform, UIMgr.Instance._popParent.transform, Help.eSetAttachType.INIT);

        combineDirection._mainAdventurer.LoadAdventurer(recv.idMainAdventurer);
        combineDirection._subAdventurer.LoadAdventurer(recv.idSubAdventurer);
        combineDirection.NewAdventurer = recv.idNewAdventurer;
		combineDirection.OnWindow();

        // Deducts the server-reported dirtCoin, not the locally computed cost. The purchase sound
        // plays only for a nonzero charge.
        Singleton<UserInfoManager>.Instance.Coin -= recv.dirtCoin;
		if(recv.dirtCoin != 0)
		{
			InstanceAvatar.Get<SoundManager>().PlayEffectSound("UIItemBuy");
		}

		{
			AdventurerManager.Instance.RemoveAdventurer(recv.idMainAdventurer);
			AdventurerManager.Instance.RemoveAdventurer(recv.idSubAdventurer);
			
			Adventurer adventurer = new Adventurer();
			adventurer.ID = recv.idNewAdventurer;
			AdventurerManager.Instance.AddAdventurer(adventurer);
		}

        // Rebuilding after the manager update makes the grid show the removal and addition. Slot
        // IDs are cleared afterward because the rebuild only hides the slot objects.
        ShowMyAdventurer();

        _goCombineBtn.SetActive(false);
        _combineTargetAdventurer[(int)eCombineTarget.MAIN].ID = 0;
        _combineTargetAdventurer[(int)eCombineTarget.SUB].ID = 0;

        if (Singleton<GameInfo>.Instance.IsGameSave)
        {
            // My data Save
            Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();
        }

    }


	#endregion

	#region Clear
	/// <summary>
	/// Each child is detached before Destroy because Unity destroys objects at the end of the
	/// frame. Without detaching, childCount would never drop and the loop would not end. Both slots
	/// are hidden, but their IDs stay as they were.
	/// </summary>
	protected void ClearMyAdventurer()
	{
		while( 0 < _uiGridMyAdventurer.transform.childCount )
		{
			Transform gameObject = _uiGridMyAdventurer.transform.GetChild(0);
			
			gameObject.parent = null;
			gameObject.gameObject.SetActive(false);
			Destroy(gameObject.gameObject);
		}

		for(int i=0 ; i<(int)eCombineTarget.MAX ; ++i)
		{
			this._combineTargetAdventurer[i].gameObject.SetActive(false);
		}
	}
	#endregion
}
