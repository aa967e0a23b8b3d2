/*
 * A player record that moves data between the saved structures (BaseData, PrivateData and the
 * userStages slot array) and the working lists beside them. Loading runs through the Analisys
 * methods, called by Init for a new player or with received data, which parse the packed strings
 * and JSON into lists and, when _isMyUser is set, also feed UserInfoManager, OreManager,
 * AdventurerManager, UserStageManager and the pickaxe timers. Saving runs the other way: WriteData
 * packs the lists and, for the local player, the managers' state back into the structures, then
 * ToJson or ToSave serializes them and SaveToLocal writes the encrypted file. Because _isMyUser is
 * only set in Init, Analisys calls made before any Init leave the managers untouched.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// A player: the local one (UserInfoManager.MyUser) or another one (friends, editors). BaseData and
/// PrivateData hold what is saved and sent; the lists beside them are read from those on load and
/// written back by ToSave. The local player's clear records, stages, achievements, ores and
/// adventurers live in their managers and are gathered into the save from there.
/// </summary>
public class User
{
	/// <summary>
	/// One item id with its count; the item list is kept in this form and serialized inside
	/// ItemSave.
	/// </summary>
	[Serializable]
	public class HaveItems
	{
		public int _itemID;
		public int _itemCount;
	}

	// JsonUtility keeps a list only as a field of an object
	[Serializable]
	protected class ItemSave
	{
		/// <summary>
		/// The item list wrapped so JsonUtility can write and read it.
		/// </summary>
		public List<HaveItems> items = new List<HaveItems>();
	}

	/// <summary>
	/// The same kind of wrapper as ItemSave, holding the mail list.
	/// </summary>
	[Serializable]
	protected class MailSave
	{
		public List<Mail> mails = new List<Mail>();
	}

	/// <summary>
	/// The same kind of wrapper again, holding the achievement list.
	/// </summary>
	[Serializable]
	protected class AchievementSave
	{
		public List<Achievement> achievements = new List<Achievement>();
	}

	/// <summary>
	/// Decides whether loading and saving also go through the singleton managers; it is set only in
	/// Init.
	/// </summary>
	protected bool _isMyUser = false;

	public string UserID { get; set; }
	public stUserBaseData BaseData { get; set; }
	public stPrivateUserData PrivateData { get; set; }
	/// <summary>
	/// One entry per stage slot; WriteData puts a stage with slot n at index n - 1.
	/// </summary>
	public stUserStage[] userStages = new stUserStage[0];

	public List<HaveItems> _haveItems = new List<HaveItems>();
	public List<Mail> _mailLIST = new List<Mail>();
	/// <summary>
	/// Ids of mails removed from _mailLIST, so AddMail refuses a mail with the same id later.
	/// </summary>
	public List<string> _removedMailLIST = new List<string>();
	public List<Achievement> _achievement = new List<Achievement>();
	// best score of stage i + 1 at [i]; 0 = not cleared
	public List<int> _stageScores = new List<int>();
	public List<long> _myStageIDLIST = new List<long>();
	public List<string> _friendLIST = new List<string>();
	public List<string> _episodeHelps = new List<string>();
	public List<string> _sendedEpisodeReqUserLIST = new List<string>();
	public List<string> _currSendedEpisodeReqUserLIST = new List<string>();
	/// <summary>
	/// Kept only in this object and the GameSave written by ToSave, not in BaseData or PrivateData.
	/// </summary>
	public long _nextReqEpisodeTime = 0;
	// "userID,stageID" of the user stages played and liked since the last upload
	public List<string> _userStagePlayLIST = new List<string>();
	public List<string> _userStageLikeLIST = new List<string>();
	public int _totalPlayFriendStage = 0;
	public int _totalPlayMyStage = 0;
	/// <summary>
	/// Friend user id to UTC ticks; PrivateData stores it as "id,ticks" pairs joined by ';'.
	/// </summary>
	protected Dictionary<string, long> _sendPickaxeTimes = new Dictionary<string, long>();

	/// <summary>
	/// Starts with empty records so the properties below can be read before any load.
	/// </summary>
	public User()
	{
		UserID = string.Empty;
		BaseData = new stUserBaseData();
		PrivateData = new stPrivateUserData();
	}

	#region Profile and progress
	/// <summary>
	/// These properties read and write BaseData or PrivateData directly, so they follow whichever
	/// record an Analisys call last assigned.
	/// </summary>
	public string NickName
	{
		get { return BaseData.nickName; }
		set { BaseData.nickName = value; }
	}

	public long LastStage
	{
		get { return BaseData.lastStage; }
		set { BaseData.lastStage = value; }
	}

	public int MaxStageSlot
	{
		get { return BaseData.maxStageSlot; }
		set { BaseData.maxStageSlot = value; }
	}

	public int Episode
	{
		get { return PrivateData.episode; }
		set { PrivateData.episode = value; }
	}

	public int Daily
	{
		get { return PrivateData.daily; }
		set { PrivateData.daily = value; }
	}

	public string DayConnect
	{
		get { return PrivateData.dayConnect; }
		set { PrivateData.dayConnect = value; }
	}

	public int tutorial
	{
		get { return PrivateData.tutorial; }
		set { PrivateData.tutorial = value; }
	}

	public int mainTutorial
	{
		get { return PrivateData.mainTutorial; }
		set { PrivateData.mainTutorial = value; }
	}

	public int slotMechine
	{
		get { return PrivateData.slotMechine; }
		set { PrivateData.slotMechine = value; }
	}

	public int FriendshipPoint
	{
		get { return PrivateData.friendshipPoint; }
		set { PrivateData.friendshipPoint = value; }
	}

	/// <summary>
	/// Where the player is on the map: the highest stage cleared, or LastStage when that is further.
	/// </summary>
	public long CalcuLastStage
	{
		get
		{
			long last = 0;
			// Takes the last index with a positive score; e.g. scores [500, 0, 300] give 3, and
			// with LastStage 5 the result is 5.
			for(int i = 0; i < _stageScores.Count; ++i)
			{
				if(0 < _stageScores[i])
				{
					last = i + 1;
				}
			}
			return last < LastStage ? LastStage : last;
		}
	}

	public StageClearInfo GetClearInfo(long stageID)
	{
		// Stage 0, a stage beyond the list, or a stored score of 0 all count as not cleared and
		// give null.
		if(stageID < 1 || stageID > _stageScores.Count || 0 >= _stageScores[(int)stageID - 1])
		{
			return null;
		}

		StageClearInfo info = new StageClearInfo();
		info.userId = UserID;
		info.ID = stageID;
		info.BestScore = _stageScores[(int)stageID - 1];
		return info;
	}

	public List<StageClearInfo> getClearInfos
	{
		get
		{
			// One info per cleared stage, in stage order; uncleared stages are left out.
			List<StageClearInfo> infos = new List<StageClearInfo>();
			for(int i = 0; i < _stageScores.Count; ++i)
			{
				StageClearInfo info = GetClearInfo(i + 1);
				if(null != info)
				{
					infos.Add(info);
				}
			}
			return infos;
		}
	}
	#endregion

	#region Items
	public int GetItem(int itemID)
	{
		// Linear search over the list; an item not held reads as 0.
		foreach(HaveItems item in _haveItems)
		{
			if(item._itemID == itemID)
			{
				return item._itemCount;
			}
		}
		return 0;
	}

	public void SetItem(int itemID, int count)
	{
		// Updates the first entry with that id, or appends a new one when none exists.
		foreach(HaveItems item in _haveItems)
		{
			if(item._itemID == itemID)
			{
				item._itemCount = count;
				return;
			}
		}

		HaveItems add = new HaveItems();
		add._itemID = itemID;
		add._itemCount = count;
		_haveItems.Add(add);
	}

	public void ItemFromJson(string json)
	{
		// Cleared first, so empty or null JSON leaves the player with no items.
		_haveItems.Clear();
		if(string.IsNullOrEmpty(json))
		{
			return;
		}

		ItemSave save = JsonUtility.FromJson<ItemSave>(json);
		if(null != save && null != save.items)
		{
			_haveItems.AddRange(save.items);
		}
	}

	protected string ItemToJson()
	{
		ItemSave save = new ItemSave();
		save.items.AddRange(_haveItems);
		return JsonUtility.ToJson(save);
	}
	#endregion

	#region Mail
	/// <summary>
	/// A mail without an id gets one; one already here or already removed is not added again.
	/// </summary>
	public void AddMail(Mail mail)
	{
		if(null == mail)
		{
			return;
		}

		if(string.IsNullOrEmpty(mail.mailID))
		{
			// The generated id is UserID followed by Help.HashID.
			mail.mailID = UserID + Help.HashID;
		}

		// Skips a mail already held or already removed, so the same id is never listed twice.
		if(_removedMailLIST.Contains(mail.mailID) || null != GetMail(mail.mailID))
		{
			return;
		}

		_mailLIST.Add(mail);
	}

	public Mail GetMail(string mailID)
	{
		return _mailLIST.Find(m => m.mailID == mailID);
	}

	public void RemoveMail(string mailID)
	{
		// Only an id that was actually held is recorded as removed, and only once.
		if(0 < _mailLIST.RemoveAll(m => m.mailID == mailID) && !_removedMailLIST.Contains(mailID))
		{
			_removedMailLIST.Add(mailID);
		}
	}
	#endregion

	#region Friends
	public void AddSendFriendPickaxeTime(string userID, long ticks)
	{
		// A later time for the same friend replaces the earlier one.
		_sendPickaxeTimes[userID] = ticks;
	}

	/// <summary>UTC ticks from which a pickaxe may be sent to that friend again (0 = any time).</summary>
	public long GetSendFriendPickaxeTime(string userID)
	{
		long ticks;
		// A null id returns 0 without a lookup, since a Dictionary throws on a null key.
		return (null != userID && _sendPickaxeTimes.TryGetValue(userID, out ticks)) ? ticks : 0;
	}

	public bool IsEnableSendPickaxe(string userID)
	{
		// A friend never sent to has 0 ticks, which is always at or before now, so sending is
		// allowed.
		return GetSendFriendPickaxeTime(userID) <= DateTime.UtcNow.Ticks;
	}
	#endregion

	#region User stages played and liked
	/// <summary>
	/// Likes a user stage once; returns that stage's like count.
	/// </summary>
	public int AddUserStageLike(string userID, long stageID)
	{
		UserStage stage = Singleton<UserStageManager>.Instance.GetStage(stageID);
		string key = userID + "," + stageID;
		// The key is recorded even when the stage is not loaded; the stage's count then stays
		// unchanged and 0 is returned.
		if(!_userStageLikeLIST.Contains(key))
		{
			_userStageLikeLIST.Add(key);
			if(null != stage)
			{
				++stage._likeCount;
			}
		}
		return (null != stage) ? (int)stage._likeCount : 0;
	}

	public void AddUserStagePlay(string userID, long stageID)
	{
		// Every play is recorded, so the same stage can appear several times.
		_userStagePlayLIST.Add(userID + "," + stageID);
		UserStage stage = Singleton<UserStageManager>.Instance.GetStage(stageID);
		if(null != stage)
		{
			++stage._playCount;
		}
	}

	public void UserStagePlayFromJson(string text)
	{
		// Despite the name, reads the ';'-separated text ToSave writes, not JSON.
		_userStagePlayLIST = SplitList(text);
	}

	public void UserStageLikeFromJson(string text)
	{
		_userStageLikeLIST = SplitList(text);
	}

	protected static List<string> SplitList(string text)
	{
		List<string> list = new List<string>();
		if(!string.IsNullOrEmpty(text))
		{
			// Empty entries are dropped, so "a;;b" gives two entries.
			list.AddRange(text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
		}
		return list;
	}
	#endregion

	#region New player
	/// <summary>
	/// Starts a new player from the start values. The local player (isMyUser) keeps its clear records,
	/// stages, achievements, ores and adventurers in their managers, which loading fills.
	/// </summary>
	public void Init(bool isMyUser)
	{
		// Must be set before the Analisys calls below, which decide by it whether to feed the
		// managers.
		_isMyUser = isMyUser;

		stUserBaseData baseData = new stUserBaseData();
		stPrivateUserData privateData = new stPrivateUserData();
		SetInit(baseData);
		SetInit(privateData);
		// The local player gets MaxUserStageSlot empty slots; any other player gets none.
		stUserStage[] stages = new stUserStage[isMyUser ? Singleton<StringData>.Instance.GetInt("MaxUserStageSlot") : 0];
		SetInit(stages);

		// Clears the lists the Analisys calls do not rebuild, so nothing carries over from an
		// earlier player.
		_removedMailLIST.Clear();
		_sendedEpisodeReqUserLIST.Clear();
		_currSendedEpisodeReqUserLIST.Clear();
		_nextReqEpisodeTime = 0;
		_userStagePlayLIST.Clear();
		_userStageLikeLIST.Clear();

		// Each Analisys call replaces the current record with the fresh start values and rebuilds
		// its lists from them.
		AnalisysBaseData(baseData);
		AnalisysPrivateData(privateData);
		AnalisysMyStageData(stages);
	}

	public static void SetInit(stUserBaseData data)
	{
		data.userId = string.Empty;
		data.nickName = string.Empty;
		data.facebookId = string.Empty;
		// A new player stands on stage 1.
		data.lastStage = 1;
		data.stageScores = string.Empty;
		data.myStageIDs = new long[0];
		data.maxStageSlot = Singleton<StringData>.Instance.GetInt("StartUserStageSlot");
	}

	public static void SetInit(stPrivateUserData data)
	{
		StringData stringData = Singleton<StringData>.Instance;
		ItemSave items = new ItemSave();
		// Each item id is paired by index with the StringData key for its start count; the loop
		// runs over startItems, so both arrays must stay the same length.
		int[] startItems = { 1000001, 1000002, 1000003, 1000005 };
		string[] startKeys = { "StartDirtCoin", "StartDiaCoin", "StartPick", "StartShovel" };
		for(int i = 0; i < startItems.Length; ++i)
		{
			HaveItems item = new HaveItems();
			item._itemID = startItems[i];
			item._itemCount = stringData.GetInt(startKeys[i]);
			items.items.Add(item);
		}

		// Stored as JSON in the same ItemSave form ItemFromJson reads.
		data.items = JsonUtility.ToJson(items);
		data.episode = 1;
		data.daily = 0;
		data.dayConnect = string.Empty;
		data.tutorial = 0;
		data.mainTutorial = 0;
		data.slotMechine = stringData.GetInt("StartSlotMechine");
		data.friendshipPoint = 0;
		data.nextPickaxeTime = 0;
		data.freePickaxeTime = 0;
		data.oreInventoryCount = stringData.GetInt("StartInventorySlotCount");
		data.userStageGainCoin = 0;
		data.prePlayedUserStagePoint = 0;
		data.updateTime = 0;
		data.totalPlayFriendStage = 0;
		data.totalPlayMyStage = 0;
		data.mails = string.Empty;
		data.achievements = string.Empty;
		data.ores = string.Empty;
		data.adventurers = string.Empty;
		data.friends = new string[0];
		data.episodeHelps = new string[0];
		data.sendPickaxeTimes = string.Empty;
	}

	/// <summary>Empty slots 1..n.</summary>
	public static void SetInit(stUserStage[] stages)
	{
		// Slot numbers are 1-based: index 0 is slot 1.
		for(int i = 0; i < stages.Length; ++i)
		{
			stUserStage stage = new stUserStage();
			stage.id = 0;
			stage.userId = string.Empty;
			stage.slot = i + 1;
			stage.stageData = string.Empty;
			stages[i] = stage;
		}
	}
	#endregion

	#region Loading
	public void AnalisysBaseData(stUserBaseData data)
	{
		if(null == data)
		{
			return;
		}

		BaseData = data;
		if(!string.IsNullOrEmpty(data.userId))
		{
			UserID = data.userId;
		}

		_stageScores.Clear();
		// Reads "stageID,score" pairs split by ';'; a pair with fewer than two parts, unparsable
		// numbers or a stage id below 1 is skipped.
		foreach(string pair in SplitList(data.stageScores))
		{
			string[] v = pair.Split(',');
			long stageID;
			int score;
			if(2 > v.Length || !long.TryParse(v[0], out stageID) || !int.TryParse(v[1], out score) || 1 > stageID)
			{
				continue;
			}

			// story stages only (the clear of a user stage is recorded under the user stage's id)
			if(!string.IsNullOrEmpty(Singleton<XmlManager>.Instance.GetXml("StageMapInfo").GetString(stageID, "Path")))
			{
				// Pads with zeros up to the stage; e.g. "3,120" on an empty list gives [0, 0,
				// 120].
				while(_stageScores.Count < stageID)
				{
					_stageScores.Add(0);
				}
				_stageScores[(int)stageID - 1] = score;
			}

			// Every valid pair, story stage or not, is passed to UserInfoManager for the local
			// player.
			if(_isMyUser)
			{
				StageClearInfo info = new StageClearInfo();
				info.ID = stageID;
				info.BestScore = score;
				Singleton<UserInfoManager>.Instance.AddStageClear(info);
			}
		}

		_myStageIDLIST.Clear();
		if(null != data.myStageIDs)
		{
			_myStageIDLIST.AddRange(data.myStageIDs);
		}
	}

	public void AnalisysPrivateData(stPrivateUserData data)
	{
		if(null == data)
		{
			return;
		}

		PrivateData = data;
		// Rebuilds _haveItems from the items JSON.
		ItemFromJson(data.items);

		_mailLIST.Clear();
		if(!string.IsNullOrEmpty(data.mails))
		{
			// Mails and achievements are JSON in the wrapper classes above; empty text leaves the
			// list empty.
			_mailLIST.AddRange(JsonUtility.FromJson<MailSave>(data.mails).mails);
		}

		_achievement.Clear();
		if(!string.IsNullOrEmpty(data.achievements))
		{
			_achievement.AddRange(JsonUtility.FromJson<AchievementSave>(data.achievements).achievements);
		}

		// Null arrays become empty lists; the lists are new copies of the arrays.
		_friendLIST = new List<string>(data.friends ?? new string[0]);
		_episodeHelps = new List<string>(data.episodeHelps ?? new string[0]);
		_totalPlayFriendStage = data.totalPlayFriendStage;
		_totalPlayMyStage = data.totalPlayMyStage;

		_sendPickaxeTimes.Clear();
		// Pairs without exactly two parts, or with unparsable ticks, are skipped.
		foreach(string pair in SplitList(data.sendPickaxeTimes))
		{
			string[] v = pair.Split(',');
			long ticks;
			if(2 == v.Length && long.TryParse(v[1], out ticks))
			{
				_sendPickaxeTimes[v[0]] = ticks;
			}
		}

		if(_isMyUser)
		{
			if(0 < _achievement.Count)
			{
				Singleton<UserInfoManager>.Instance.ApplyAchievement();
			}
			Singleton<OreManager>.Instance.FromJson(data.ores);
			Singleton<AdventurerManager>.Instance.FromJson(data.adventurers);
			// the refill times saved (UserInfoManager.PickAxe, ItemReceive): pickaxes due while away come now
			if(0 != data.nextPickaxeTime)
			{
				// Saved values are DateTime ticks; 0 means no time saved and leaves the timer as
				// it is.
				PickAxeTimer.Instance.TargetDT = new System.DateTime(data.nextPickaxeTime);
			}
			if(0 != data.freePickaxeTime)
			{
				FreePickaxeTimer.Instance.TargetDT = new System.DateTime(data.freePickaxeTime);
			}
		}
	}

	/// <summary>
	/// The player's stage slots: each made stage goes to UserStageManager (and to the offline
	/// server's store) and into _myStageIDLIST.
	/// </summary>
	public void AnalisysMyStageData(stUserStage[] stages)
	{
		// A null array becomes empty, so WriteData and later loops can iterate it.
		userStages = stages ?? new stUserStage[0];
		foreach(stUserStage s in userStages)
		{
			// Empty slots (no id or no stage text) are skipped.
			if(null == s || 0 == s.id || string.IsNullOrEmpty(s.stageData))
			{
				continue;
			}

			// The stage comes from its JSON, but its like and play counts come from the slot's
			// fields.
			UserStage userStage = JsonUtility.FromJson<UserStage>(s.stageData);
			userStage._likeCount = s.likeCnt;
			userStage._playCount = s.playCnt;
			if(_isMyUser)
			{
				Singleton<UserStageManager>.Instance.SetUserStage(userStage);
				// A copy goes to MCFakeData, separate from the instance held by UserStageManager.
				MCFakeData.Instance.AddUserStage(userStage.CopyTo());
			}

			// Avoids duplicating ids already read from BaseData.myStageIDs.
			if(!_myStageIDLIST.Contains(s.id))
			{
				_myStageIDLIST.Add(s.id);
			}
		}
	}
	#endregion

	#region Saving
	/// <summary>
	/// Writes the lists (and, for the local player, the managers' state) back into BaseData and PrivateData.
	/// </summary>
	protected void WriteData()
	{
		if(_isMyUser)
		{
			// For the local player the managers are the source of truth, so their state overwrites
			// the stored strings.
			UserInfoManager userInfo = Singleton<UserInfoManager>.Instance;
			BaseData.stageScores = userInfo.ClearStageToJson();
			PrivateData.ores = Singleton<OreManager>.Instance.ToJson();
			PrivateData.adventurers = Singleton<AdventurerManager>.Instance.ToJson();

			// the made stages go to the slot they were made in
			foreach(stUserStage s in userStages)
			{
				if(null == s)
				{
					continue;
				}
				// Every slot is emptied first, so a stage no longer in UserStageManager leaves an
				// empty slot.
				s.id = 0;
				s.userId = string.Empty;
				s.likeCnt = 0;
				s.playCnt = 0;
				s.stageData = string.Empty;
			}
			foreach(UserStage stage in Singleton<UserStageManager>.Instance.UserStageLIST.Values)
			{
				// Skips stages of other users and slots out of range; e.g. with 3 slots a stage in
				// slot 4 is not saved.
				if(stage._userID != UserID || 1 > stage._stageSlot || userStages.Length < stage._stageSlot)
				{
					continue;
				}

				// A null slot entry is created in place before it is filled.
				stUserStage s = userStages[stage._stageSlot - 1] ?? (userStages[stage._stageSlot - 1] = new stUserStage());
				s.slot = stage._stageSlot;
				s.id = stage._stageID;
				s.userId = stage._userID;
				s.likeCnt = stage._likeCount;
				s.playCnt = stage._playCount;
				s.stageData = JsonUtility.ToJson(stage);
			}
		}

		// Writes UserID back, so a save always carries the current id.
		BaseData.userId = UserID;
		BaseData.myStageIDs = _myStageIDLIST.ToArray();

		PrivateData.items = ItemToJson();
		MailSave mails = new MailSave();
		mails.mails.AddRange(_mailLIST);
		PrivateData.mails = JsonUtility.ToJson(mails);
		AchievementSave achievements = new AchievementSave();
		achievements.achievements.AddRange(_achievement);
		PrivateData.achievements = JsonUtility.ToJson(achievements);
		PrivateData.friends = _friendLIST.ToArray();
		PrivateData.episodeHelps = _episodeHelps.ToArray();
		PrivateData.totalPlayFriendStage = _totalPlayFriendStage;
		PrivateData.totalPlayMyStage = _totalPlayMyStage;

		// Rebuilt as "id,ticks" pairs joined by ';', the form AnalisysPrivateData reads.
		List<string> times = new List<string>();
		foreach(KeyValuePair<string, long> pair in _sendPickaxeTimes)
		{
			times.Add(pair.Key + "," + pair.Value);
		}
		PrivateData.sendPickaxeTimes = string.Join(";", times.ToArray());
		// Stamped with the current UTC ticks on every write.
		PrivateData.updateTime = DateTime.UtcNow.Ticks;
	}

	/// <summary>The player's base data as JSON.</summary>
	public string ToJson()
	{
		// WriteData runs first so BaseData is current; it also rewrites PrivateData as a side
		// effect.
		WriteData();
		return JsonUtility.ToJson(BaseData);
	}

	/// <summary>The whole save (a GameSave) as JSON text.</summary>
	public string ToSave()
	{
		// Packs everything first so the structures placed in the save are current.
		WriteData();

		GameSave save = new GameSave();
		save.baseData = BaseData;
		save.privateData = PrivateData;
		save.userStages = userStages;
		// The lists go in as copies.
		save.removedMailLIST = new List<string>(_removedMailLIST);
		save.userStagePlay = string.Join(";", _userStagePlayLIST.ToArray());
		save.userStageLike = string.Join(";", _userStageLikeLIST.ToArray());
		save.sendedEpisodeReqUserLIST = new List<string>(_sendedEpisodeReqUserLIST);
		save.currSendedEpisodeReqUserLIST = new List<string>(_currSendedEpisodeReqUserLIST);
		save.nextReqEpisodeTime = _nextReqEpisodeTime;
		if(_isMyUser)
		{
			// Clones of the manager's arrays; only the local player's save carries them.
			save.freeAdsTimes = (long[])Singleton<UserInfoManager>.Instance.FreeAdsTimes.Clone();
			save.googleAchievements = (int[])Singleton<UserInfoManager>.Instance.GoogleAchievements.Clone();
		}

		return JsonUtility.ToJson(save);
	}

	public GameSave FromSave(string text)
	{
		// Only parses the text; nothing is applied to this user.
		return JsonUtility.FromJson<GameSave>(text);
	}

	protected static string SavePath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	/// <summary>
	/// Saves ToSave() (BinaryFormatter, DES with Static's key) to path, by default the save file under
	/// persistentDataPath.
	/// </summary>
	public void SaveToLocal(string path = "")
	{
		if(string.IsNullOrEmpty(path))
		{
			// With no path given, the new save file name under persistentDataPath is used.
			path = SavePath(Static._newSaveFileName);
		}

		Help.SaveSerialize(path, ToSave(), Singleton<Static>.Instance.SKey);
	}

	/// <summary>The saved text, or empty when there is no save (or it cannot be read).</summary>
	public string LoadFromLocal()
	{
		string path = SavePath(Static._newSaveFileName);
		if(!File.Exists(path))
		{
			return string.Empty;
		}

		try
		{
			// A result that is not a string reads as empty, like a missing save.
			return Help.LoadSerialize(path, Singleton<Static>.Instance.SKey) as string ?? string.Empty;
		}
		catch(Exception e)
		{
			// Any read failure is logged and treated as having no save.
			Debug.LogWarning("save not read: " + e.Message);
			return string.Empty;
		}
	}

	public static void DeleteSave()
	{
		// Deletes the save under both the new and the old file name, whichever exist.
		foreach(string fileName in new string[] { Static._newSaveFileName, Static._oldSaveFileName })
		{
			string path = SavePath(fileName);
			if(File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}
	#endregion
}
