using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The offline server's data: the local test player (_myUser), the other local players that the
/// friend and editor lists show (allUserLIST, some with stages of their own), and every user stage
/// the offline server keeps (its own copies, apart from the client's UserStageManager).
/// </summary>
public class MCFakeData : Singleton<MCFakeData>
{
	/// <summary>The local test player's record on the offline server.</summary>
	public class LocalTestUser : User
	{
		public string _localTestUserID = "LocalTestUser";
	}

	// the other players: nick, last stage, user stages made from these story stages (slots 1..)
	protected static readonly string[] _fakeNicks = { "Digger", "Rocky", "Goldie", "Pebble" };
	protected static readonly long[] _fakeLastStages = { 3, 6, 9, 12 };
	protected static readonly long[][] _fakeStageSources = { new long[] { 1, 2 }, new long[0], new long[] { 3 }, new long[0] };

	public LocalTestUser _myUser;
	public List<User> allUserLIST = new List<User>();

	protected SortedDictionary<long, UserStage> _userStageLIST = new SortedDictionary<long, UserStage>();
	// story stage whose file a fake player's stage is made from (read when first asked for)
	protected Dictionary<long, long> _fakeStageSource = new Dictionary<long, long>();

	public MCFakeData()
	{
		// registered first: the mails below reach the player through UserInfoManager, which makes this data
		_instance = this;
		StringData stringData = Singleton<StringData>.Instance;

		_myUser = new LocalTestUser();
		_myUser.Init(false);
		_myUser.UserID = _myUser._localTestUserID;
		_myUser.NickName = _myUser._localTestUserID;
		_myUser.MaxStageSlot = stringData.GetInt("StartUserStageSlot");
		_myUser.Episode = stringData.GetInt("TestStartEpisode");
		_myUser.LastStage = stringData.GetInt("TestStartStage");
		_myUser.mainTutorial = stringData.GetInt("TestMainTutorial");
		for(int i = 1001; i < 1011; i++)
		{
			_myUser.SetItem(i, stringData.GetInt("TestItem_" + i));
		}

		for(int n = 0; n < _fakeNicks.Length; ++n)
		{
			User user = new User();
			user.Init(false);
			user.UserID = string.Format("FakeUser{0:00}", n + 1);
			user.NickName = _fakeNicks[n];
			user.BaseData.facebookId = "fb" + user.UserID;
			user.LastStage = _fakeLastStages[n];
			user.MaxStageSlot = Mathf.Max(stringData.GetInt("StartUserStageSlot"), _fakeStageSources[n].Length);
			// cleared every stage before the last one, with a score that grows per stage and per player
			for(int s = 1; s < user.LastStage; ++s)
			{
				user._stageScores.Add(1000 * s + 250 * n);
			}

			for(int slot = 0; slot < _fakeStageSources[n].Length; ++slot)
			{
				UserStage stage = new UserStage();
				stage._stageID = 900000 + 10 * (n + 1) + slot + 1;
				stage._userID = user.UserID;
				stage._stageSlot = slot + 1;
				stage._fileName = string.Format("{0}_us{1}", user.UserID, stage._stageSlot);
				stage._isPublic = true;
				stage._likeCount = 3 * (n + 1) + slot;
				stage._playCount = 10 * (n + 1) + slot;
				_fakeStageSource[stage._stageID] = _fakeStageSources[n][slot];
				AddUserStage(stage);
				user._myStageIDLIST.Add(stage._stageID);
			}

			allUserLIST.Add(user);
		}

		MailTestMails(Singleton<UserInfoManager>.Instance.MyUser);
	}

	/// <summary>
	/// The local player's mailbox on a first start (the save keeps what is left of it): the other players'
	/// gifts and episode mails (help asked for and help given with episode 2), an operator's gift, and a gift
	/// that has expired. Ids and times are fixed, so a mail taken once does not come back and runs repeat.
	/// </summary>
	protected void MailTestMails(User me)
	{
		// fixed expiry times (a row of the mail box is named after its mail's), one a day from 2030-01-01; one long past
		long day = 86400000L;
		long later = Help.GetRawTimestamp(new System.DateTime(2030, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)) - day;
		long gone = Help.GetRawTimestamp(new System.DateTime(2020, 1, 1, 0, 0, 0, System.DateTimeKind.Utc));
		object[][] mails =
		{
			new object[] { "FakeUser01", eMailType.ITEM, 1000003, 1, "A pickaxe for you!", later },
			new object[] { "FakeUser02", eMailType.ITEM, 1000001, 200, "Some coins for the road.", later },
			new object[] { "FakeUser03", eMailType.EPISODE_REQ, 2, 0, "Episode", later },
			new object[] { "FakeUser04", eMailType.EPISODE_RESP, 2, 0, "Episode", later },
			new object[] { "op_event", eMailType.SYSTEM, 1000002, 3, "A gift from the team.", later },
			new object[] { "FakeUser02", eMailType.ITEM, 1000002, 5, "Gems, if you are quick.", gone },
		};
		for(int i = 0; i < mails.Length; ++i)
		{
			string sender = (string)mails[i][0];
			User from = GetUser(sender);
			me.AddMail(Mail.CreateMail(sender, (null != from) ? from.NickName : "The team", me.UserID, (eMailType)mails[i][1], "testmail" + (i + 1),
				(int)mails[i][2], (int)mails[i][3], (string)mails[i][4], (long)mails[i][5] + (i + 1) * day, Static._createMailIdenty));
		}
	}

	public static MCFakeData Create()
	{
		return Instance;
	}

	public User GetUser(string userID)
	{
		return allUserLIST.Find(u => u.UserID == userID);
	}

	/// <summary>Online: the game server's other accounts with public stages join the players, their stages the stages kept.</summary>
	public void AddEditors(respStageEditors resp)
	{
		foreach(stUserBaseData data in resp.datas ?? new stUserBaseData[0])
		{
			User user = new User();
			user.Init(false);
			user.AnalisysBaseData(data);
			allUserLIST.RemoveAll(u => u.UserID == user.UserID);
			allUserLIST.Add(user);
		}
		foreach(stUserStage s in resp.userStages ?? new stUserStage[0])
		{
			UserStage stage = JsonUtility.FromJson<UserStage>(s.stageData);
			stage._likeCount = s.likeCnt;
			stage._playCount = s.playCnt;
			AddUserStage(stage);
		}
	}

	/// <summary>Keeps (or replaces) a user stage on the offline server.</summary>
	public void AddUserStage(UserStage userStage)
	{
		_userStageLIST[userStage._stageID] = userStage;
	}

	public void RemoveUserStage(long stageID)
	{
		_userStageLIST.Remove(stageID);
	}

	public UserStage GetUserStage(long stageID)
	{
		UserStage stage;
		if(!_userStageLIST.TryGetValue(stageID, out stage))
		{
			return null;
		}

		// a fake player's stage is the text of a story stage, read when first asked for
		long source;
		if(!stage.IsCreated() && _fakeStageSource.TryGetValue(stageID, out source))
		{
			string path = Singleton<XmlManager>.Instance.GetXml("StageMapInfo").GetString(source, "Path");
			TextAsset asset = string.IsNullOrEmpty(path) ? null : Singleton<ResourceLoader>.Instance.GetAsset<TextAsset>(path, false);
			if(null != asset)
			{
				stage._stageText = asset.text;
			}
		}
		return stage;
	}

	public List<UserStage> GetUserStages(string userID)
	{
		List<UserStage> stages = new List<UserStage>();
		foreach(long id in new List<long>(_userStageLIST.Keys))
		{
			if(_userStageLIST[id]._userID == userID)
			{
				stages.Add(GetUserStage(id));
			}
		}
		return stages;
	}
}
