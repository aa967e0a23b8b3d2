using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs one stage: builds the board from StageXmlData (in play it loads the stage itself at Start,
/// from GameInfo.PlayStagePath, the user stage GameInfo.PlayUserStageID or the editor's unsaved stage; the editor calls
/// CreateStageFromData), counts turns, time, score and coins, and opens the clear, bonus and fail
/// popups. Steps change through NextStepName, which the StepManager carries out.
/// </summary>
public class StageManager : MonoBehaviour
{
	public StepManager _stepManager;
	public StageSlotManager _padManager;
	public MissionTopUI _missionTopUI;
	public StageTimeUI _timeUI;
	public EarthQuake _earthQuake;
	public GameScoreUI _gameScoreUI;
	public ContinueMatch _continueMatch;
	public Transform _backgroundParent;

	public Popup_IngameMissionClearWait _popupMissionClearWait;
	public Popup_IngameMissionClear _popupMissionClear;
	public Popup_IngameMissionFailWait _popupMissionFailWait;

	/// <summary>
	/// Mirrors GameInfo.PlayWork from Start on; Tool until then, and in the editor.
	/// </summary>
	public ePlayWork _playWork = ePlayWork.Tool;

	/// <summary>
	/// Buffs of the equipped adventurer applied when play starts (extra turns, start bombs).
	/// </summary>
	public int[] _startBuffIndexes = new int[] { 90001, 90004, 90005, 90006, 90007, 90008 };
	public int _coinMatchBuffIndex = 90015;

	public string _bonusTurnStepName = "BONUS_TURN";
	public string _missionFailStepName = "STAGE_MISSION_FAIL";
	public string _stageSceneName = "StageTest";
	public string _lobbySceneName = "MineCrush";

	/// <summary>
	/// The editor's stage of a test play before it was ever saved; MapTool_UserStageStart takes it back.
	/// </summary>
	public static StageXmlData TestedStage;

	protected eGameTimeType _timeType = eGameTimeType.TURN;
	protected int _stageTurn = 0;
	protected int _gameScore = 0;
	protected bool _isPlaying = false;
	protected bool _isStarted = false;
	protected GameObject _background;

	#region property
	/// <summary>
	/// The stage in play or in the editor; always the same object as GameInfo.SD.
	/// </summary>
	public StageXmlData SD
	{
		get { return Singleton<GameInfo>.Instance.SD; }
		set { Singleton<GameInfo>.Instance.SD = value; }
	}

	public StageSlotManager PadMgr
	{
		get { return _padManager; }
	}

	public string NextStepName
	{
		get { return (null != _stepManager) ? _stepManager.NextStep : string.Empty; }
		set
		{
			if (null != _stepManager)
				_stepManager.NextStep = value;
		}
	}

	public TurnStep GetCurrStep
	{
		get { return (null != _stepManager) ? _stepManager.GetCurrStep : null; }
	}

	public bool StageComplete { get; protected set; }

	/// <summary>
	/// Moves made so far.
	/// </summary>
	public int GameElapsedTurn { get; protected set; }

	/// <summary>
	/// Turns left (turn stages).
	/// </summary>
	public int StageTurn
	{
		get { return _stageTurn; }
		set
		{
			_stageTurn = value;
			if (null != _timeUI)
				_timeUI.Turn = value;
		}
	}

	public int MatchCount { get; set; }

	/// <summary>
	/// Each assignment adds its value: callers assign the points of one event.
	/// </summary>
	public int GameScore
	{
		get { return _gameScore; }
		set { _gameScore += value; }
	}

	/// <summary>
	/// Coins earned in this play (the coin-per-match buff).
	/// </summary>
	public int AddCoin { get; protected set; }

	public Block StageBossMonster { get; protected set; }

	public bool IsPlaying
	{
		get { return _isPlaying; }
	}

	protected bool IsToolWork
	{
		get { return ePlayWork.Tool == _playWork || ePlayWork.USER_MY_STAGE == _playWork; }
	}
	#endregion

	#region Unity
	void Awake()
	{
		InstanceAvatar.Add(this);

		if (null == _stepManager)
			_stepManager = GetComponentInChildren<StepManager>(true);
		if (null == _padManager)
			_padManager = GetOrAdd<StageSlotManager>();
		if (null == _timeUI)
			_timeUI = GetOrAdd<StageTimeUI>();
		if (null == InstanceAvatar.Get<BlockPathFinder>())
			GetOrAdd<BlockPathFinder>();
		if (null == InstanceAvatar.Get<ObstacleManager>())
			GetOrAdd<ObstacleManager>();
		if (null == InstanceAvatar.Get<SlotManager>())
			GetOrAdd<SlotManager>();
	}

	/// <summary>
	/// In play (not in the editor) the stage is loaded here, after every Awake of the scene and
	/// before the first step.
	/// </summary>
	void Start()
	{
		_playWork = Singleton<GameInfo>.Instance.PlayWork;
		if (false == IsToolWork)
		{
			LoadStage();
		}
	}

	void Update()
	{
		if (false == _isPlaying || StageComplete || eGameTimeType.TIME != _timeType)
			return;
		if (0f < _timeUI.Time)
			_timeUI.Time -= Time.deltaTime;
		if (0f < _timeUI.Time)
			return;

		// Time is up: the stage fails as soon as the player's input step is back (also after an item
		// window); a running turn ends through TurnCheck.
		_timeUI.Time = 0f;
		TurnStep curr = GetCurrStep;
		if (null != curr && curr._isUnderControll)
		{
			SetMissionFail();
		}
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<StageManager>();
	}
	#endregion

	#region stage build
	/// <summary>
	/// The stage of this play: a story stage file, or the player's or a friend's stage. A fresh
	/// copy is read each time, so no mission count of an earlier play remains.
	/// </summary>
	protected void LoadStage()
	{
		GameInfo gameInfo = Singleton<GameInfo>.Instance;
		StageXmlData sd = null;

		if (System.IO.File.Exists(gameInfo.PlayStagePath))
		{
			// a stage file of the tool's folders (Popup_SelectStage lists them)
			sd = new StageXmlData(gameInfo.PlayStagePath);
		}
		else if (false == string.IsNullOrEmpty(gameInfo.PlayStagePath))
		{
			TextAsset asset = Singleton<ResourceLoader>.Instance.GetAsset<TextAsset>(gameInfo.PlayStagePath);
			if (null != asset)
				sd = new StageXmlData(asset.text);
		}
		else if (0 != gameInfo.PlayUserStageID)
		{
			UserStage userStage = Singleton<UserStageManager>.Instance.GetStage(gameInfo.PlayUserStageID);
			if (null != userStage)
				sd = string.IsNullOrEmpty(userStage._stageText) ? userStage.stageXmlData : new StageXmlData(userStage._stageText);
		}
		else if (null != gameInfo.SD && "MapTool" == gameInfo.ReturnScene)
		{
			// the editor's test play of a stage never saved (MapTool_Info.TestStage): a copy of it as edited
			TestedStage = gameInfo.SD;
			sd = new StageXmlData(gameInfo.SD.ToXml());
		}

		if (null == sd)
		{
			Debug.LogError("StageManager : no stage to play (" + gameInfo.PlayStagePath + ", " + gameInfo.PlayUserStageID + ")");
			return;
		}

		CreateStageFromData(sd);
		BuffManager.Instance.OnAdventurerBuff();
	}

	/// <summary>
	/// Builds the whole stage: board and pads, the missions (before any block, blocks read them
	/// when made), refill blocks, the three layers, action objects, slot links, random start
	/// blocks (not in the editor), turns or time, score bar, background and mission objects.
	/// </summary>
	public void CreateStageFromData(StageXmlData sd)
	{
		Clear();
		SD = sd;

		BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
		blockMgr.CreateBlockArray(sd.Width, sd.Height);
		_padManager.CreatePads(sd.PadBlocks, sd.Width, sd.Height);

		MissionManager missionMgr = InstanceAvatar.Get<MissionManager>();
		if (null != missionMgr)
		{
			missionMgr.Clear();
			missionMgr.MissionState = MissionManager.eMissionState.Progress;
			foreach (StageMission mission in sd.StageMissions)
			{
				missionMgr.AddMission(mission);
			}
		}

		blockMgr.CreateNewEmptyBlockIndexes = sd.UsingBlocks;
		int[] rates = new int[sd.UsingBlockRates.Length];
		for (int i = 0; i < rates.Length; ++i)
		{
			int.TryParse(sd.UsingBlockRates[i], out rates[i]);
		}
		blockMgr.CreateNewEmptyBlockIndexRates = rates;

		for (int layer = 0; layer < 3; ++layer)
		{
			string[] blocks = sd.GetLayerBlocks(layer);
			for (int i = 0; i < blocks.Length; ++i)
			{
				if (string.IsNullOrEmpty(blocks[i]) || "0" == blocks[i])
					continue;
				blockMgr.CreateBlock(i % sd.Width, i / sd.Width, blocks[i], true);
			}
		}

		foreach (StageXmlData.ActionObject obj in sd.ActionObjects)
		{
			blockMgr.CreateActionObject(obj.X, obj.Y, obj.Index.ToString());
		}

		foreach (StageXmlData.SlotFunction func in sd.SlotFunctions)
		{
			SetSlotFunction(blockMgr, func);
		}

		if (false == IsToolWork)
		{
			RandomStartBlocks(blockMgr);
		}

		ActiveTimeUI(sd.GameTimeType, sd.GameTimeValue);
		if (null != _gameScoreUI)
			_gameScoreUI.Init();
		LoadStageBackground(sd.Background);
		SetObjectByMissions(sd);
	}

	/// <summary>
	/// AddData "x;y;IN" gives the link block at Position its partner cell and its end.
	/// </summary>
	protected void SetSlotFunction(BlockManager blockMgr, StageXmlData.SlotFunction func)
	{
		BlockInfo info = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(func.Index);
		if (null == info)
			return;

		Block block = blockMgr.GetBlock(func.Position.x, func.Position.y, info._layer);
		if (null == block || false == block.hasAttribute(Block.eAttribute.SlotLink))
			block = blockMgr.CreateBlock(func.Position.x, func.Position.y, new int[] { func.Index });

		BlockComponent_SlotLink link = (null != block) ? block.GetBlockComponent(Block.eAttribute.SlotLink) as BlockComponent_SlotLink : null;
		string[] data = func.AddData.Split(';');
		if (null == link || 3 > data.Length)
			return;

		link.LinkPoint = new Point(int.Parse(data[0]), int.Parse(data[1]));
		link.LinkAttribute = (BlockComponent_SlotLink.eLinkAttribute)System.Enum.Parse(typeof(BlockComponent_SlotLink.eLinkAttribute), data[2]);
	}

	protected void RandomStartBlocks(BlockManager blockMgr)
	{
		List<BlockComponent_RandomStartBlock> randoms = new List<BlockComponent_RandomStartBlock>();
		for (int layer = 0; layer < 3; ++layer)
		{
			foreach (List<Block> row in blockMgr.GetLayer(layer))
			{
				foreach (Block block in row)
				{
					BlockComponent_RandomStartBlock random = (null != block) ? block.GetBlockComponent(Block.eAttribute.RandomStart) as BlockComponent_RandomStartBlock : null;
					if (null != random)
						randoms.Add(random);
				}
			}
		}

		foreach (BlockComponent_RandomStartBlock random in randoms)
		{
			random.Random();
		}
	}

	/// <summary>
	/// Empties the board and every count, ready for CreateStageFromData.
	/// </summary>
	public void Clear()
	{
		RemoveBoss();
		_padManager.Clear();

		BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
		if (null != blockMgr)
			blockMgr.Clear();

		MissionManager missionMgr = InstanceAvatar.Get<MissionManager>();
		if (null != missionMgr)
		{
			missionMgr.Clear();
			missionMgr.MissionState = MissionManager.eMissionState.Progress;
		}
		MonsterManager monsterMgr = InstanceAvatar.Get<MonsterManager>();
		if (null != monsterMgr)
			monsterMgr.Clear();
		ObstacleManager obstacleMgr = InstanceAvatar.Get<ObstacleManager>();
		if (null != obstacleMgr)
			obstacleMgr.Clear();
		SlotManager slotMgr = InstanceAvatar.Get<SlotManager>();
		if (null != slotMgr)
			slotMgr.Clear();
		BlockCreaterManager.Instance.Clear();

		StageComplete = false;
		GameElapsedTurn = 0;
		StageTurn = 0;
		MatchCount = 0;
		_gameScore = 0;
		AddCoin = 0;
		_isPlaying = false;
		_timeUI.Time = 0f;
	}

	/// <summary>
	/// Loads the background prefab in place of the last one; an empty path leaves none.
	/// </summary>
	public void LoadStageBackground(string path)
	{
		if (null != _background)
		{
			Destroy(_background);
			_background = null;
		}

		if (string.IsNullOrEmpty(path))
			return;

		_background = Singleton<ResourceLoader>.Instance.GetPrefab(path);
		if (null != _background)
			Help.SetParent(_background.transform, (null != _backgroundParent) ? _backgroundParent : transform, Help.eSetAttachType.RESTORE);
	}
	#endregion

	#region missions
	/// <summary>
	/// Shows the stage's missions: the mission manager follows SD, the top panel is rebuilt and the
	/// mission blocks hook their hit directions to the integrated counter.
	/// </summary>
	public void ChangeMission()
	{
		MissionManager missionMgr = InstanceAvatar.Get<MissionManager>();
		if (null != missionMgr && null != SD)
		{
			missionMgr.Clear();
			foreach (StageMission mission in SD.StageMissions)
			{
				missionMgr.AddMission(mission);
			}
		}

		if (null != _missionTopUI)
			_missionTopUI.Init();

		BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
		for (int layer = 0; layer < 3; ++layer)
		{
			List<List<Block>> rows = blockMgr.GetLayer(layer);
			if (null == rows)
				continue;
			foreach (List<Block> row in rows)
			{
				foreach (Block block in row)
				{
					if (null != block)
						ConnectCallBack(block);
				}
			}
		}
	}

	protected void ConnectCallBack(Block block)
	{
		BlockComponent_MissionWagon wagon = block.GetComponentInChildren<BlockComponent_MissionWagon>();
		if (null != wagon)
			wagon.ConnectCallBack();
		BlockComponent_MissionItemMake itemMake = block.GetComponentInChildren<BlockComponent_MissionItemMake>();
		if (null != itemMake)
			itemMake.ConnectCallBack();
		BlockComponent_MonsterStand stand = block.GetComponentInChildren<BlockComponent_MonsterStand>();
		if (null != stand)
			stand.ConnectCallBack();
	}

	/// <summary>
	/// Drops the mission counters, so the next ChangeMission registers the new mission's counters.
	/// </summary>
	public void RemoveIntergration()
	{
		MissionCountDirector director = InstanceAvatar.Get<MissionCountDirector>();
		if (null != director)
		{
			director.Clear();
			director.IntergrationCounter = null;
		}
	}

	/// <summary>
	/// Objects a mission brings besides the board: the boss of LandMonsterHuntByBomb (its target
	/// block), which walks above the top row where missiles reach it.
	/// </summary>
	public void SetObjectByMissions(StageXmlData sd)
	{
		RemoveBoss();

		BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
		foreach (StageMission mission in sd.StageMissions)
		{
			if (StageMission.eMissionType.LandMonsterHuntByBomb != mission.MissionType)
				continue;

			foreach (int target in mission.TargetInfo.Keys)
			{
				StageBossMonster = blockMgr.CreateBlock(blockMgr._widthCount / 2, blockMgr._heightCount, target.ToString(), false) as Block;
				return;
			}
		}
	}

	protected void RemoveBoss()
	{
		if (null == StageBossMonster)
			return;

		MonsterManager monsterMgr = InstanceAvatar.Get<MonsterManager>();
		if (null != monsterMgr)
			monsterMgr.Remove = StageBossMonster;
		StageBossMonster.transform.parent = null;
		Destroy(StageBossMonster.gameObject);
		StageBossMonster = null;
	}

	/// <summary>
	/// Each turn before the clear check: a score mission (GetScore, its goal under target 0) counts the
	/// stage score so far; the top counters follow.
	/// </summary>
	public void OnMissionCount()
	{
		MissionManager missionMgr = InstanceAvatar.Get<MissionManager>();
		missionMgr.Count(StageMission.eMissionType.GetScore, 0, GameScore - missionMgr.GetCurrClearCount(0));
		if (null != _missionTopUI)
			_missionTopUI.OnMissionCount();
	}

	/// <summary>
	/// After a move: the combo production for the matches of this move, and the coin-per-match buff.
	/// </summary>
	public void OnMatchProduction()
	{
		if (0 >= MatchCount)
			return;

		if (null != _continueMatch)
			_continueMatch.Production();

		BaseBuff coinBuff = BuffManager.Instance.GetBuff(_coinMatchBuffIndex);
		if (null != coinBuff)
			AddCoin += (int)coinBuff.Apply(MatchCount);
	}
	#endregion

	#region turns and time
	/// <summary>
	/// Sets the stage's limit: the turns or the seconds to play.
	/// </summary>
	public void ActiveTimeUI(eGameTimeType timeType, int value)
	{
		_timeType = timeType;
		StageTurn = (eGameTimeType.TURN == timeType) ? value : 0;
		_timeUI.Time = (eGameTimeType.TIME == timeType) ? value : 0f;
		_timeUI.TimeType = timeType;
	}

	/// <summary>
	/// Starts the play, or resumes it (time runs only while playing); the first start applies the
	/// start buffs.
	/// </summary>
	public void Play()
	{
		_isPlaying = true;
		if (_isStarted)
			return;

		_isStarted = true;
		foreach (int buffIndex in _startBuffIndexes)
		{
			BuffManager.Instance.OnBuff(buffIndex);
		}
	}

	/// <summary>
	/// One move made: a turn passes (and one is used up in a turn stage).
	/// </summary>
	public void TurnCount()
	{
		GameElapsedTurn++;
		if (eGameTimeType.TURN == _timeType)
			StageTurn--;
		if (null != _continueMatch)
			_continueMatch.Init();
	}

	/// <summary>
	/// At the end of a move that did not clear the stage: out of turns or time fails it.
	/// </summary>
	public void TurnCheck()
	{
		if (StageComplete)
			return;

		bool isOver = (eGameTimeType.TURN == _timeType) ? 0 >= StageTurn : 0f >= _timeUI.Time;
		if (isOver)
		{
			SetMissionFail();
		}
	}

	protected void SetMissionFail()
	{
		InstanceAvatar.Get<MissionManager>().MissionState = MissionManager.eMissionState.Fail;
		NextStepName = _missionFailStepName;
	}

	/// <summary>
	/// Extra turns or seconds (continue, power-up).
	/// </summary>
	public void AddPlayTime(int value)
	{
		if (eGameTimeType.TURN == _timeType)
			StageTurn += value;
		else
			_timeUI.Time += value;
	}

	public void AddTime(int value)
	{
		AddPlayTime(value);
	}
	#endregion

	#region result
	public void StageSuccess()
	{
		StageComplete = true;
		_isPlaying = false;
	}

	/// <summary>
	/// The clear popup; its end shows the bonus turn (directly when the scene has no such popup).
	/// </summary>
	public void ShowMissionClear()
	{
		if (null != _popupMissionClearWait)
			_popupMissionClearWait.OnWindow();
		else
			ShowBonusTurn();
	}

	public void ShowBonusTurn()
	{
		NextStepName = _bonusTurnStepName;
	}

	/// <summary>
	/// The result popup, which sends the clear to the server; the score up power-up (1002) multiplies
	/// the result score first.
	/// </summary>
	public void ShowSuccessInfo()
	{
		if (0f < BuffManager.Instance.StageResultScoreMulti)
			_gameScore = (int)(_gameScore * BuffManager.Instance.StageResultScoreMulti);
		if (null != _popupMissionClear)
			_popupMissionClear.OnWindow();
	}

	/// <summary>
	/// The clock stops and the fail popup offers to continue.
	/// </summary>
	public void StageFail()
	{
		_isPlaying = false;
		if (null != _popupMissionFailWait)
			_popupMissionFailWait.OnWindow();
	}

	/// <summary>
	/// Plays the same stage again: a story stage needs a pickaxe (unless the free time runs), a
	/// friend's stage a shovel; false when there is none and the play goes on.
	/// </summary>
	public bool Restart()
	{
		GameInfo gameInfo = Singleton<GameInfo>.Instance;
		UserInfoManager userInfo = Singleton<UserInfoManager>.Instance;

		bool isStory = false == string.IsNullOrEmpty(gameInfo.PlayStagePath);
		long stageID = isStory ? gameInfo.PlayStageID : gameInfo.PlayUserStageID;
		eStageType stageType = isStory ? eStageType.STORY : gameInfo.StageType;
		int use = 1;

		if (isStory)
		{
			use = (0 < FreePickaxeTimer.Instance.GetRemainTime()) ? 0 : 1;
			if (1 == use && 0 >= userInfo.PickAxe)
			{
				Popup_MessageBox.ShowError((int)eError.NeedMorePickaxe);
				return false;
			}
		}
		else if (eStageType.MY != stageType && 0 >= userInfo.Shovel)
		{
			Popup_MessageBox.ShowError((int)eError.NeedMoreShovel);
			return false;
		}

		gameInfo.AddStageRetry(stageID);
		MCSendPacket.Instance.SendStageStart(stageID, stageType, use, RecvRestart);
		return true;
	}

	protected void RecvRestart(object o)
	{
		Recv_StageStart recv = o as Recv_StageStart;
		if (null == recv || 0 != recv.error)
		{
			if (null != recv)
				Popup_MessageBox.ShowError(recv.error);
			GoToLobby();
			return;
		}

		if (string.IsNullOrEmpty(Singleton<GameInfo>.Instance.PlayStagePath))
			Singleton<UserInfoManager>.Instance.Shovel = recv.remainShovel;
		else
			Singleton<UserInfoManager>.Instance.PickAxe = recv.remainPick;
		SceneChanger.Scene(_stageSceneName, true);
	}

	/// <summary>
	/// Leaves the stage for the scene it came from (GameInfo.ReturnScene, taken off its stack), or
	/// the lobby. The user stage of this play is forgotten, so a later story clear is not counted
	/// as a user stage.
	/// </summary>
	public void GoToLobby()
	{
		GameInfo gameInfo = Singleton<GameInfo>.Instance;
		string scene = gameInfo.ReturnScene;
		if (string.IsNullOrEmpty(scene))
			scene = _lobbySceneName;
		else
			gameInfo.ReturnScene = string.Empty;

		gameInfo.PlayUserStageID = 0;
		SceneChanger.Scene(scene, true);
	}
	#endregion

	protected T GetOrAdd<T>() where T : Component
	{
		T comp = GetComponent<T>();
		return (null != comp) ? comp : gameObject.AddComponent<T>();
	}
}
