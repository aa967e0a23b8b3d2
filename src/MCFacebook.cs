using System.Collections.Generic;
using Facebook;
using UnityEngine;

/// <summary>
/// The game's Facebook wrapper: sign-in, the player's profile, the app friends (into
/// UserInfoManager's FB users) and invites. The action reserved before a login (reserveCallBack)
/// runs once the friend list is in.
/// </summary>
public class MCFacebook : MonoSingleton<MCFacebook>
{
	public string facebookNick = string.Empty;
	public Static.function reserveCallBack;
	public string _inviteMessage = "Come and dig with me!";
	static readonly FacebookUser _testAccount = FacebookSdk.TestAccount;

	public bool IsReqFriendList { get; set; }
	public string ReceivedFbID { get; protected set; }

	public bool IsAuthentication
	{
		get { return FacebookSdk.IsLoggedIn; }
	}

	// The SDK keeps its login in the app's folder, so a login lasts between runs (AutoLogin).
	void Awake()
	{
		FacebookSdk.Init(Application.persistentDataPath + "/facebook.session");
		// another install on the same game server signs in a test account of its own (PlayerPrefs FakeFacebookID)
		FacebookSdk.TestAccount = PlayerPrefs.HasKey("FakeFacebookID") ? new FacebookUser(PlayerPrefs.GetString("FakeFacebookID"), "Local Tester") : _testAccount;
	}

	public void Login(long indicatorHash, Static.callBack callback)
	{
		FacebookSdk.LogIn((success) => callback(success));
	}

	public void GetMyProfile(long indicatorHash, Static.callBack callback)
	{
		FacebookSdk.GetProfile((profile) =>
		{
			if(profile == null)
			{
				callback(false);
				return;
			}
			ReceivedFbID = profile.id;
			facebookNick = profile.name;
			Singleton<UserInfoManager>.Instance.AddFBUser(profile.id, profile.name, profile.pictureUrl);
			callback(true);
		});
	}

	public void LogOut()
	{
		FacebookSdk.LogOut();
		PlayerPrefs.DeleteKey(Static._prefKeyFBLogin);
		IsReqFriendList = false;
		ReceivedFbID = string.Empty;
	}

	// Keeps the login for the next start (FacebookLoginStep.AutoLogin) and links it to the account.
	public void LoginSuccess()
	{
		PlayerPrefs.SetString(Static._prefKeyFBLogin, ReceivedFbID);
		FacebookLoginStep.FacebookLink((recv) =>
		{
			if(false == (bool)recv[0])
				reserveCallBack = null;
		});
	}

	public void LoginFail()
	{
		RenviliaLog.LogW("Facebook login failed");
		LogOut();
	}

	// The Facebook id already belongs to another account: the reserved action is dropped.
	public void WarningReversionId()
	{
		RenviliaLog.LogW("Facebook id linked to another account");
		reserveCallBack = null;
	}

	// Friends start..end-1 into UserInfoManager's FB users; callback(count). A short page is the last.
	public void GetAppFriendList(int start, int end, Static.callBack callback)
	{
		SetTestFriends();
		int limit = end - start;
		FacebookSdk.GetFriends(start, limit, (friends) =>
		{
			int count = (friends == null) ? 0 : friends.Count;
			string[] ids = new string[count];
			for(int i = 0; i < count; i++)
			{
				Singleton<UserInfoManager>.Instance.AddFBUser(friends[i].id, friends[i].name, friends[i].pictureUrl);
				ids[i] = friends[i].id;
			}
			// answered once the friends' game records are in (online: after the server's lookup)
			AddGameUsers(ids, () =>
			{
				// the friends' places on the map (last cleared stages), once the list is complete
				if(count < limit)
					Singleton<FriendEpisode>.Instance.Update();
				callback(count);
				if(count < limit)
					ResultCallback(friends != null);
			});
		});
	}

	// Runs the action reserved before the login once (on success), else drops it.
	public void ResultCallback(bool success)
	{
		Static.function reserved = reserveCallBack;
		reserveCallBack = null;
		if(success && reserved != null)
			reserved();
	}

	public void InviteDialog()
	{
		FacebookSdk.Invite(_inviteMessage, (sent) => RenviliaLog.Log("Facebook invite " + sent));
	}

	// The sign-in stand-in's test account has the other local test players (MCFakeData) as friends,
	// each with the stand-in's placeholder picture.
	public const string TestFriendPhotoUrl = "stubs/Services/Facebook/friend_photo.png";

	protected void SetTestFriends()
	{
		FacebookSdk.Friends.Clear();
		foreach(User user in MCFakeData.Instance.allUserLIST)
		{
			string id = user.BaseData.facebookId;
			if(!string.IsNullOrEmpty(id) && id != FacebookSdk.TestAccount.id)
				FacebookSdk.Friends.Add(new FacebookUser(id, user.NickName, TestFriendPhotoUrl));
		}
	}

	// The game's records of the Facebook friends (offline: the local test players with those ids; online: the server's accounts)
	// join the known users and the player's friends (MyUser._friendLIST, which the stage ranking reads), then done runs.
	protected void AddGameUsers(string[] facebookIds, Static.function done)
	{
		if(Singleton<NetConfig>.Instance.IsOnline)
		{
			// online: the friends' accounts on the game server, found by the Facebook ids
			MCSendPacket.Instance.SendFindUser(facebookIds, (o) =>
			{
				respFindUser resp = o as respFindUser;
				for(int i = 0; resp != null && resp.datas != null && i < resp.datas.Length; i++)
				{
					User friend = new User();
					friend.Init(false);
					friend.AnalisysBaseData(resp.datas[i]);
					AddFriend(friend);
				}
				done();
			});
			return;
		}
		foreach(string facebookId in facebookIds)
		{
			User user = MCFakeData.Instance.allUserLIST.Find(u => u.BaseData.facebookId == facebookId);
			if(user != null)
				AddFriend(user);
		}
		done();
	}

	protected void AddFriend(User user)
	{
		Singleton<UserInfoManager>.Instance.AddUser(user);
		List<string> friends = Singleton<UserInfoManager>.Instance.MyUser._friendLIST;
		if(!friends.Contains(user.UserID))
			friends.Add(user.UserID);
	}
}
