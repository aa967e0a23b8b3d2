/*
 * Drives the main adventurer popup, which has two tabs: a grid of every adventurer in the
 * AdventurerList table and a collection panel. OnWindow turns on depth of field, selects the first
 * tab, loads the equipped adventurer and builds the grid; OnClose resets the tab and turns depth
 * of field off. Each frame, Update fills the explore slots from the manager's gone list by
 * matching index. It also refreshes the count label and shop timer label when their text changes.
 * Combine closes this popup before opening the combine popup.
 */
using UnityEngine;

public class Popup_AdventurerMain : BasePopup
{
	public enum eTap
	{
		NONE = 0,
		MYADVENTURER,
		COLLECTION
	}
	/// <summary>
	/// Current tab. SelectAdventurer and SelectCollection skip work when that tab is already shown.
	/// OnClose resets it to NONE so the next opening rebuilds.
	/// </summary>
	protected eTap _tap = eTap.NONE;
	
	public UIAdventurerInfo _mainEquipAdventurer;
	
	public UIPanel _panelMyAdventurer;
	public UIAdventurerCollectionPanel _adventurerCollectionPanel;
	
	public GameObject _goMyAdventurer;
	public UIGrid _uiGridMyAdventurer;
	
	public GameObject _goCollectionAdventurer;
	public UIGrid _uiGridCollectionAdventurer;

	public UILabel _uiMyAdventurerCount;
	
	public UIToggle _uiToggleFirstTab;
	
	/// <summary>
	/// Entry i shows the i-th adventurer in the manager's gone list, read directly by
	/// GetEmptyExploreAdventurer.
	/// </summary>
	public UIExploreAdventurer[] _exploreAdventurers = new UIExploreAdventurer[0];

	public UILabel _uiNewCardRefreshTime;

	protected int _myADventurerCount = -1;
	
	public override void OnWindow()
	{
		base.OnWindow();

		InstanceAvatar.Get<RenviliaDof>().OnDof();

		_uiToggleFirstTab.value = true;
		
		SetEquipAdventurer();
		
		ShowMyAdventurer();
	}

	public override void OnClose()
	{
		_tap = eTap.NONE;

		InstanceAvatar.Get<RenviliaDof>().OffDof();
		
		_adventurerCollectionPanel.OnClose();
		
		base.OnClose();
	}
	
	protected override void Update()
	{
		Adventurer adventurer = null;
		UIExploreAdventurer uiAdventurer = null;
		for(int i = 0; i < AdventurerManager.Instance.GoneAdventurers.Count; ++i)
		{
			adventurer = AdventurerManager.Instance.GoneAdventurers[i] as Adventurer;
			if(adventurer == null) continue;
			
			uiAdventurer = GetEmptyExploreAdventurer(i);
			if(uiAdventurer != null)
			{
				// Reloads only when the slot's ID differs, so the per-frame loop leaves unchanged
				// slots alone.
				if(uiAdventurer.ID != adventurer.ID)
				{
					uiAdventurer.LoadAdventurer(adventurer.ID);
				}
			}
		}

		int TempMyAdventurer = AdventurerManager.Instance.AdventurerCount;
		if(_myADventurerCount != TempMyAdventurer)
		{
			_myADventurerCount = TempMyAdventurer;

			_uiMyAdventurerCount.text = string.Format("{0:00} / {1:00}", _myADventurerCount, Singleton<XmlManager>.Instance.GetXml("AdventurerList", string.Empty).GetIDString().Length);
		}
		
        // ShopTime
        string s = AdventurerShopTimer.Instance.GetRemainTimeStringA();
        // Assigns only when the timer string changes, avoiding a label rewrite every frame.
        if (_uiNewCardRefreshTime.text != s)
        {
            _uiNewCardRefreshTime.text = s;
        }
	}
	
	protected UIExploreAdventurer GetEmptyExploreAdventurer(int pos)
	{
		return _exploreAdventurers[pos];
	}

    public void OpenAdventurerShop()
    {
        UIMgr.Instance.OnAdventurerShop();
    }

	public void SelectAdventurer()
	{
		if(_tap == eTap.MYADVENTURER) return;

		ShowMyAdventurer();
	}

	public void SelectCollection()
	{
		if(_tap == eTap.COLLECTION) return;
		
		ShowCollection();
	}
	
	public void ShowMyAdventurer()
	{
		_tap = eTap.MYADVENTURER;
		
		_panelMyAdventurer.transform.parent.gameObject.SetActive(true);
		
		_adventurerCollectionPanel.OnClose();
		
		SetExploreAdventurer();
	}

	public void ShowCollection()
	{
		_tap = eTap.COLLECTION;
		
		_panelMyAdventurer.transform.parent.gameObject.SetActive(false);
		
		_adventurerCollectionPanel.OnWindow();
	}

	/// <summary>
	/// Builds one grid entry per ID in the table, owned or not, unlike the combine popup, which
	/// lists only owned adventurers. Returns early while the template object is inactive.
	/// </summary>
	public void SetExploreAdventurer()
	{
        if (false == this._goMyAdventurer.activeSelf) return;

		Help.ResetPanel(this._panelMyAdventurer);
		
		ClearMyAdventurer();
		
		XmlBaseDoc advXml = Singleton<XmlManager>.Instance.GetXml("AdventurerList", string.Empty);
		int[] adventurers = advXml.GetIDInt();
		
		foreach(int adventurerID in adventurers)
		{
			GameObject goAdventurer = Instantiate(this._goMyAdventurer) as GameObject;
			// Name is the prefix, then 100 minus the grade, then the ID; grade 3 and ID 12 give
			// the prefix plus "97" and "12".
			goAdventurer.name = "19740619" +
				(100 - (advXml.GetInt(adventurerID, "Grade"))).ToString() + adventurerID.ToString();
			Help.SetParent(goAdventurer.transform, this._uiGridMyAdventurer.transform, Help.eSetAttachType.INIT);
			
			UIAdventurerState UIMyAdventurer = goAdventurer.GetComponent<UIAdventurerState>();
			UIMyAdventurer.LoadAdventurer(adventurerID);
		}

		_uiGridMyAdventurer.Reposition();
	}
	
	public void SetCollectionUpdate()
	{
		if (false == this._goCollectionAdventurer.activeSelf) return;

		_adventurerCollectionPanel.UpdateCollection();
	}
	
	public void SetEquipAdventurer()
	{
		AdventurerManager myAdvendturerManager = AdventurerManager.Instance;
		
		// An equipped ID of 0 means none, and the info widget is left as it was.
		if(myAdvendturerManager.EquipAdventurer != 0)
		{
			_mainEquipAdventurer.LoadAdventurer(myAdvendturerManager.EquipAdventurer);
		}
	}
	
    public void Combine()
    {
        // Closes this popup first; the combine popup's OnClose reopens this one through UIMgr.
        this.OnClose();
        UIMgr.Instance.OnAdventurerCombine();
    }

	#region Clear
	protected void ClearMyAdventurer()
	{
		while( 0 < _uiGridMyAdventurer.transform.childCount )
		{
			Transform gameObject = _uiGridMyAdventurer.transform.GetChild(0);
			
			gameObject.parent = null;
			gameObject.gameObject.SetActive(false);
			Destroy(gameObject.gameObject);
		}
		
		// Also empties and hides every explore slot; Update refills them on the next frame from
		// the gone list.
		foreach(UIExploreAdventurer adventurer in _exploreAdventurers)
		{
			adventurer.ID = 0;
			adventurer.gameObject.SetActive(false);
		}
	}
	#endregion
}
