/*
 * Updates a slot view every frame: it turns on the state marker matching eAdventureState, touching
 * the markers only when the state changes. In DO it also shows the remaining time and switches the
 * adventurer to COMPLETE when that reaches zero. ShowAdventurerInfo opens the select popup for
 * this adventurer, with an equip callback that refreshes the main adventurer UI.
 */
using UnityEngine;

public class UIAdventurerState : UIAdventurerBase {
	
	public GameObject[] _goStates = new GameObject[0];
	public UILabel _uiExploreTime;
	/// <summary>
	/// MAX acts as a starting value that differs from any real state, so the first call always
	/// refreshes the markers.
	/// </summary>
	protected eAdventureState _state = eAdventureState.MAX;

	protected override void Update()
	{
		SetAdventurerState();
	}

	public override void LoadAdventurer(int index)
	{
		base.LoadAdventurer(index);
		SetAdventurerState();
	}

	// 모험 정보 셋팅
	public void SetAdventurerState()
	{
		Adventurer adventurer = AdventurerManager.Instance.GetAdventurer(_id);

		if(adventurer != null)
		{
			if( _state != adventurer.State)
			{
				_state = adventurer.State;
				
				// _goStates needs at least four entries; null entries are skipped, and the marker
				// at index (int)_state is shown.
				for(int i = 0 ; i < 4 ; ++i )
				{
					if(_goStates[i] != null )
					{
						_goStates[i].SetActive(i == (int)_state);
					}
				}
			}
			
			switch(adventurer.State)
			{
			case eAdventureState.IDLE:		
				break;
			case eAdventureState.DO:	
				
				_uiExploreTime.text = adventurer.GetRemainTimeStringA;

				if(0 == adventurer.GetRemainTime())
				{
					// The switch to COMPLETE is local only; no packet is sent here.
					adventurer.State = eAdventureState.COMPLETE;
				}
				break;
			}
		}
		else
		{
			for(int i = 0 ; i < 4 ; ++i )
			{
				if(_goStates[i] != null )
				{
					_goStates[i].SetActive(false);
				}
			}
		}
	}


	public void ShowAdventurerInfo()
	{
		UIAdventurerSelect a = UIMgr.Instance.OnShowSelectAdventurer( ShowAdventurerInfo );
		if(a != null)
		{
			a.LoadAdventurer(ID);
			// The callback is set after LoadAdventurer, so it survives the popup's reload.
			a.callBackEquip = ChangeEquipAdventurer;
		}
	}

	public void ChangeEquipAdventurer()
	{
		AdventurerUI a = UIMgr.Instance.GetAdventurerUI( ChangeEquipAdventurer );
		if(a != null)
		{
			a._adventurerMain.SetEquipAdventurer();
		}
	}
}
