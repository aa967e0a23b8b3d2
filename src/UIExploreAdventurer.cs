/*
 * Shows an adventurer in an exploration slot and polls its state every frame. State NONE clears
 * the ID and hides the slot, COMPLETE shows the complete sprite, and any other state shows the
 * remaining-time text. LoadAdventurer activates the slot and runs one Update at once.
 */
using UnityEngine;

public class UIExploreAdventurer : UIAdventurerBase
{
    public int _pos;                         //슬롯 위치
    public UILabel _uiLabelRemainTime;       //남은 시간
    public UISprite _uiSpriteExploreComplete;//탐험 완료

    protected override void Update()	//tick 마다 호출
	{
		Adventurer advent = AdventurerManager.Instance.GetAdventurer(_id);
		if(advent.State == eAdventureState.NONE)
		{
			// Clears the slot's ID before hiding, so the slot no longer refers to this adventurer.
			ID = 0;
            _uiLabelRemainTime.enabled = false;
            _uiSpriteExploreComplete.gameObject.SetActive(false);
            gameObject.SetActive(false);
		}
		else
		{
			switch(advent.State)
			{
			case eAdventureState.COMPLETE:
				// The check keeps the switch to the complete sprite to a single time instead of
				// repeating it every frame.
				if(!_uiSpriteExploreComplete.gameObject.activeSelf)
				{
                    _uiSpriteExploreComplete.gameObject.SetActive(true);
					_uiLabelRemainTime.enabled = false;
				}
				break;
			default:
				if(!_uiLabelRemainTime.enabled)
				{
					_uiLabelRemainTime.enabled = true;
				}

				_uiLabelRemainTime.text = advent.GetRemainTimeStringA;
				break;
			}
		}
	}

    //모험가 정보를 로드합니다.
	public override void LoadAdventurer (int index)
	{
        //모험가 캐릭터 이미지 로드
        base.LoadAdventurer(index);
        gameObject.SetActive(true);
		_uiSpriteExploreComplete.gameObject.SetActive(false);
		// The direct call sets the correct sprite and label before the first frame is drawn.
		Update();
	}

    //한번 클릭시 모험가 정보를 표시합니다.
    public void ShowAdventurerInfo()
    {
        UIAdventurerSelect ui = UIMgr.Instance.OnShowSelectAdventurer(ShowAdventurerInfo);
		if(ui != null)
		{
	        ui.LoadAdventurer(_id);
		}
    }
}
