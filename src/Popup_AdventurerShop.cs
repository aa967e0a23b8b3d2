/*
 * Shows the adventurer shop: purchasable cards, the coin and dia balances, and a refresh countdown
 * from AdventurerShopTimer. On opening it draws a fresh set when the timer has flagged an update
 * or the manager holds no shop list. Otherwise it rebuilds cards from the stored list if the grid
 * is empty. NewCardRefresh shuffles every table entry whose BuyShop value is nonzero, takes the
 * first _maxShowAdventurer, stores them in AdventurerManager, saves locally and clears the timer
 * flag. Update polls the timer each frame and refreshes when it is flagged.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_AdventurerShop : BasePopup
{
	public UILabel _uiLabelDirtCoin;
	public UILabel _uiLabelDiaCoin;

    public UILabel _uiNewCardRefreshTime;

	public GameObject _goBuyAdventurer;
	public UIGrid _uiGridBuyAdventurer;
	
	/// <summary>
	/// -1 forces Update to fill both balance labels on the first frame.
	/// </summary>
	protected int _dirtCoin = -1;
	protected int _diaCoin = -1;
	
	/// <summary>
	/// Number of cards drawn per refresh.
	/// </summary>
	protected int _maxShowAdventurer = 3;
	
	public override void OnWindow()
	{
		base.OnWindow();

        if (AdventurerShopTimer.Instance.IsUpdated)
        {
            NewCardRefresh();
        }
        else if (0 == AdventurerManager.Instance.CurrShopAdventurers.Count)
		{	// Create
			NewCardRefresh();
		}
		else
		{
            // Only rebuilds when the grid is empty, so reopening with cards already present keeps
            // them.
            if (0 == this._uiGridBuyAdventurer.transform.childCount)
            {
                List<int> showAdventurerIDs = AdventurerManager.Instance.CurrShopAdventurers;
                for (int shoppos = 0; shoppos < showAdventurerIDs.Count; ++shoppos)
                {
                    GameObject buyAdventurer = CardFresh(showAdventurerIDs[shoppos]);
                    buyAdventurer.name = shoppos.ToString();
                }
            }
		}
	}

	protected override void Update()
	{
		if (Singleton<UserInfoManager>.Instance.Coin != _dirtCoin)
		{
			_dirtCoin = Singleton<UserInfoManager>.Instance.Coin;
			_uiLabelDirtCoin.text = Help.NumLabel(_dirtCoin);
		}

		if (Singleton<UserInfoManager>.Instance.Cash != _diaCoin)
		{
			_diaCoin = Singleton<UserInfoManager>.Instance.Cash;
			_uiLabelDiaCoin.text = Help.NumLabel(_diaCoin);
		}
		

		// ShopTime
		string s = AdventurerShopTimer.Instance.GetRemainTimeStringA();
		if (_uiNewCardRefreshTime.text != s)
		{
			_uiNewCardRefreshTime.text = s;
		}

		if( AdventurerShopTimer.Instance.IsUpdated )
		{
			NewCardRefresh();
		}
	}

	// btn_events
	public void BuyDirtCoin()
	{
        // Both buy buttons store the shop tab and an OpenShop scene message on GameInfo before
        // closing every window, leaving the shop opening to whatever reads that message.
        Singleton<GameInfo>.Instance.ReserveOpenShopTabIndex = eShopGoods.Coin;
        Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.OpenShop;

        MonoSingleton<WindowManager>.Instance.AllClose();

        this.OnClose();
	}

	public void BuyDiaCoin()
	{
        Singleton<GameInfo>.Instance.ReserveOpenShopTabIndex = eShopGoods.Dia;
        Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.OpenShop;

        MonoSingleton<WindowManager>.Instance.AllClose();

        this.OnClose();
	}

    public void BuyNewCardRefresh()
    {
        NewCardRefresh();
    }

    // Logic
	protected void NewCardRefresh()
	{
		if( false == ClearBuyAdventurer() )
		{
			return;
		}
		
		XmlBaseDoc xmlAdv = Singleton<XmlManager>.Instance.GetXml("AdventurerList", string.Empty);
		int[] advList = xmlAdv.GetIDInt();

		List<int> buyAdventurer = new List<int>();
		string strKey = "BuyShop";
		foreach(int id in advList)
		{
			int isBy = xmlAdv.GetInt(id, strKey);
			if(isBy != 0)
			{
				// Inserting each id at a random index from 0 to Count shuffles the list as it
				// grows. With two ids already placed, Random.Range(0, 3) picks 0, 1 or 2, because
				// the int overload excludes the upper bound.
				buyAdventurer.Insert(UnityEngine.Random.Range(0, buyAdventurer.Count + 1), id);
			}
		}

		List<int> clearBuyAdventurers = new List<int>();
		// Takes the front of the shuffled list three times, removing each id after use, and names
		// each card by its position.
		for(int i=0 ; i<this._maxShowAdventurer ; ++i)
		{
			int adventurerID = buyAdventurer[0];
			clearBuyAdventurers.Add(adventurerID);
			
			GameObject buyAdv = CardFresh(adventurerID);
			buyAdv.name = i.ToString();
			buyAdventurer.RemoveAt(0);
		}
		
		// Persists the drawn ids so reopening rebuilds the same cards until the timer flags the
		// next refresh.
		AdventurerManager.Instance.SetShopAdventurers(clearBuyAdventurers);
		Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();

		_uiGridBuyAdventurer.Reposition();

        // Clearing the flag stops Update from drawing again on the next frame.
        AdventurerShopTimer.Instance.IsUpdated = false;
	}
	
	
	protected GameObject CardFresh(int idAdventurer)
	{
		GameObject buytAdventurer = Instantiate(this._goBuyAdventurer) as GameObject;
		Help.SetParent(buytAdventurer.transform, this._uiGridBuyAdventurer.transform, Help.eSetAttachType.INIT);
		
		UIBuyAdventurer buytAdventurerBase = buytAdventurer.GetComponent<UIBuyAdventurer>();
		
		buytAdventurerBase.LoadAdventurer(idAdventurer);

		return buytAdventurer;
	}

	protected bool ClearBuyAdventurer()
	{
		if(_uiGridBuyAdventurer != null)
		{
			// Each child is detached before Destroy, because destruction is deferred to the end of
			// the frame and childCount would otherwise never drop.
			while( 0 < _uiGridBuyAdventurer.transform.childCount )
			{
				Transform gameObject = _uiGridBuyAdventurer.transform.GetChild(0);
				
				gameObject.parent = null;
				gameObject.gameObject.SetActive(false);
				Destroy(gameObject.gameObject);
			}
		}

		return true; 
	}
}
