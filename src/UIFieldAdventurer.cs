using UnityEngine;

/// <summary>
/// Field version of the explore slot: also shows random voiced lines, and destroys itself rather
/// than hiding when the adventurer returns to NONE.
/// </summary>
public class UIFieldAdventurer : UIExploreAdventurer
{
	protected float _elapsedShowMentTime = 0.0f; //멘트 표시 시간
	protected float _nextShowTime = 0.0f; //다음 표시 시간
	public GameObject _goMent; //멘트 창

	public string[] _mentSoundNames = new string[]{"EventADVoice01", "EventADVoice02", "EventADVoice03"}; //멘트 호출 사운드 파일 명 (여러개를 저장가능)
    
    //모험가 정보를 로드합니다.
	public override void LoadAdventurer (int index)
	{
		base.LoadAdventurer(index);
		ShowMent();
	}

	protected override void Update()								//tick 마다 호출
	{
		ShowMent();
		Adventurer advent = AdventurerManager.Instance.GetAdventurer(_id);
		if(advent.State == eAdventureState.NONE)
		{
			ID = 0;
			_uiLabelRemainTime.enabled = false;
			_uiSpriteExploreComplete.gameObject.SetActive(true);
			
			// The object is destroyed, not pooled, so a new slot must be instantiated for the next
			// expedition.
			Destroy(gameObject);
		}
		else
		{
			switch(advent.State)
			{
			case eAdventureState.COMPLETE:
				if(!_uiSpriteExploreComplete.gameObject.activeSelf)
				{
					_uiSpriteExploreComplete.gameObject.SetActive(true);
					_uiLabelRemainTime.enabled = false;
				}
				break;
			case eAdventureState.DO:
				_uiLabelRemainTime.text = advent.GetRemainTimeStringA;
				// Client-side completion: once remaining time reaches 0 the state is set to
				// COMPLETE locally, and the next frame shows the complete icon.
				if(advent.GetRemainTime() == 0)
				{
					advent.State = eAdventureState.COMPLETE;
				}
				break;
			default:
				_uiLabelRemainTime.text = advent.GetRemainTimeStringA;
				break;
			}
		}
	}

    //멘트를 출력합니다.
    protected void ShowMent()
    {
		// Both timers start at 0, so the first call after load shows a line immediately.
		_elapsedShowMentTime -= Time.deltaTime; //멘트 표시 시간 : 시간에 따라 감소
		_nextShowTime -= Time.deltaTime; //다음 표시 시간 : 시간에 따라 감소

		if(_goMent.activeSelf && _elapsedShowMentTime <= 0) //멘트가 활성화 되어 있고, 표시 시간이 지났을 경우
			_goMent.SetActive(false); //멘트창 비활성화
		// While waiting for the next line, the current line stays up until its own ShowTime runs
		// out.
		if(_nextShowTime > 0) //다음 표시 시간에 도달하지 못한 경우
			return;
		
		_goMent.SetActive(true);
		XmlBaseDoc xml = Singleton<XmlManager>.Instance.GetXml("FieldAdventurerMent", "");

		_elapsedShowMentTime = xml.GetFloat("MentTime", "ShowTime");
		UILabel label = _goMent.GetComponentInChildren<UILabel>();

		int startIndex = xml.GetInt("MentMsgIndex", "Start");
		// Plus 1 because the int Random.Range excludes its max; Start 100 and End 104 pick from
		// 100 to 104.
		int endIndex = xml.GetInt("MentMsgIndex", "End") + 1;
		label.text = SlXmlMgr.Instance.GetUIText(Random.Range(startIndex, endIndex));

		float min = xml.GetFloat("MentTime", "NextMinTime");
		float max = xml.GetFloat("MentTime", "NextMaxTime");
		// The float Random.Range includes both ends, so the next line comes between NextMinTime
		// and NextMaxTime seconds later.
		_nextShowTime = Random.Range(min, max);

		//사운드 매니저에 사운드 호출
		InstanceAvatar.Get<SoundManager>().PlayEffectSound(_mentSoundNames[Random.Range(0, _mentSoundNames.Length)], 1.0f);
    }
}
