/*
 * Holds process-wide session state as a singleton: pending main-scene messages, the stage being
 * played, per-stage retry counts, a return-scene stack, queued starting power-ups and various
 * flags. The message list is kept unique and sorted by ascending underlying value, so the getter
 * yields the lowest pending message and assigning None removes it. ReturnScene behaves as a stack
 * where a non-empty assignment pushes and an empty one pops. Starting power-ups are queued with
 * AddUsePowerUp and consumed one at a time by UsePowerUp, which BaseItem.Use calls for starting
 * items.
 */
using System.Collections.Generic;

public class GameInfo : Singleton<GameInfo>
{
	protected List<eMainSceneMsg> _mainSceneMsgLIST = new List<eMainSceneMsg> ();

	public eMainSceneMsg MainSceneMsg
	{
		set
		{
			// Assigning None consumes the front (lowest) message; on an empty list it does
			// nothing.
			if (eMainSceneMsg.None == value)
			{
				if (0 < _mainSceneMsgLIST.Count)
				{
					_mainSceneMsgLIST.RemoveAt (0);
				}
				return;
			}

			if (false == _mainSceneMsgLIST.Contains (value))
			{
				int i;
				// Finds the first entry with a larger value and inserts before it; e.g. with
				// values 2 and 5 queued, assigning 3 stops at index 1, giving 2, 3, 5. Values
				// already present are ignored.
				for (i=0 ; i<_mainSceneMsgLIST.Count ; ++i)
				{
					if ((int)_mainSceneMsgLIST[i] > (int)value)
					{
						break;
					}
				}
				_mainSceneMsgLIST.Insert (i, value);
			}
		}
		get
		{
			return _mainSceneMsgLIST.Count > 0 ? _mainSceneMsgLIST[0] : eMainSceneMsg.None;
		}
	}
	public string userId
	{
	    get { return Singleton<UserInfoManager>.Instance.MyUser.UserID; }
	    set { Singleton<UserInfoManager>.Instance.MyUser.UserID = value; }
	}
	
    public GameInfo()
	{
		MapWork = eMapWork.None;
		PlayWork = ePlayWork.Tool;
		this.loginPlatform = eStore.Google;
		this.PlayStageID = 0;
		this.NextStageID = 0;
		this.PlayStagePath = string.Empty;
		this.EditUserStageID = 0;
		this.EditUserStageSlotID = 0;
		this.PlayUserStageID = 0;
        ReserveOpenShopTabIndex = eShopGoods.Pickaxe;
	    IsGameSave = false;
	}
	public bool hasMsg (eMainSceneMsg msg)
	{
		return _mainSceneMsgLIST.Contains (msg);
	}
	/// <summary>
	/// Write-only setter that removes one specific message wherever it sits, leaving the rest in
	/// order.
	/// </summary>
	public eMainSceneMsg removeMsg
	{
		set
		{
			if (_mainSceneMsgLIST.Contains (value))
			{
				_mainSceneMsgLIST.Remove (value);
			}
		}
	}
    public eShopGoods ReserveOpenShopTabIndex { get; set; }

	public eMapWork MapWork { get; set; }			// 맵에들어갔을때 무슨일을 할것인가
	public ePlayWork PlayWork { get; set; }			// 스테이지에 들어갔을때 무슨일을 할것인가
	public eStore loginPlatform { get; set; }			// facebook로그인 상태인지.. 게스트 로그인 상태인지
	public string NoticeName { get; set; }			// 인게임 상점 라벨 이름.. 캐쉬가 모자를때 튀어나오는 공지에 붙는 네임
	public bool InitedAds { get; set; }				// 애드 초기화를 한번 시켜줌.
	
	// Stage Section --------------------------------------------------------------------------------------
	public eStageType StageType { get; set; }		// MY, INSTANCE
	public long PlayStageID { get; set; }			// 입장할 Stage ID
	public int PlayStageScore { get; set; }			// 입장할 Stage의 최고 기록
	public long NextStageID { get; set; }			// 스테이지 입장전 다음 입장해야하는 StageID
	public int ClearEpisode { get; set; }			// 깬 스테이지 정보.. 레벨 정보를 로컬로 남겨놔야햄..

	public int StagePlayCount { get; set; }			// 로비에서 몇번 플레이 되었는지..(광고 처리용)
	public StageXmlData SD { get; set;}
	public string PlayStagePath { get; set; }		// PlayerStageID 를 가지고 Stage_map.xml 에서 잡아낸 STG파일 경로
	public void InitPlayStage ()
	{
		this.PlayStageID = 0;
		this.PlayStageScore = 0;
		this.PlayStagePath = string.Empty;
	}

	protected Dictionary<long, int> _stageRetryCount = new Dictionary<long, int> ();
	public void AddStageRetry (long stageID)
	{
		// The first retry of a stage creates the entry at 0, so the increment yields 1.
		if(!_stageRetryCount.ContainsKey(stageID))
		{
			_stageRetryCount.Add(stageID, 0);
		}
		++_stageRetryCount[stageID];
	}
	public int GetStageTry (long stageID)
	{
		return _stageRetryCount.ContainsKey(stageID) ? _stageRetryCount[stageID] : 0;
	}
	public bool IsGameSave { get; set; }

	#region StageEdit ------------------------------------------------------------------------------------------
	public long EditUserStageID { get; set; }		// 에디팅하는 UserStage ID
	public int EditUserStageSlotID { get; set; }	// 에디터가 돌아가기 위하여 UserStage를 어느슬롯에서 로드했는지..
	public long PlayUserStageID { get; set; }		// 인게임 에디터에서 플레이하는 UserStage ID
	#endregion

	#region Navigation ------------------------------------------------------------------------------------------
	protected List<string> _returnScene = new List<string> ();
	public string ReturnScene
	{
		set
		{
			if (string.IsNullOrEmpty (value))
			{
				if (0 < _returnScene.Count)
				{
					_returnScene.RemoveAt (0);
				}
			}
			else
			{
				// Pushes to the front; the getter returns the latest pushed scene, or an empty
				// string when the stack is empty.
				_returnScene.Insert (0, value);
			}
		}
		
		get
		{
			return 0 < _returnScene.Count ? _returnScene[0] : string.Empty;
		}
	}
	public bool IsJustStageScene { get; set; }		// 스테이지씬으로 바로 돌아가는가
	#endregion

	#region DailyCheck ...............................................................................................
	public string CurrConnectDay { get; set; }		// 최근에 접속한 날짜
	#endregion

	#region StartItem ---------------------------------------------------------------------------------------
	protected List<int> _usePowerUpLIST = new List<int>();
	public void AddUsePowerUp (int index)
	{
		// Duplicates are skipped, so each index is queued at most once.
		if (false == _usePowerUpLIST .Contains(index))
		{
			_usePowerUpLIST.Add (index);
		}
	}
	public bool HasPowerUp (int useIndex)
	{
		return _usePowerUpLIST.Contains (useIndex);
	}
	public int UsePowerUp (int useIndex)
	{
		// Returns the index removed, or 0 when nothing matched; useIndex 0 means take whichever
		// power-up was queued first.
		int index = 0;
		if (0 == useIndex)
		{
			if (0 < _usePowerUpLIST.Count)
			{
				index = _usePowerUpLIST[0];
				_usePowerUpLIST.RemoveAt (0);
			}
		}
		else
		{
			if (_usePowerUpLIST.Contains (useIndex))
			{
				index = useIndex;
				_usePowerUpLIST.Remove (useIndex);
			}
		}
		return index;
	}
	#endregion

	#region 버전 체크 ...............................................................................................
	public int bundleVersionCode { get; set; }	// 번들에 적혀진 버전 코드
	#endregion
	public bool IsUpdatedMail { get; set; }			// 메일을 한번 갱신 했는가
}
