using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's own in-process server: MCSendPacket hands it every game packet and it answers from
/// the player's data, the game's tables and StringData. The client applies each change itself from
/// the reply (costs, counts, ids), so a handler only checks and computes; it changes nothing of the
/// player's. What it keeps is its own: the user stages in MCFakeData.
/// The player's data is the client's own copy (UserInfoManager.MyUser and the managers): both run in
/// one process, and a second copy here would drift from what the client changes alone (refills, ads).
/// </summary>
public class MCFakeServer : Singleton<MCFakeServer>
{
	public delegate void ResponseHandlerCallback(object recvData);

	// no eError names the refusal of an achievement reward (not complete or already taken) or of
	// real-money goods offline; the client only tests error != 0
	protected const int ErrorRefused = -1;

	protected static UserInfoManager UserInfo { get { return Singleton<UserInfoManager>.Instance; } }
	protected static User MyUser { get { return Singleton<UserInfoManager>.Instance.MyUser; } }
	protected static StringData Strings { get { return Singleton<StringData>.Instance; } }
	protected static XmlBaseDoc Xml(string name) { return Singleton<XmlManager>.Instance.GetXml(name); }

	public void RecvPacket<T>(T packet, ResponseHandlerCallback callback)
	{
		// online, the other accounts' public stages come from the game server before the editors are listed
		if(packet is Packet_RecommendEditorList && Singleton<NetConfig>.Instance.IsOnline)
		{
			SlWebUserData.Inst.RequestStageEditors(MyUser.UserID, (text) =>
			{
				MCFakeData.Instance.AddEditors(JsonUtility.FromJson<respStageEditors>(text));
				callback(Answer(packet));
			});
			return;
		}

		object recv = Answer(packet);
		if(null != callback)
		{
			callback(recv);
		}
	}

	protected object Answer(object packet)
	{
		switch(packet)
		{
		case Packet_StageStart p: return StageStart(p);
		case Packet_StageClear p: return StageClear(p);
		case Packet_BuyShopGoods p: return BuyShopGoods(p);
		case Packet_BuyStageItem p: return BuyStageItem(p);
		case Packet_BuyAdventurer p: return BuyAdventurer(p);
		case Packet_AdventurerSendExplore p: return new Recv_AdventurerSendExplore { dirtCoin = Strings.GetInt("SendCostExplore") };
		case Packet_AdventurerQuickQuitExplore p: return new Recv_AdventurerQuickQuitExplore { diaCost = p.cost };
		case Packet_AdventurerReceiveReward p: return AdventurerReward(p);
		case Packet_AdventurerCombine p: return AdventurerCombine(p);
		case Packet_AdventurerCollectReceiveReward p: return AdventurerCollectReward(p);
		case Packet_BuyScientist p: return BuyScientist();
		case Packet_OreResearch p: return OreResearch(p);
		case Packet_OreCombine p: return OreCombine(p);
		case Packet_BuyOreInventorySlot p: return BuyOreInventorySlot();
		case Packet_StageListInfo p: return StageList(p);
		case Packet_UserInfo p: return UserInfoList(p);
		case Packet_SaveUserStage p: return SaveUserStage(p);
		case Packet_DeleteUserStage p: return DeleteUserStage(p);
		case Packet_UserStageSetPublic p: return UserStageSetPublic(p);
		case Packet_BuyUserStageSlot p: return BuyUserStageSlot();
		case Packet_GetMyStageGainDirt p: return new Recv_GetMyStageGainDirt { gainDirt = MyUser.PrivateData.userStageGainCoin };
		case Packet_MyFriendList p: return FriendList();
		case Packet_RecommendEditorList p: return RecommendEditorList();
		case Packet_RandomUserList p: return RandomUserList();
		case Packet_ReceiveFriendShipReward p: return FriendShipReward();
		case Packet_StartSlotMechine p: return StartSlotMechine(p);
		case Packet_OpenEpisode p: return OpenEpisode(p);
		case Packet_MailReceive p: return MailReceive(p);
		case Packet_RecieveAchieveReward p: return AchieveReward(p);
		// equipping, item grants, achievement progress and the notice are the client's own: acknowledged
		case Packet_AdventurerEquip p: return p;
		case Packet_ItemUpdate p: return p;
		case Packet_UpdateAchieve p: return p;
		case Packet_Notice p: return p;
		}

		Debug.LogWarning("MCFakeServer: no answer for " + packet);
		return null;
	}

	#region Stage
	protected Recv_StageStart StageStart(Packet_StageStart p)
	{
		Recv_StageStart r = new Recv_StageStart();
		r.stageID = p.stageID;
		r.remainPick = UserInfo.PickAxe;
		r.remainShovel = UserInfo.Shovel;
		r.totalPlayFriendStage = MyUser._totalPlayFriendStage;
		r.totalPlayMyStage = MyUser._totalPlayMyStage;

		switch((eStageType)p.stageType)
		{
		case eStageType.NORMAL:
		case eStageType.STORY:
			r.stageUserID = MyUser.UserID;
			if(r.remainPick < p.usePick)
			{
				r.error = (int)eError.NeedMorePickaxe;
				return r;
			}
			r.remainPick -= p.usePick;
			break;

		default:
			UserStage stage = MCFakeData.Instance.GetUserStage(p.stageID);
			if(null == stage)
			{
				r.error = (int)eError.DontFindUserStage;
				return r;
			}

			r.stageUserID = stage._userID;
			if(stage._userID == MyUser.UserID)
			{
				++r.totalPlayMyStage;
				break;
			}

			// another player's stage costs shovels and earns a friendship point for each
			if(r.remainShovel < p.useShovel)
			{
				r.error = (int)eError.NeedMoreShovel;
				return r;
			}
			r.remainShovel -= p.useShovel;
			r.friendShipPoint = p.useShovel;
			++r.totalPlayFriendStage;
			++stage._playCount;
			break;
		}

		return r;
	}

	/// <summary>
	/// Score and coins with the equipped adventurer's clear buffs (90002 coins, 90003 score, 90009
	/// pickaxes, each when its rate comes up); stars from the stage's scores; the next stage.
	/// </summary>
	protected Recv_StageClear StageClear(Packet_StageClear p)
	{
		Recv_StageClear r = new Recv_StageClear();
		r.stageID = p.stageID;
		r.score = p.score;
		r.coin = p.addCoin;

		BuffManager buffs = InstanceAvatar.Get<BuffManager>();
		if(null != buffs && eStageType.MY != (eStageType)p.stageType)
		{
			foreach(int id in new int[] { 90002, 90003, 90009 })
			{
				BaseBuff buff = buffs.GetBuff(id);
				if(null == buff || !buff.IsEnable())
				{
					continue;
				}

				r.onBuffs.Add(id);
				switch(id)
				{
				case 90002: r.coin += (int)buff.Apply(r.coin); break;
				case 90003: r.score += (int)buff.Apply(r.score); break;
				case 90009: r.getPickaxe = buff.ValueToInt; break;
				}
			}
		}

		if(p.isUserStage)
		{
			r.star = StageClearInfo.CalcuStar(r.score);
			return r;
		}

		r.star = StageClearInfo.CalcuStar(p.stageID, r.score);
		if(null == UserInfo.GetStageClearInfo(p.stageID))
		{
			r.firstClearPick = Strings.GetInt("FirstClearPick");
		}
		r.nextStageID = NextStage(p.stageID);
		return r;
	}

	/// <summary>
	/// The stage after stageID in its episode; the last stage of an episode stays (the next episode
	/// is opened with OpenEpisode, which gives its first stage).
	/// </summary>
	protected long NextStage(long stageID)
	{
		XmlBaseDoc episodes = Xml("Episode");
		foreach(int episode in episodes.GetIDInt())
		{
			int start = episodes.GetInt(episode, "StartStageID");
			int count = episodes.GetInt(episode, "StageCount");
			if(start <= stageID && stageID < start + count)
			{
				return (stageID + 1 < start + count) ? stageID + 1 : stageID;
			}
		}
		return stageID;
	}

	protected Recv_OpenEpisode OpenEpisode(Packet_OpenEpisode p)
	{
		Recv_OpenEpisode r = new Recv_OpenEpisode();
		r.nextEpisode = p.currEpisode;
		r.stageID = MyUser.LastStage;
		if(Strings.GetInt("MaxEpisode") <= p.currEpisode)
		{
			return r;
		}

		r.nextEpisode = p.currEpisode + 1;
		r.stageID = Xml("Episode").GetInt(r.nextEpisode, "StartStageID");

		// free with enough friends' help or stars; else the table's price
		bool free = Strings.GetInt("NeedHelpEpisodeOpen") <= MyUser._episodeHelps.Count
			|| Xml("Episode").GetInt(p.currEpisode, "Star") <= UserInfo.TotalHaveStar();
		r.dia = free ? 0 : Strings.GetInt("OpenEpisodeNeedDia");
		return r;
	}
	#endregion

	#region Shop
	protected Recv_BuyShopGoods BuyShopGoods(Packet_BuyShopGoods p)
	{
		XmlBaseDoc goods = Xml("ShopGoods");
		Recv_BuyShopGoods r = new Recv_BuyShopGoods();
		r.goodsIndex = p.goodsIndex;
		// real-money goods are given only for a store receipt the web server has verified (online, where
		// ItemBuyManager asks for them after the check); offline no receipt is checked, so none is given
		if("0" != goods.GetString(p.goodsIndex, "Inapp") && !Singleton<NetConfig>.Instance.IsOnline)
		{
			r.error = ErrorRefused;
		}
		else if(UserInfo.Coin < goods.GetInt(p.goodsIndex, "NeedCoin"))
		{
			r.error = (int)eError.NeedMoreCoin;
		}
		else if(UserInfo.Cash < goods.GetInt(p.goodsIndex, "NeedDia"))
		{
			r.error = (int)eError.NeedMoreDia;
		}
		return r;
	}

	/// <summary>Item Cost x count, in coins when BuyType names dirt, else in diamonds; nothing bought when short.</summary>
	protected Recv_BuyStageItem BuyStageItem(Packet_BuyStageItem p)
	{
		XmlBaseDoc items = Xml("Item");
		Recv_BuyStageItem r = new Recv_BuyStageItem();
		r.itemIndex = p.itemIndex;
		int cost = items.GetInt(p.itemIndex, "Cost") * p.count;
		if(items.GetString(p.itemIndex, "BuyType").ToLower().Contains("dirt"))
		{
			if(UserInfo.Coin < cost)
			{
				return r;
			}
			r.coin = cost;
		}
		else
		{
			if(UserInfo.Cash < cost)
			{
				return r;
			}
			r.cash = cost;
		}
		r.count = p.count;
		return r;
	}

	protected Recv_StartSlotMechine StartSlotMechine(Packet_StartSlotMechine p)
	{
		Recv_StartSlotMechine r = new Recv_StartSlotMechine();
		r.rewardIndex = p.rewardIndex;
		r.itemIndexes = new int[0];
		r.itemCounts = new int[0];
		// a free play (diaCost 0) needs one left
		if(UserInfo.Cash < p.diaCost || (0 == p.diaCost && 0 >= UserInfo.SlotMechine))
		{
			r.error = (int)eError.NeedMoreDia;
			return r;
		}

		r.diaCost = p.diaCost;
		ReadRewards(Xml("SlotMechineReward"), p.rewardIndex, out r.itemIndexes, out r.itemCounts);
		return r;
	}

	/// <summary>A reward row: ItemID and Count, ';' lists of the same length.</summary>
	protected static void ReadRewards(XmlBaseDoc xml, object row, out int[] itemIndexes, out int[] itemCounts)
	{
		string[] ids = xml.GetString(row, "ItemID").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		string[] counts = xml.GetString(row, "Count").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		int n = Math.Min(ids.Length, counts.Length);
		itemIndexes = new int[n];
		itemCounts = new int[n];
		for(int i = 0; i < n; ++i)
		{
			int.TryParse(ids[i].Trim(), out itemIndexes[i]);
			int.TryParse(counts[i].Trim(), out itemCounts[i]);
		}
	}
	#endregion

	#region Adventurer
	protected Recv_BuyAdventurer BuyAdventurer(Packet_BuyAdventurer p)
	{
		XmlBaseDoc list = Xml("AdventurerList");
		Recv_BuyAdventurer r = new Recv_BuyAdventurer();
		r.idAdventurer = p.idAdventurer;
		r.coin = list.GetInt(p.idAdventurer, "BuyCoin");
		if(0 == r.coin)
		{
			r.dia = list.GetInt(p.idAdventurer, "BuyCash");
		}
		return r;
	}

	/// <summary>The explorer's reward: the AdventurerReward row of its grade.</summary>
	protected Recv_AdventurerReceiveReward AdventurerReward(Packet_AdventurerReceiveReward p)
	{
		Recv_AdventurerReceiveReward r = new Recv_AdventurerReceiveReward();
		Adventurer adventurer = Singleton<AdventurerManager>.Instance.GetAdventurer(p.idAdventurer);
		if(null == adventurer)
		{
			r.itemIndexes = new int[0];
			r.itemCounts = new int[0];
			return r;
		}
		ReadRewards(Xml("AdventurerReward"), (int)adventurer.Grade, out r.itemIndexes, out r.itemCounts);
		return r;
	}

	/// <summary>
	/// Two owned adventurers of one grade make one of that grade's AdventurerCombine Result (the next
	/// grade) that the player does not have yet; the cost is NeedCoinAdventurerCombineG{grade}.
	/// </summary>
	protected Recv_AdventurerCombine AdventurerCombine(Packet_AdventurerCombine p)
	{
		AdventurerManager manager = Singleton<AdventurerManager>.Instance;
		Recv_AdventurerCombine r = new Recv_AdventurerCombine();
		r.idMainAdventurer = p.idMainAdventurer;
		r.idSubAdventurer = p.idSubAdventurer;

		Adventurer main = manager.GetAdventurer(p.idMainAdventurer);
		Adventurer sub = manager.GetAdventurer(p.idSubAdventurer);
		if(null == main || null == sub || main == sub || main.Grade != sub.Grade)
		{
			r.error = (int)eError.AnymoreNoneAdventurer;
			return r;
		}

		int grade = (int)main.Grade;
		int cost = Strings.GetInt("NeedCoinAdventurerCombineG" + grade);
		if(UserInfo.Coin < cost)
		{
			r.error = (int)eError.NeedMoreCoin;
			return r;
		}

		List<int> candidates = new List<int>();
		foreach(string s in Xml("AdventurerCombine").GetString(grade, "Result").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int id;
			if(int.TryParse(s.Trim(), out id) && null == manager.GetAdventurer(id))
			{
				candidates.Add(id);
			}
		}
		if(0 == candidates.Count)
		{
			r.error = (int)eError.AnymoreNoneAdventurer;
			return r;
		}

		r.idNewAdventurer = candidates[UnityEngine.Random.Range(0, candidates.Count)];
		r.dirtCoin = cost;
		return r;
	}

	protected Recv_AdventurerCollectReceiveReward AdventurerCollectReward(Packet_AdventurerCollectReceiveReward p)
	{
		XmlBaseDoc collection = Xml("AdventurerCollection");
		Recv_AdventurerCollectReceiveReward r = new Recv_AdventurerCollectReceiveReward();
		r.collectID = p.collectID;
		r.itemID = collection.GetInt(p.collectID, "RewardType");
		r.itemCount = collection.GetInt(p.collectID, "RewardValue");
		return r;
	}
	#endregion

	#region Ore
	protected Recv_BuyScientist BuyScientist()
	{
		Recv_BuyScientist r = new Recv_BuyScientist();
		r.scientistCount = Singleton<OreManager>.Instance.ScientistCount;
		int cost = Strings.GetInt("BuyScientist" + (r.scientistCount + 1));
		if(r.scientistCount < Strings.GetInt("MaxScientistCount") && cost <= UserInfo.Cash)
		{
			++r.scientistCount;
			r.diaCoin = cost;
		}
		return r;
	}

	/// <summary>
	/// RESEARCH costs the level's Price in coins; COMPLETE (finish now) the diamonds shown; RESULT
	/// gives the next level.
	/// </summary>
	protected Recv_OreResearch OreResearch(Packet_OreResearch p)
	{
		Ore ore = Singleton<OreManager>.Instance.GetOre(p.ore);
		Recv_OreResearch r = new Recv_OreResearch();
		r.ore = p.ore;
		r.state = p.state;
		r.level = (null != ore) ? ore._level : 1;
		switch(p.state)
		{
		case eOreResearchState.RESEARCH:
			r.dirtCoin = Xml("OreStudyLevel").GetInt(r.level, "Price");
			break;
		case eOreResearchState.COMPLETE:
			r.diaCoin = p.instanceCost;
			break;
		case eOreResearchState.RESULT:
			if(r.level < Xml("OreStudyLevel").Count)
			{
				++r.level;
			}
			break;
		}
		return r;
	}

	/// <summary>One of each stack (two when both are one stack) makes one of the result, for OreCombineCost coins.</summary>
	protected Recv_OreCombine OreCombine(Packet_OreCombine p)
	{
		OreManager manager = Singleton<OreManager>.Instance;
		OreItem main = manager.GetOreItem(p.mainOre);
		OreItem sub = manager.GetOreItem(p.subOre);
		Recv_OreCombine r = new Recv_OreCombine();
		r.mainOre = p.mainOre;
		r.subOre = p.subOre;
		r.mainOreCount = (null != main) ? main.count : 0;
		r.subOreCount = (null != sub) ? sub.count : 0;
		if(null == main || null == sub || UserInfo.Coin < Strings.GetInt("OreCombineCost"))
		{
			return r;
		}

		if(p.mainOre == p.subOre)
		{
			r.mainOreCount = r.subOreCount = Math.Max(0, main.count - 2);
		}
		else
		{
			r.mainOreCount = main.count - 1;
			r.subOreCount = sub.count - 1;
		}
		r.result = p.result;
		r.resultCount = 1;
		r.dirtCoin = Strings.GetInt("OreCombineCost");
		return r;
	}

	protected Recv_BuyOreInventorySlot BuyOreInventorySlot()
	{
		Recv_BuyOreInventorySlot r = new Recv_BuyOreInventorySlot();
		r.slotCount = UserInfo.OreInventorySlotCount;
		int cost = Strings.GetInt("BuyInventorySlotCost");
		if(r.slotCount < Strings.GetInt("MaxInventorySlotCount") && cost <= UserInfo.Cash)
		{
			++r.slotCount;
			r.diaCount = cost;
		}
		return r;
	}
	#endregion

	#region User stages
	/// <summary>The owner's stages (those of stageLIST when it names some), as copies.</summary>
	protected Recv_StageList StageList(Packet_StageListInfo p)
	{
		Recv_StageList r = new Recv_StageList();
		r.stageInfos = new UserStage[0];
		if(p.targetuserID != MyUser.UserID && null == MCFakeData.Instance.GetUser(p.targetuserID))
		{
			r.error = (int)eError.DontFindUser;
			return r;
		}

		List<long> wanted = new List<long>(p.stageLIST ?? new long[0]);
		List<UserStage> stages = new List<UserStage>();
		foreach(UserStage stage in MCFakeData.Instance.GetUserStages(p.targetuserID))
		{
			if(0 < wanted.Count && !wanted.Contains(stage._stageID))
			{
				continue;
			}

			UserStage copy = stage.CopyTo();
			if(p.isEmptyStageText)
			{
				copy._stageText = string.Empty;
			}
			stages.Add(copy);
		}
		r.stageInfos = stages.ToArray();
		return r;
	}

	/// <summary>A new stage (id 0) gets an id; a stage saved again keeps its likes and plays.</summary>
	protected Recv_SaveUserStage SaveUserStage(Packet_SaveUserStage p)
	{
		UserStage stage = p.userStage.CopyTo();
		stage._userID = MyUser.UserID;
		UserStage stored = (0 != stage._stageID) ? MCFakeData.Instance.GetUserStage(stage._stageID) : null;
		if(null != stored)
		{
			stage._likeCount = stored._likeCount;
			stage._playCount = stored._playCount;
		}
		else if(0 == stage._stageID)
		{
			stage._stageID = Help.HashID;
		}

		MCFakeData.Instance.AddUserStage(stage);

		Recv_SaveUserStage r = new Recv_SaveUserStage();
		r.userStage = stage.CopyTo();
		return r;
	}

	protected object DeleteUserStage(Packet_DeleteUserStage p)
	{
		UserStage stage = MCFakeData.Instance.GetUserStage(p.stageID);
		if(null != stage && stage._userID == MyUser.UserID)
		{
			MCFakeData.Instance.RemoveUserStage(p.stageID);
		}
		return p;
	}

	protected object UserStageSetPublic(Packet_UserStageSetPublic p)
	{
		UserStage stage = MCFakeData.Instance.GetUserStage(p.stageID);
		if(null != stage && stage._userID == MyUser.UserID && 0 == stage._error)
		{
			stage._isPublic = true;
		}
		return p;
	}

	protected Recv_BuyUserStageSlot BuyUserStageSlot()
	{
		Recv_BuyUserStageSlot r = new Recv_BuyUserStageSlot();
		r.slotCount = MyUser.MaxStageSlot;
		if(Strings.GetInt("MaxUserStageSlot") <= r.slotCount)
		{
			r.error = (int)eError.MaxUserStageSlot;
			return r;
		}

		int cost = Strings.GetInt("BuyUserStageSlotCost");
		if(UserInfo.Cash < cost)
		{
			r.error = (int)eError.NeedMoreDia;
			return r;
		}

		++r.slotCount;
		r.cost = cost;
		return r;
	}
	#endregion

	#region Other players
	/// <summary>The players asked for that the server knows: the local player or a local test player.</summary>
	protected Recv_UserInfo UserInfoList(Packet_UserInfo p)
	{
		List<User> users = new List<User>();
		foreach(string id in p.targetUserIdLIST ?? new string[0])
		{
			User user = (id == MyUser.UserID) ? MyUser : MCFakeData.Instance.GetUser(id);
			if(null != user)
			{
				users.Add(user);
			}
		}

		Recv_UserInfo r = new Recv_UserInfo();
		r.users = users.ToArray();
		return r;
	}

	/// <summary>Offline, the local test players are the player's friends.</summary>
	protected Recv_UserList FriendList()
	{
		Recv_UserList r = new Recv_UserList();
		r.userList = MCFakeData.Instance.allUserLIST.ConvertAll(u => u.UserID).ToArray();
		return r;
	}

	/// <summary>Players with public stages, the most liked first.</summary>
	protected Recv_UserList RecommendEditorList()
	{
		List<KeyValuePair<string, long>> editors = new List<KeyValuePair<string, long>>();
		foreach(User user in MCFakeData.Instance.allUserLIST)
		{
			long likes = 0;
			bool hasPublic = false;
			foreach(UserStage stage in MCFakeData.Instance.GetUserStages(user.UserID))
			{
				if(stage._isPublic)
				{
					hasPublic = true;
					likes += stage._likeCount;
				}
			}
			if(hasPublic)
			{
				editors.Add(new KeyValuePair<string, long>(user.UserID, likes));
			}
		}
		editors.Sort((a, b) => b.Value.CompareTo(a.Value));

		Recv_UserList r = new Recv_UserList();
		r.userList = editors.ConvertAll(e => e.Key).ToArray();
		return r;
	}

	protected Recv_UserList RandomUserList()
	{
		List<string> ids = MCFakeData.Instance.allUserLIST.ConvertAll(u => u.UserID);
		for(int i = ids.Count - 1; 0 < i; --i)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			string t = ids[i];
			ids[i] = ids[j];
			ids[j] = t;
		}

		Recv_UserList r = new Recv_UserList();
		r.userList = ids.ToArray();
		return r;
	}

	/// <summary>One pack of friendship points for one FriendShipReward row, picked at random.</summary>
	protected Recv_ReceiveFriendShipReward FriendShipReward()
	{
		Recv_ReceiveFriendShipReward r = new Recv_ReceiveFriendShipReward();
		r.friendShipPoint = MyUser.FriendshipPoint;
		r.itemIndexes = new int[0];
		r.itemCounts = new int[0];

		int pack = Strings.GetInt("FriendShipPointPack");
		XmlBaseDoc rewards = Xml("FriendShipReward");
		string[] rows = rewards.GetIDString();
		if(0 >= pack || pack > r.friendShipPoint || 0 == rows.Length)
		{
			return r;
		}

		r.friendShipPoint -= pack;
		ReadRewards(rewards, rows[UnityEngine.Random.Range(0, rows.Length)], out r.itemIndexes, out r.itemCounts);
		return r;
	}
	#endregion

	#region Mail, achievements
	protected Recv_MailReceive MailReceive(Packet_MailReceive p)
	{
		Recv_MailReceive r = new Recv_MailReceive();
		r.mailID = p.mailID;
		Mail mail = MyUser.GetMail(p.mailID);
		if(null == mail || Mail.IsExpiredMail(mail.expiredTime))
		{
			r.error = (int)eError.ExpiredTimeMail;
		}
		return r;
	}

	/// <summary>A complete, untaken achievement gives its Reward x RewardCount and comes back taken (Continue).</summary>
	protected Recv_RecieveAchieveReward AchieveReward(Packet_RecieveAchieveReward p)
	{
		Recv_RecieveAchieveReward r = new Recv_RecieveAchieveReward();
		Achievement achieve = p.achieve;
		if(null == achieve || !achieve.IsComplete || achieve.IsRewardComplete)
		{
			r.error = ErrorRefused;
			r.achieve = achieve;
			return r;
		}

		r.achieve = new Achievement();
		achieve.CopyTo(r.achieve);
		r.achieve.Continue();
		r.itemID = achieve.Reward;
		r.itemCount = achieve.RewardCount;
		return r;
	}
	#endregion
}
