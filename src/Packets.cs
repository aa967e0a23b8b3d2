/*
 * Request classes (Packet_*) and reply classes (Recv_*) for stage, shop, adventurer, ore, user,
 * friend, slot machine, episode, mail, achievement, notice and item actions, grouped into regions.
 * Every class has only public fields, with no constructors or methods, so each one is a plain
 * record that gets filled, sent or read. Only some replies have an error field; the rest have
 * nothing to check. Reference fields start null unless they have an initialiser. Only
 * Recv_StageClear.onBuffs and Recv_MyUserInfo.save have one, so they are the only ones set on
 * construction.
 */
using System.Collections.Generic;

// The game's packets (MCSendPacket -> MCFakeServer) and their replies (Recv_*, handed to the callbacks).
// error fields hold an eError value (0 = NONE).

#region Stage
public class Packet_StageStart
{
	public long stageID;
	public int stageType;	// eStageType
	public int usePick;
	public int useShovel;
}

public class Recv_StageStart
{
	public int error;
	public long stageID;
	public string stageUserID;
	public int remainPick;
	public int remainShovel;
	public int friendShipPoint;		// gained, added by the client
	public int totalPlayFriendStage;
	public int totalPlayMyStage;
}

public class Packet_StageClear
{
	public int stageType;	// eStageType
	public int episode;
	public long stageID;
	public int score;
	public int addCoin;
	public bool isUserStage;
}

public class Recv_StageClear
{
	public long stageID;
	public int score;
	public int star;
	public int coin;
	public long nextStageID;
	public int firstClearPick;
	public int getPickaxe;
	/// <summary>
	/// Starts as an empty list, so code can loop over a newly built reply without a null check even
	/// when no buff is added.
	/// </summary>
	public List<int> onBuffs = new List<int>();
}
#endregion

#region Shop
public class Packet_BuyShopGoods
{
	public int goodsIndex;
}

public class Recv_BuyShopGoods
{
	public int error;
	public int goodsIndex;
}

public class Packet_BuyStageItem
{
	public int itemIndex;
	public int count;
}

public class Recv_BuyStageItem
{
	public int itemIndex;
	public int count;
	public int cash;
	public int coin;
}
#endregion

#region Adventurer
public class Packet_BuyAdventurer
{
	public int idAdventurer;
}

public class Recv_BuyAdventurer
{
	public int idAdventurer;
	public int coin;
	public int dia;
}

public class Packet_AdventurerEquip
{
	public int idAdventurer;
}

public class Packet_AdventurerSendExplore
{
	public int idAdventurer;
	public long returnToBaseTime;
	public string timerName;
}

public class Recv_AdventurerSendExplore
{
	public int dirtCoin;
}

public class Packet_AdventurerQuickQuitExplore
{
	public int idAdventurer;
	public int cost;
}

public class Recv_AdventurerQuickQuitExplore
{
	public int diaCost;
}

public class Packet_AdventurerReceiveReward
{
	public int idAdventurer;
}

public class Recv_AdventurerReceiveReward
{
	/// <summary>
	/// Both arrays start null, and nothing in the class keeps their lengths equal. Code that reads
	/// them by a shared index must keep that index inside both lengths.
	/// </summary>
	public int[] itemIndexes;
	public int[] itemCounts;
}

public class Packet_AdventurerCombine
{
	public int idMainAdventurer;
	public int idSubAdventurer;
	public int needDirtCoin;
}

public class Recv_AdventurerCombine
{
	public int error;
	public int idMainAdventurer;
	public int idSubAdventurer;
	public int idNewAdventurer;
	public int dirtCoin;
}

public class Packet_AdventurerCollectReceiveReward
{
	public int collectID;
}

public class Recv_AdventurerCollectReceiveReward
{
	public int collectID;
	public int itemID;
	public int itemCount;
}
#endregion

#region Ore
/// <summary>
/// Has no fields, so the request carries nothing but its class. The same holds for the other empty
/// Packet_* classes below.
/// </summary>
public class Packet_BuyScientist
{
}

public class Recv_BuyScientist
{
	public int scientistCount;
	public int diaCoin;
}

public class Packet_OreResearch
{
	/// <summary>
	/// ore and state use the same eOreName and eOreResearchState enums that OreManager uses for its
	/// ore keys and Ore._state, so values can pass between them without conversion.
	/// </summary>
	public eOreName ore;
	public eOreResearchState state;
	public int instanceCost;
}

public class Recv_OreResearch
{
	public eOreName ore;
	public eOreResearchState state;
	public int level;
	public int dirtCoin;
	public int diaCoin;
}

public class Packet_OreCombine
{
	/// <summary>
	/// mainOre and subOre are long, the same type OreManager.GetOreItem takes for a slot id. result
	/// is an int, like the ids OreManager.GetEnableCombine returns.
	/// </summary>
	public long mainOre;
	public long subOre;
	public int result;
}

public class Recv_OreCombine
{
	public long mainOre;
	public long subOre;
	public int mainOreCount;	// what is left in each stack
	public int subOreCount;
	public int result;
	public int resultCount;
	public int dirtCoin;
}

public class Packet_BuyOreInventorySlot
{
}

public class Recv_BuyOreInventorySlot
{
	public int slotCount;
	public int diaCount;
}
#endregion

#region User, user stages, friends
public class Recv_MyUserInfo
{
	/// <summary>
	/// Created by its initialiser, so it is not null right after construction. Being a public
	/// field, it can still be replaced by anything that writes to it.
	/// </summary>
	public GameSave save = new GameSave();
}

public class Packet_StageListInfo
{
	public string targetuserID;
	public long[] stageLIST;
	public bool isEmptyStageText;
}

public class Recv_StageList
{
	public int error;
	public UserStage[] stageInfos;
}

public class Packet_UserInfo
{
	public string[] targetUserIdLIST;
}

public class Recv_UserInfo
{
	public User[] users;
}

public class Packet_SaveUserStage
{
	public UserStage userStage;
}

public class Recv_SaveUserStage
{
	public UserStage userStage;
}

public class Packet_DeleteUserStage
{
	public long stageID;
}

public class Packet_UserStageSetPublic
{
	public long stageID;
}

public class Packet_BuyUserStageSlot
{
}

public class Recv_BuyUserStageSlot
{
	public int error;
	public int slotCount;
	public int cost;
}

public class Packet_GetMyStageGainDirt
{
}

public class Recv_GetMyStageGainDirt
{
	public int error;
	public int gainDirt;
}

public class Packet_MyFriendList
{
}

public class Packet_RecommendEditorList
{
}

public class Packet_RandomUserList
{
}

public class Recv_UserList
{
	public string[] userList;
}

public class Packet_ReceiveFriendShipReward
{
}

public class Recv_ReceiveFriendShipReward
{
	public int friendShipPoint;		// what is left
	public int[] itemIndexes;
	public int[] itemCounts;
}
#endregion

#region Slot machine, episode, mail, achievements, notice, items
public class Packet_StartSlotMechine
{
	public int rewardIndex;
	public int diaCost;
}

public class Recv_StartSlotMechine
{
	public int error;
	public int rewardIndex;
	public int[] itemIndexes;
	public int[] itemCounts;
	public int diaCost;
}

public class Packet_OpenEpisode
{
	public int currEpisode;
	public int cost;
}

public class Recv_OpenEpisode
{
	public int nextEpisode;
	public long stageID;
	public int dia;
}

public class Packet_MailReceive
{
	public string mailID;
}

public class Recv_MailReceive
{
	public int error;
	public string mailID;
}

public class Packet_UpdateAchieve
{
	/// <summary>
	/// The array starts null, so a request built without setting it carries no achievements at all
	/// rather than an empty array.
	/// </summary>
	public Achievement[] achieves;
}

public class Packet_RecieveAchieveReward
{
	public Achievement achieve;
}

public class Recv_RecieveAchieveReward
{
	public int error;
	public Achievement achieve;
	public int itemID;
	public int itemCount;
}

public class Packet_Notice
{
}

public class Packet_ItemUpdate
{
	/// <summary>
	/// Uses the same two-array shape as the reward replies, so the same rule on bounding a shared
	/// index by both lengths applies here.
	/// </summary>
	public int[] itemIndexes;
	public int[] itemCounts;
}
#endregion
