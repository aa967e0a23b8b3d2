/*
 * Popup shown before a story stage starts. SelectStage stores the stage ID and opens it; OnWindow
 * reads the stage XML for the number, mission text, time limit, best-star sprite, power-up
 * purchase and top mission. Once EndPopupAni marks the opening animation done, Update switches
 * between the friend ranking and the Facebook connect button, depending on the friend-list request
 * and login. StageStart checks pickaxes, asks the server to start, and on success saves, stores
 * the stage in GameInfo and loads the play scene.
 */
using UnityEngine;

public class Popup_StageStart : BasePopup
{
	protected long	_stageID;
	/// <summary>
	/// Update does nothing until EndPopupAni sets this.
	/// </summary>
	protected bool	_isEndAni;

	protected eStageType _stageType;

	protected string	_playStageName = string.Empty;

	public int _noneStageMsgID;
	public int _needPickaxeMsgID = 10520;

	//기타정보
	public UILabel 		_uiLevel;
	public UILabel 		_uiStageNumber;
	public UILabel 		_uiMissionDesc;
	public UIShowGameTime _showGameTime;

	public UISprite[]	_uiScoreSprites;

	public GameObject _goInvite;

	public GameObject[]	_goRanks = new GameObject[0];

	public GameObject _myRank;

	public UIGrid		_uiGridFriendRank;
	public GameObject	_goFriendGrade;
	public GameObject	_goFacebookConnect;

	public override void SelectStage(long stageID)
	{
		_stageID		= stageID;
		OnWindow();
	}

	public override void OnWindow()
	{
		_isEndAni		= false;
		base.OnWindow();
		_goFriendGrade.SetActive(false);
		_goFacebookConnect.SetActive(true);

		// No path for the stage means an early return, after the Facebook objects are reset but
		// before any label is set.
		_playStageName	= Singleton<XmlManager>.Instance.GetXml("StageMapInfo").GetString(_stageID,"Path");
		if(string.IsNullOrEmpty(_playStageName))
		{
			return;
		}

		TextAsset asset		    = Singleton<ResourceLoader>.Instance.GetAsset<TextAsset>(_playStageName);
		StageXmlData stageData	= new StageXmlData( asset.text );
		
		// Digit grouping, for example 1234 gives "STAGE 1,234".
		_uiStageNumber.text		= string.Format("STAGE {0:###,###}", _stageID);
		// Text ID is 100000 plus the first mission's type; type 3 gives 100003.
		_uiMissionDesc.text		= SlXmlMgr.Instance.GetUIText( 100000 + (int)( stageData.StageMissions[0].MissionType ) );
		_showGameTime.TimeType	= stageData.GameTimeType;
		_showGameTime.Time		= stageData.GameTimeValue;

		_stageType = eStageType.STORY;
		Singleton<GameInfo>.Instance.StageType = eStageType.STORY;

		InstanceAvatar.Get<RenviliaDof>().OnDof();

		//최고점수 정보 획득
		StageClearInfo stageClearInfo = Singleton<UserInfoManager>.Instance.GetStageClearInfo( _stageID );
		foreach(UISprite s in _uiScoreSprites) s.gameObject.SetActive(false);
		if(null != stageClearInfo)
		{
			// Star counts from 1; 3 stars activates sprite index 2. Only one sprite is shown.
			_uiScoreSprites[stageClearInfo.Star-1].gameObject.SetActive(true);
		}

		Update();

		// Powerup buy settingison
		var powerUpItemBuy = GetComponentInChildren<UIPowerUpItemBuy>();
		powerUpItemBuy.Init(_stageID, stageData);

		var topMission = GetComponentInChildren<MissionTopUI>();
		topMission.UpdateMission(stageData.StageMissions[0]);

	}

	/// <summary>
	/// Enables Update's ranking logic and refreshes the mission layout after the animation.
	/// </summary>
	public override void EndPopupAni()
	{
		_isEndAni = true;

		var topMission = GetComponentInChildren<MissionTopUI>();
		topMission.UpdateRect();
	}

	protected override void Update()
	{
		if(false == _isEndAni)
		{
			return;
		}

		if(MonoSingleton<MCFacebook>.Instance.IsReqFriendList)
		{
			// After the friend list is requested, the choice is made while the ranking is hidden.
			// When not authenticated it stays hidden, so this check repeats every frame.
			if(false == _goFriendGrade.activeSelf)
			{
				_goFriendGrade.SetActive(MonoSingleton<MCFacebook>.Instance.IsAuthentication);
				_goFacebookConnect.SetActive(!MonoSingleton<MCFacebook>.Instance.IsAuthentication);

				if(MonoSingleton<MCFacebook>.Instance.IsAuthentication)
				{
					SetRank();
				}
			}
		}
		else if(false == MonoSingleton<MCFacebook>.Instance.IsReqFriendList && !_goFacebookConnect.activeSelf)
		{
			_goFacebookConnect.SetActive(true);
		}

	}

	public override void OnClose()
	{
		_goFriendGrade.SetActive(false);
		_goFacebookConnect.SetActive(true);

		_playStageName = string.Empty;

		InstanceAvatar.Get<RenviliaDof>().OffDof();
		base.OnClose ();
	}

	public void Invite()
	{
	}

	protected void SetInvite()
	{
		var uiData = _goInvite.GetComponent<UIData>();
		if(null == uiData)
		{
			uiData = _goInvite.AddComponent<UIData>();
		}

	}
		
	/// <summary>
	/// 게임 시작 서버 요청
	/// </summary>
	public virtual void StageStart()
	{
		// 프리 픽 사용 여부
		int needPickaxe = (0 < FreePickaxeTimer.Instance.GetRemainTime()) ? 0 : 1;
		if(1 == needPickaxe && 0 >= Singleton<UserInfoManager>.Instance.PickAxe)
		{
			((Popup_NotEnoughPickAxe)UIMgr.Instance._main_pickaxe_need_pop).callBack = SetReserveOpenStartStage;
			UIMgr.Instance.OnPickAxeNeed();
			return;
		}

		MCSendPacket.Instance.SendStageStart( _stageID, eStageType.STORY, needPickaxe, RecvStageStart );
	}

	protected virtual void SetRank()
	{
		if(false == MonoSingleton<MCFacebook>.Instance.IsAuthentication)
		{
			return;
		}

		StageClearInfo[] rankStages = Singleton<UserInfoManager>.Instance.GetStageRanker(_stageID);

		// Shows min(rankers, slots): 5 rankers and 3 slots show 3; 2 rankers and 3 slots hide slot
		// index 2.
		int setRank = (rankStages.Length > _goRanks.Length) ? _goRanks.Length : rankStages.Length;
		for(int i = setRank; i < _goRanks.Length; i++)
		{
			_goRanks[i].SetActive(false);
		}

		for(int i = 0; i < setRank; i++)
		{
			_goRanks[i].SetActive(true);
			var friend = _goRanks[i].GetComponentInChildren<FriendInfoSlot>();
			if(null != friend && false == string.IsNullOrEmpty(rankStages[i].userId))
			{
				friend.SetFriend(rankStages[i].userId);
				friend.SetScore(rankStages[i].BestScore);
			}
		}

		StageClearInfo myClear = Singleton<UserInfoManager>.Instance.GetStageClearInfo(_stageID);
		if(null != myClear)
		{
			_myRank.SetActive(true);
			var rankMe = _myRank.GetComponentInChildren<StageMyRank>();
			if(null != rankMe)
			{
				rankMe.SetFriend(myClear.userId);
				rankMe.SetScore(myClear.BestScore);

				// The player's rank is the 1-based position of their own userId; if they are
				// absent, no rank is set.
				for(int i = 0; i < rankStages.Length; i++)
				{
					if(myClear.userId == rankStages[i].userId)
					{
						rankMe.SetRank(i + 1);
					}
				}
			}
		}
		else
		{
			_myRank.SetActive(false);
		}
	}

	protected virtual void ClearRank()
	{
		foreach(var rank in _goRanks)
		{
			rank.SetActive(false);
		}
	}

	protected virtual void SetReserveOpenStartStage()
	{
		// Stores the stage and a main-scene message so the main scene can reopen this popup later,
		// then closes.
		Singleton<GameInfo>.Instance.NextStageID = _stageID;
		Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.OpenStageStart;
		OnClose();
	}

	protected virtual void RecvStageStart(object o)
	{
		Recv_StageStart recvData = o as Recv_StageStart;
		if(null == recvData)
		{
			return;
		}

		if(0 != recvData.error)
		{
			switch((eError)recvData.error)
			{
				case eError.NeedMorePickaxe:
					// Falls back to a built-in string when no message ID is set; every other error
					// returns without a message.
					var popup = Popup_MessageBox.Create( 	(0 < _needPickaxeMsgID)
						? SlXmlMgr.Instance.GetUIText(_needPickaxeMsgID)
						: "보유 곡괭이의 수가 부족합니다?",
						"UIErrorSnd");
					return;
			}
			return;
		}

		// Pickaxes, play stage and scene change are applied only after the game data save
		// completes.
		MCSendPacket.Instance.OnSaveGameData(delegate(object save)
		{
			Singleton<UserInfoManager>.Instance.PickAxe = recvData.remainPick;

			Singleton<GameInfo>.Instance.PlayStageID = recvData.stageID;
			Singleton<GameInfo>.Instance.PlayStagePath = _playStageName;
			SceneChanger.Scene("StageTest",true);
			BGMMain.Instance.Volume(0.0f,1.0f);

		});
	}
}
