using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The boot as the program runs it: scene "Intro" (policy, patch, sign-in, offline login) to the lobby map
/// "MineCrush", with the save kept in the data folder between starts. Each start resets the game's static
/// state, as a new process would.
/// </summary>
[Collection("Engine")]
public class BootTests : IDisposable
{
	readonly string _data = NewDataDir("boot");

	public void Dispose() { DeleteDir(_data); }

	/// <summary>A start of the program on this test's data folder: the Intro scene and its first frames.</summary>
	void Start() { Boot(_data); }

	[Fact]
	public void FirstStartShowsThePolicy_AgreeingGoesOn_SecondStartSkipsIt()
	{
		Start();
		Assert.NotNull(Find("Policy UI(Clone)"));
		Click("Toggle Terms");
		Assert.Null(Find("OK"));
		Click("Toggle Privacy");
		Click("OK");
		RunUntil("Google Sign In");
		Assert.Null(Find("Policy UI(Clone)"));
		Assert.NotNull(Find("Google Sign In"));

		Start();
		RunUntil("Google Sign In");
		Assert.Null(Find("Policy UI(Clone)"));
		Assert.NotNull(Find("Google Sign In"));
	}

	[Fact]
	public void PatchStepLoadsTheBundles()
	{
		Start();
		ToGoogleSignIn();
		Assert.NotEmpty(ResourceLoader.Instance.AssetBundleLIST);
		foreach (AssetBundleInfo bundle in ResourceLoader.Instance.AssetBundleLIST.Values)
		{
			Assert.NotNull(bundle._assetBundle);
			Assert.True(File.Exists(Path.Combine(_data, "Data", bundle._assetBundleName)));
		}
		Assert.Equal(5, Singleton<XmlManager>.Instance.GetXml("Episode").GetInt(1, "StageCount"));
		Assert.NotNull(ResourceLoader.Instance.GetAsset<GameObject>("05. Prefabs/01. Map/Episode/map 0001", false));
	}

	[Fact]
	public void FirstStartReachesSignInAfterTheReadmesWaitOnABusyMachine()
	{
		// the thread pool, where the patch step's file writes run, kept busy for a second
		for (int i = ThreadPool.ThreadCount + Environment.ProcessorCount; i > 0; i--) ThreadPool.QueueUserWorkItem(_ => Thread.Sleep(1000));
		Start();
		Click("Toggle Terms");
		Click("Toggle Privacy");
		Click("OK");
		Engine.Run(405);
		Assert.NotNull(Find("Google Sign In"));
	}

	[Fact]
	public void SignInAndOfflineLoginLoadTheLocalTestPlayer()
	{
		Start();
		ToLobby();
		Assert.False(string.IsNullOrEmpty(MonoSingleton<MCGoogle>.Instance.GoogleID()));
		Assert.Equal("LocalTestUser", Singleton<GameInfo>.Instance.userId);
		User me = Singleton<UserInfoManager>.Instance.MyUser;
		Assert.Equal(1, me.Episode);
		Assert.Equal(3, me.LastStage);
		Assert.Equal(5, Singleton<UserInfoManager>.Instance.PickAxe);
	}

	[Fact]
	public void LobbyShowsTheCurrentEpisodeAndThePlayersCounters()
	{
		Start();
		ToLobby();
		Assert.Equal("EP.1", Text("map 0001", "Episode"));
		Assert.Equal("3", Find("StagePlayerPoint").transform.parent.parent.name);
		Assert.Equal("5", Text("PickAxe", "Count"));
		Assert.Equal("500", Text("DirtCoin", "Count"));
		Assert.Equal("30", Text("DiaCoin", "Count"));
	}

	[Fact]
	public void SecondStartAfterLeavingASceneShowsTheSamePlayerData()
	{
		Start();
		ToLobby();
		Click("3");
		Click("Start");
		Engine.Run(5);
		Assert.Equal(4, Singleton<UserInfoManager>.Instance.PickAxe);

		Start();
		RunUntil("Google Sign In");
		ToLobby();
		Assert.Equal(4, Singleton<UserInfoManager>.Instance.PickAxe);
		Assert.Equal("4", Text("PickAxe", "Count"));
		Assert.Equal(3, Singleton<UserInfoManager>.Instance.MyUser.LastStage);
	}

	[Fact]
	public void BackKeyOnTheLobbyAsksToLeave()
	{
		Start();
		ToLobby();
		RunUntil("07. Daily Reward(Clone)/Close");
		Click("Close");	// the day's reward (Popup_DailyReward), shown on the first lobby of a day
		Input.PressKey(KeyCode.Escape);
		Engine.Run(2);
		Assert.Equal(SlXmlMgr.Instance.GetUIText(10573), Text("MessageBox(Clone)", "Comment"));
		Click("OK");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void LobbyActsOnTheMessagesOtherScenesLeave()
	{
		Start();
		ToGoogleSignIn();
		Click("Google Sign In");
		GameInfo info = Singleton<GameInfo>.Instance;
		info.MainSceneMsg = eMainSceneMsg.OpenStageStart;
		info.MainSceneMsg = eMainSceneMsg.UpdateStagePos;
		info.NextStageID = 2;
		OnTheMap(150);
		Assert.Equal(eMainSceneMsg.None, info.MainSceneMsg);
		Assert.Equal("STAGE 2", Text("Popup_StageStart", "StageNumber"));
		Assert.Equal("3", Find("StagePlayerPoint").transform.parent.parent.name);
		Assert.Null(Find("Block"));
	}
}
