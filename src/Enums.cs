// The game's shared enums. Where a value matters (an index, an id kept in data or sent in a packet, an
// order that is compared), the comment names the code that needs it; elsewhere only the names are read.

// ---- stage play ----

/// <summary>How a block was hit (BlockManager.OnDamage, Block.OnSplash).</summary>
public enum eDamageType { Normal, Match, Splash }

/// <summary>Bomb block indexes (BlockInfo ids): 2001/2002 line rockets (StepBonusTurn, Bomb_Rainbow 2000+1..2),
/// 2003 cross, 2004 wide (Bomb_Vertical), 2005 rainbow; Dummy a combined bomb that only disappears.</summary>
public enum eBombType
{
	Rocket_H = 2001,
	Rocket_V = 2002,
	Rocket_C = 2003,
	Rocket_X = 2004,
	Rainbow = 2005,
	Dummy = 2006,
}

/// <summary>Turn-limited or time-limited stage; the int indexes UIShowGameTime._timeUiInfos.</summary>
public enum eGameTimeType { TURN = 0, TIME = 1 }

/// <summary>Block layers (BlockManager keeps 0..2; normal blocks live on 1).</summary>
public enum eLayer { Normal = 1 }

/// <summary>What the stage scene is entered for; IntroSetup matches xml_IntroSetup "playwork" against the
/// names below MAX (lower case), PlayWork picks its start object by it.</summary>
public enum ePlayWork { STAGE, TEST, Tool, USER_MY_STAGE, MAX }

/// <summary>What the map tool scene works on (GameInfo.MapWork; None until a scene sets it).</summary>
public enum eMapWork { None, User, Editor }

/// <summary>Start power-ups: the Item ids (1001-1005) GameInfo.HasPowerUp / UsePowerUp take.</summary>
public enum ePowerupOutItem
{
	powerup_item_plusturn = 1001,
	powerup_item_scoreup = 1002,
	ingame_item_bomb = 1003,
	powerup_item_tnt = 1004,
	powerup_item_rainbow = 1005,
}

// ---- items, shop, mail ----

/// <summary>Item "GameItemType" column names; BaseItem.GetItemType matches the first ten values by name.</summary>
public enum eGameItemType { None, StageStartingItem, StageInUseItem, DirtCoin, DiaCoin, PickAxe, Shovel, Combine, Adventurer, Etc }

/// <summary>Item ids that ItemReceive treats by name (infinite-pickaxe time items of the Item table).</summary>
public enum eItemName
{
	ITEM_INFINITE_PICKAXE = 1000004,
	ITEM_INFINITE_HALF_PICKAXE = 1000006,
}

/// <summary>Shop tabs: the int indexes Popup_Shop._uiToggleGoods / _goShopGoods (three tabs).</summary>
public enum eShopGoods { None = -1, Pickaxe = 0, Dia = 1, Coin = 2 }

/// <summary>Currencies as logged by ItemBuyManager (the item ids of dirt coin and diamond).</summary>
public enum eRewardType { Coin = 1000001, Cash = 1000002 }

/// <summary>Inapp table "Type" names (compared ignoring case).</summary>
public enum eInappBuyType { Consumable, NonConsumable, Subscription }

public enum eMailType { MESSAGE, ITEM, SYSTEM, EPISODE_REQ, EPISODE_RESP }

/// <summary>Index into UserInfoManager.FreeAdsTimes.</summary>
public enum eFreeType { ONESTEP = 0 }

/// <summary>RenviliaLog actions (logged by name).</summary>
public enum eLog
{
	NewStageClear, NewStageFail,
	Item_Buy, Item_Use, Item_Mail, Item_Combine, Item_DailyReward, Item_Friendship,
	Item_AdventurerReward, Item_AdventurerCollection, Item_Achieve,
}

// ---- game flow ----

/// <summary>Where a stage comes from: STORY the map's stages, MY the player's own, FACEBOOK a friend's,
/// USER another player's; sent as int in Packet_StageStart.stageType.</summary>
public enum eStageType { NORMAL, STORY, USER, MY, FACEBOOK }

/// <summary>Requests for the lobby scene, handled smallest first (GameInfo keeps them sorted).
/// None is the largest, so "None &gt; MainSceneMsg" means a request is still pending (TutorialIndexCheck).</summary>
public enum eMainSceneMsg { UpdateStagePos, OpenStageStart, OpenUserStageStart, Review, OpenShop, None }

/// <summary>WindowManager's three lists.</summary>
public enum eWindowType { Window, Popup, MsgBox }

/// <summary>Error codes of the game packets (Recv_*.error); NONE is success. Popup_MessageBox.ShowError(int)
/// turns codes below 9001108 into texts.</summary>
public enum eError
{
	NONE = 0,
	NeedMoreCoin = 9001001,
	NeedMoreDia = 9001002,
	NeedMorePickaxe = 9001003,
	NeedMoreShovel = 9001004,
	MaxUserStageSlot = 9001005,
	DontFindUser = 9001006,
	DontFindUserStage = 9001007,
	ExpiredTimeMail = 9001008,
	AnymoreNoneAdventurer = 9001009,
}

/// <summary>Web server results (resp*.result, sent as int). Success and OK are the same value;
/// the ErrorMessage table is keyed by the int.</summary>
public enum eServerResult
{
	Success = 0,
	OK = 0,
	IsNullAccount = 1,
	IsNullAccount2 = 2,
	IsWithdrawAccount = 3,
	IsDeletedAccount = 4,
	SameFacebookId = 5,
	CurClientVer_InvalidPlatform = 6,
	CurClientVer_ResFailed = 7,
}

// ---- account (sent by name to the web server) ----

public enum eStore { Google }
public enum eGender { Unisex }
public enum eNation { Empty }
public enum eWithdraw { Remove, Restore }

/// <summary>AssetBundleInfo.xml "BuildType" (an int).</summary>
public enum eBuildType { }

// ---- adventurers, ores, achievements, promotions ----

/// <summary>IDLE, DO, COMPLETE, EQUIP are the ints UIAdventurerSelect's buttons 0-2 and UIAdventurerState's
/// four state objects are indexed by; NONE is IDLE's value (back from exploring: the explore slots hide), MAX "not shown yet".</summary>
public enum eAdventureState { NONE = 0, IDLE = 0, DO = 1, COMPLETE = 2, EQUIP = 3, MAX }

public enum eAdventureGrade { NONE }

/// <summary>Ores: the int is the drop block index (1..6; blocks from 7 up drop none) and the OreResearch id.</summary>
public enum eOreName { NONE = 0 }

public enum eOreResearchState { NONE, RESEARCH, COMPLETE, RESULT, EXCEPTION }

/// <summary>UI text ids of the exploration messages.</summary>
public enum eTextUI { Msg_Explore_Err = 11030, Msg_Explore_Max = 11031 }

/// <summary>Achievement ids counted by name (the Achievement table id).</summary>
public enum eAchievementType { ADVENTURE_COMBINATION_PROCESS = 31001 }

/// <summary>Achievement "CountType" names.</summary>
public enum eAchievementTargetType { ACC_STAR_DUST }

public enum ePromotionReward { Immediate, Lumpsum, Drawlots }

/// <summary>A player's progress in a promotion; ordered ("Complete &lt;= state").</summary>
public enum ePromotionUserState { None, Entry, Complete, Rewarded }

/// <summary>Result of the payment web calls (respPayload, respPurchaseItem); the default (0) is success,
/// any other value is shown through Popup_MessageBox.ShowError(int).</summary>
public enum CommonErrorCode { Success = 0 }
