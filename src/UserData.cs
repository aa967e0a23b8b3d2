using System;

// The player's data as it is saved and sent: plain [Serializable] types with public fields, so
// JsonUtility (the save text and the web server's JSON) and the BinaryFormatter save both carry them.

/// <summary>
/// What other players see of a user: id, names, progress and the user's own stages.
/// </summary>
[Serializable]
public class stUserBaseData
{
	public string userId;
	public string nickName;
	public string facebookId;
	public long lastStage;
	// best scores as "stageID,score;stageID,score" (UserInfoManager.ClearStageToJson)
	public string stageScores;
	public long[] myStageIDs;
	public int maxStageSlot;
}

/// <summary>
/// The user's own state: items, episode, counters, timers, mails and lists.
/// </summary>
[Serializable]
public class stPrivateUserData
{
	// JSON of the item list (User.ItemFromJson)
	public string items;
	public int episode;
	public int daily;
	public string dayConnect;
	public int tutorial;
	public int mainTutorial;
	public int slotMechine;
	public int friendshipPoint;
	public long nextPickaxeTime;
	public long freePickaxeTime;
	public int oreInventoryCount;
	public int userStageGainCoin;
	public long prePlayedUserStagePoint;
	public long updateTime;
	public int totalPlayFriendStage;
	public int totalPlayMyStage;
	// JSON of the mail list, the achievements, the ores and the adventurers
	public string mails;
	public string achievements;
	public string ores;
	public string adventurers;
	public string[] friends;
	public string[] episodeHelps;
	// "userID,ticks;userID,ticks": when a pickaxe may be sent to that friend again
	public string sendPickaxeTimes;
}

/// <summary>
/// One of the user's stage slots: the stage (a UserStage as JSON in stageData) with its counts.
/// </summary>
[Serializable]
public class stUserStage
{
	public long id;
	public string userId;
	public int slot;
	public long likeCnt;
	public long playCnt;
	public string stageData;
}

[Serializable]
public class stMail
{
	public string id;
	public string sender;
	public int itemId;
	public int itemCount;
	public string message;
	public long expiredTime;
}

[Serializable]
public class stLog
{
	public long logDt;
	public string action;
	public string comment;
}

[Serializable]
public class stNotice
{
	public string url;
	public string webUrl;
}

[Serializable]
public class stPromotion
{
	public int promotionId;
	public int entryCount;
	public int targetNumber;
	public int userData;
	public int rewardType;	// ePromotionReward
	public string imageUrl;
}

[Serializable]
public class stAccountInfo
{
	public string userId;
	public string facebookId;
}

/// <summary>
/// One stack of ore in the ore inventory: id is the stack's own id, oreID the item id.
/// </summary>
[Serializable]
public class OreItem
{
	public long id;
	public int oreID;
	public int count;
}
