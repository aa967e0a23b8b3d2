/*
 * Holds the current player's profile and the player data the rest of the game reads. That covers
 * currencies and refillable resources stored as item counts on MyUser, stage clear records, known
 * users, friends and Facebook users. Currency properties go through MyUser.GetItem and SetItem
 * with fixed item IDs. The resource setters also start refill timers and clamp to caps read from
 * StringData or the Item XML. Stage records are merged by ID in AddStageClear and then read by the
 * star, score and ranking helpers. When offline, the constructor fills everything with test values
 * and fake users before reading the caps.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserInfoManager : Singleton<UserInfoManager>
{
    /// <summary>
    /// Only consulted offline. When true, the constructor also takes the starting episode, stage
    /// and tutorial values from StringData.
    /// </summary>
    protected bool _isTest = true;

    protected long[] _adsFreeTimes = new long[5];
    protected int[] _googleAchievements = new int[3];

    /// <summary>
    /// Friends keyed by UserID. AddFriend also puts each one in UserLIST, so GetUser can find
    /// friends too.
    /// </summary>
    protected Dictionary<string, User> _friendLIST = new Dictionary<string, User>();
    public User MyUser{get;set;}
    public Dictionary<string, User> UserLIST{get;set;}
    public Dictionary<string, FBUser> FBUserLIST{get; set;}
    protected Dictionary<string, FBUser> NoneFBUserLIST{ get; set; }
    /// <summary>
    /// Clear records keyed by stage ID. AddStageClear keeps one record per ID and merges repeats
    /// into it.
    /// </summary>
    protected Dictionary<long, StageClearInfo> _stageClearInfo = new Dictionary<long, StageClearInfo>();

    public UserInfoManager()
    {
        // Assigned before anything else, so code reached during construction through Instance gets
        // this object. One example is AddStageClear, which reads Instance.MyUser.
        _instance = this;

        MyUser = new User();
        UserLIST = new Dictionary<string, User>();
        FBUserLIST = new Dictionary<string, FBUser>();
        NoneFBUserLIST = new Dictionary<string, FBUser>();

        MyUser.Init(true);

        if (!NetConfig.Instance.IsOnline)
        {
            //아이템 초기화
            for (int i = 1001; i < 1011; i++)
            {
                // Item IDs 1001 to 1010 each take their starting count from a StringData key built
                // from the ID. For example, ID 1003 reads "TestItem_1003".
                int v = Singleton<StringData>.Instance.GetInt("TestItem_" + i);
                MyUser.SetItem(i, v);
            }

            //인벤토리 아이템 초기화
            for (int i = 0; i < MyUser._haveItems.Count; i++)
            {
                User.HaveItems v = MyUser._haveItems[i];
                MyUser.SetItem(v._itemID, v._itemCount);
            }

            if (_isTest)
            {
                //시작 에피소드 스테이지
                MyUser.Episode = Singleton<StringData>.Instance.GetInt("TestStartEpisode");
                //시작 스테이지
                MyUser.LastStage = Singleton<StringData>.Instance.GetInt("TestStartStage");
                MyUser.mainTutorial = Singleton<StringData>.Instance.GetInt("TestMainTutorial");
            }

            ApplyAchievement();
            //Fake 데이터 생성
            MCFakeData.Create();

            //친구 추가
            foreach (User item in MCFakeData.Instance.allUserLIST)
            {
                AddUser(item);
            }

            // Builds fake clear records for stages 1 up to TestLastClearStage. A count of 0 or
            // less adds none.
            int count = Singleton<StringData>.Instance.GetInt("TestLastClearStage");
            for (int i = 0; i < count; i++)
            {
                StageClearInfo v = new StageClearInfo();
                v.ID = i + 1;
                // The score comes from _stageScores at the same index when one exists, and is 100
                // otherwise. With three stored scores and a count of 5, stages 4 and 5 get 100.
                v.BestScore = i < MyUser._stageScores.Count ? MyUser._stageScores[i] : 100;
                v.Star = StageClearInfo.CalcuStar(v.ID, v.BestScore);
                v.Updated = false;

                // AddStageClear recomputes the star with UpdateStar and marks the record Updated.
                AddStageClear(v);
            }

            //테스트용 초기 데이터 셋팅
            MyUser.SetItem(1000001, Singleton<StringData>.Instance.GetInt("StartDirtCoin"));
            MyUser.SetItem(1000002, Singleton<StringData>.Instance.GetInt("StartDiaCoin"));
            MyUser.SetItem(1000003, Singleton<StringData>.Instance.GetInt("StartPick"));
			MyUser.SetItem(1000005, Singleton<StringData>.Instance.GetInt("StartShovel"));
			
		}

        // Runs online and offline alike, after the test setup. The pickaxe cap and the starting
        // slot values come from StringData and overwrite whatever MyUser held.
        BaseMaxPickAxe = Singleton<StringData>.Instance.GetInt("BaseMaxPickAxe");
        OreInventorySlotCount = Singleton<StringData>.Instance.GetInt("StartInventorySlotCount");
        MyUser.MaxStageSlot = Singleton<StringData>.Instance.GetInt("StartUserStageSlot");
        MyUser.slotMechine = Singleton<StringData>.Instance.GetInt("StartSlotMechine");
    }

    #region // Coin
    //Coin
    public int Coin
	{
		get
		{
            return MyUser.GetItem(1000001);
		}
		// Only a decrease is reported. The difference counts toward achievement 2001, and progress
		// is uploaded when AchievementCount returns true. For example, going from 500 to 320
		// reports 180, while an increase reports nothing.
		set
		{
            int current = Coin;
            if (current > value)
            {
                int dif = current - value;
                if (Singleton<AchievementManager>.Instance.AchievementCount(2001, dif))
                {
                    Singleton<AchievementManager>.Instance.AchieveUpload();
                }
            }

            MyUser.SetItem(1000001, value);
		}
	}

	public int getAchieveCoin()
	{
		// 애초에 코인을 누적으로는 가지고있지 않음.
		return Coin;  
	}
	#endregion

    #region // Cash
    //Cash
	public int Cash
	{
		get
		{
            return MyUser.GetItem(1000002);
		}
		set
		{
            MyUser.SetItem(1000002, value);
        }
	}

	public int getAchieveCash()
	{
		// 애초에 Cash를 누적으로는 가지고있지 않음.
		return Cash;
	}
	#endregion

    #region // PickAxe
    //PickAxe
    public int PickAxe
    {
        get
        {
            return MyUser.GetItem(1000003);
        }

        // The refill timer starts when the new count is below BaseMaxPickAxe and either the old
        // count was exactly at that cap or the stored nextPickaxeTime has passed. The timer's
        // target is then saved in ticks. The value is clamped to OverPickAxe, which is the Item
        // table's Max, not to BaseMaxPickAxe. Example: with cap 5 and count 5, setting 4 starts
        // the timer; setting 12 with Max 10 stores 10.
        set
        {
            int current = PickAxe;
            if (BaseMaxPickAxe > value)
            {
                //곡괭이 타이머 시간 체크
                if (BaseMaxPickAxe == current || MyUser.PrivateData.nextPickaxeTime <= System.DateTime.UtcNow.Ticks)
                    {
                    PickAxeTimer.Instance.StartTime(PickAxeTimer.Instance.RestoreSeconds);
                    MyUser.PrivateData.nextPickaxeTime = PickAxeTimer.Instance.TargetDT.Ticks;
                }
            }

            current = value;

            if (OverPickAxe < current)
            {
                current = OverPickAxe;
            }
            MyUser.SetItem(1000003, current);
        }
    }

    /// <summary>
    /// Set from StringData in the constructor. PickAxe compares against it to decide when the
    /// refill timer starts.
    /// </summary>
    public int BaseMaxPickAxe { get; set; }

    public int OverPickAxe
    {
        get
        {
            return Singleton<XmlManager>.Instance.GetXml("Item").GetInt(1000003, "Max");
        }
    }

    #endregion

    #region // Shovel
    public int Shovel
    {
        get
        {
            return MyUser.GetItem(1000005);
        }

        // The timer starts only when the count drops from exactly BaseMaxShovel, and the stored
        // count is clamped to BaseMaxShovel itself. Example: with cap 3 and count 3, setting 2
        // starts the timer, and setting 5 stores 3.
        set
        {
            int current = Shovel;
			
            
            if (BaseMaxShovel > value &&
                BaseMaxShovel == current)
            {
                //삽 타이머 시간 체크
                ShovelTimer.Instance.StartTime(ShovelTimer.Instance.RestoreSeconds);
            }

            current = value;
            if (BaseMaxShovel < current)
            {
                current = BaseMaxShovel;
            }
            MyUser.SetItem(1000005, current);
        }
    }

    public int BaseMaxShovel
    {
        // Read from StringData on every access, not cached.
        get { return Singleton<StringData>.Instance.GetInt("BaseMaxShovel"); }
    }

    public int OverShovel
    {
        get
        {
            return Singleton<XmlManager>.Instance.GetXml("Item").GetInt(1000005, "Max");
        }
    }

    #endregion

    #region // SlotMechine
    public int SlotMechine
    {
        get
        {
            return MyUser.slotMechine;
        }

        // Follows the same rule as Shovel, but on MyUser.slotMechine. A drop from exactly
        // BaseMaxSlotMechine starts SlotMechineTimer, and values above the cap are cut down to it.
        set
        {
            if (BaseMaxSlotMechine > value &&
                BaseMaxSlotMechine == MyUser.slotMechine)
            {
                //슬롯머신 타이머 시간 체크
                SlotMechineTimer.Instance.StartTime(SlotMechineTimer.Instance.RestoreSeconds);
            }

            MyUser.slotMechine = value;
            if (BaseMaxSlotMechine < MyUser.slotMechine)
            {
                MyUser.slotMechine = BaseMaxSlotMechine;
            }
        }
    }

    public int BaseMaxSlotMechine
    {
        get { return Singleton<StringData>.Instance.GetInt("BaseMaxSlotMechine"); }
    }
    #endregion
    #region // StageIndex, 스테이지 인덱스
    public long StageIndex
    {
        get { return MyUser.LastStage; }
        set { MyUser.LastStage = value; }
    }
    #endregion
    #region // InventorySlotCount
    public int OreInventorySlotCount
    {
        get { return MyUser.PrivateData.oreInventoryCount; }
        set { MyUser.PrivateData.oreInventoryCount = value; }
    }
    #endregion

    #region // 광고제거
    public long[] FreeAdsTimes
    {
        get { return _adsFreeTimes; }
        // An empty array is ignored and the current one is kept. Otherwise the given array
        // reference itself is stored.
        set { if (value.Length > 0) { _adsFreeTimes = value; } }
    }
    #endregion

    #region // 구글 업적표
    public int[] GoogleAchievements
    {
        get { return _googleAchievements; }
        set { if (value.Length > 0) { _googleAchievements = value; } }
    }
    #endregion

    #region	// Friend, 친구
    public bool IsFriendUpdate { get; set; }

    /// <summary>
    /// Adds or replaces the friend by UserID, then registers the same object in UserLIST.
    /// </summary>
    public void AddFriend(User user)
    {
        if (!_friendLIST.ContainsKey(user.UserID))
        {
            _friendLIST.Add(user.UserID, null);
        }
        _friendLIST[user.UserID] = user;

        AddUser(user);
    }

    public User GetFriend(string userID)
    {
        return _friendLIST.ContainsKey(userID) ? _friendLIST[userID] : null;
    }

    /// <summary>
    /// Returns a snapshot of the friend IDs. Later changes to the friend list do not alter the
    /// returned array.
    /// </summary>
    public string[] FriendID()
    {
        string[] keys = new string[_friendLIST.Count];
        _friendLIST.Keys.CopyTo(keys, 0);

        return keys;
    }

    /// <summary>
    /// Returns the removed friend, or null when the ID was absent. The user's entry in UserLIST
    /// stays.
    /// </summary>
    public User RemoveFriend(string userID)
    {
        User oldValue = null;
        if (_friendLIST.ContainsKey(userID))
        {
            oldValue = _friendLIST[userID];
            _friendLIST.Remove(userID);
        }

        return oldValue;
    }

    public void ClearFriend()
    {
        _friendLIST.Clear();
    }
    #endregion

    #region // Stage Clear Info
    //클리어 정보
    public void AddStageClear(StageClearInfo info)
    {
        // The record is stamped with the current player's ID on every call.
        info.userId = Singleton<UserInfoManager>.Instance.MyUser.UserID;
        // For an existing ID, the stored object is kept and only takes the higher score, while its
        // star is refreshed and it is marked Updated. For example, a stored 800 and a new 650
        // keeps 800. The passed object is not stored in this case.
        if (_stageClearInfo.ContainsKey(info.ID))
        {
            StageClearInfo info2 = _stageClearInfo[info.ID];
            if (info2.BestScore < info.BestScore)
            {
                info2.BestScore = info.BestScore;
            }

            info2.UpdateStar();
            info2.Updated = true;
        }
        else
        {
            // A new ID stores the passed object itself and then refreshes its star.
            _stageClearInfo.Add(info.ID, info);

            StageClearInfo info3 = _stageClearInfo[info.ID];
            info3.UpdateStar();
            info3.Updated = true;
        }
    }

    public StageClearInfo GetStageClearInfo(long id)
    {
        return _stageClearInfo.ContainsKey(id) ? _stageClearInfo[id] : null;
    }

    /// <summary>
    ///  StageID, BestScore
    ///         100001,1300;100002,500;100003,345;100004,200
    /// </summary>
    /// <returns></returns>
    public string ClearStageToJson()
    {
        // Despite the name, this is not JSON. ID,score pairs are joined by ';' in dictionary
        // enumeration order, and the result is an empty string when there are no records.
        string json = string.Empty;
        foreach (StageClearInfo clearInfo in _stageClearInfo.Values)
        {
            if (!string.IsNullOrEmpty(json))
            {
                json += ";";
            }

            json += (clearInfo.ID).ToString() + "," + clearInfo.BestScore.ToString();
        }

        return json;
    }
    #endregion

    #region // User
    public void AddUser(User user)
    {
        if (!UserLIST.ContainsKey(user.UserID))
        {
            UserLIST.Add(user.UserID, null);
        }
        UserLIST[user.UserID] = user;
    }

    public User GetUser(string id)
    {
        return UserLIST.ContainsKey(id) ? UserLIST[id] : null;
    }

    public bool RemoveUser(string id)
    {
        return UserLIST.Remove(id);
    }

    /// <summary>
    /// The values are copied to an array first, because removing from a Dictionary while
    /// enumerating it throws. Every user whose UserID differs from MyUser's is removed.
    /// </summary>
    public void ClearUser()
    {
        User user = UserInfoManager.Instance.MyUser;

        User[] keys = new User[UserLIST.Count];
        UserLIST.Values.CopyTo(keys, 0);
        foreach (User item in keys)
        {
            if (item.UserID != user.UserID)
            {
                RemoveUser(item.UserID);
            }
        }
    }

    /// <summary>
    /// Clears Facebook users, friends and other users. Only the entries matching the current player
    /// are kept in FBUserLIST and UserLIST.
    /// </summary>
    public void ClearAllUser()
    {
        ClearFBUser();
        ClearFriend();
        ClearUser();
    }
    #endregion

    #region // Mail
    public void AddMail(Mail mail)
    {
        MyUser.AddMail(mail);
    }

    public Mail GetMail(string mailID)
    {
        return MyUser.GetMail(mailID);
    }

    public void RemoveMail(string mailID)
    {
        MyUser.RemoveMail(mailID);
    }
    #endregion
    #region // Achievemnet
    /// <summary>
    /// For each achievement saved on MyUser, the matching AchievementManager entry is looked up by
    /// _id and passed to the saved achievement's CopyTo.
    /// </summary>
    public void ApplyAchievement()
    {
        AchievementManager mgr = AchievementManager.Instance;

        foreach (Achievement achieve in MyUser._achievement)
        {
            Achievement a = AchievementManager.Instance.GetAchievement(achieve._id);
            achieve.CopyTo(a);
        }
    }
    #endregion
    #region // Total Star, All Star, 별들의합, 모든 별
    /// <summary>
    /// Sums Star over all clear records, and is 0 when there are none.
    /// </summary>
    public int TotalHaveStar()
    {
        int value = 0;
        foreach (StageClearInfo item in _stageClearInfo.Values)
        {
            value += item.Star;
        }

        return value;
    }

    #endregion
    #region // 최고 득점자
    /// <summary>
    /// Returns the highest BestScore across all stages, starting from 0. No records give 0.
    /// </summary>
    public int BestScore()
    {
        int value = 0;
        foreach (StageClearInfo item in _stageClearInfo.Values)
        {
            if (value < item.BestScore)
            {
                value = item.BestScore;
            }
        }

        return value;
    }
    #endregion

    #region // 스테이지 랭
    /// <summary>
    /// Returns records sorted by BestScore, highest first. The player's own record is placed first.
    /// Each friend's record is then inserted before the first entry it beats, so ties go after
    /// existing entries. Friends come from the IDs in MyUser._friendLIST, resolved through
    /// UserLIST. Unknown IDs and friends without a record for the stage are skipped. Example: own
    /// 300, then a friend with 500 gives [500, 300], then a friend with 300 gives [500, 300, 300].
    /// </summary>
    public StageClearInfo[] GetStageRanker(long stageID)
    {
        List<StageClearInfo> l = new List<StageClearInfo>();
        StageClearInfo info = Singleton<UserInfoManager>.Instance.GetStageClearInfo(stageID);
        if (null != info)
        {
            l.Insert(0, info);
        }

        foreach (string key in MyUser._friendLIST)
        {
            User user = GetUser(key);
            if (null == user)
                continue;

            info = user.GetClearInfo(stageID);
            if (null == info)
                continue;

            int i = 0;
            for (; i < l.Count; i++)
            {
                if (info.BestScore > l[i].BestScore)
                {
                    break;
                }
            }

            l.Insert(i, info);
        }

        return l.ToArray();
    }
    #endregion

    #region FBUser
    /// <summary>
    /// Always builds a new FBUser, replacing any entry under the same ID.
    /// </summary>
    public void AddFBUser(string id, string nick, string url)
    {
        FBUser fBUser = new FBUser(id, nick, url);

        if (!FBUserLIST.ContainsKey(id))
        {
            FBUserLIST.Add(id, null);
        }

        FBUserLIST[id] = fBUser;
    }

    public FBUser GetFBUser(string id)
    {
        return FBUserLIST.ContainsKey(id) ? FBUserLIST[id] : null;
    }

    public bool RemoveFBUser(string id)
    {
        return FBUserLIST.Remove(id);
    }

    public void AddNoneFBUser(string id, string nick, string url)
    {

    }

    /// <summary>
    /// Uses the same copy-then-remove pattern as ClearUser. Only the entry whose id equals MyUser's
    /// facebookId is kept.
    /// </summary>
    public void ClearFBUser()
    {
        User user = UserInfoManager.Instance.MyUser;

        FBUser[] keys = new FBUser[FBUserLIST.Count];
        FBUserLIST.Values.CopyTo(keys, 0);
        foreach (FBUser item in keys)
        {
            if (item.id != user.BaseData.facebookId)
            {
                RemoveFBUser(item.id);
            }
        }
    }

    public FBUser GetNoneFBUser(string id)
    {
        return NoneFBUserLIST.ContainsKey(id) ? NoneFBUserLIST[id] : null;
    }

    public FBUser GetRandomNoneFBUser()
    {
        FBUser fb = null;

        return fb;
    }
    #endregion

    public static UserInfoManager Create()
    {
        return Instance;
    }
}
