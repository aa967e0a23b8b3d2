using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The boot as the program runs it: scene "Intro" (policy, patch, sign-in, offline login) to the lobby map
/// "MineCrush", with the save kept in the data folder between starts. Each start resets the game's static
/// state, as a new process would.
/// </summary>
[Collection("Engine")]
public class BootTests : IDisposable
{
	readonly string _data = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		try { Directory.Delete(_data, true); } catch (IOException) { }
	}

	/// <summary>A start of the program on this test's data folder: the Intro scene and its first frames.</summary>
	void Start()
	{
		Assembly game = typeof(Static).Assembly;
		foreach (Type t in game.GetTypes())
			for (Type b = t.BaseType; b != null; b = b.BaseType)
				if (b.IsGenericType && !b.ContainsGenericParameters && (b.GetGenericTypeDefinition() == typeof(Singleton<>) || b.GetGenericTypeDefinition() == typeof(MonoSingleton<>)))
					b.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(SceneChanger).GetField("_activeCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		typeof(InstanceAvatar).GetField("_isDestroyed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		MonoInstanceObject.ApplicationIsQuitting = false;

		Engine.Init(GameHost.CheckoutRoot, _data, game);
		Engine.Log = null;
		Engine.LoadScene("Intro");
		Engine.Run(10);
	}

	static GameObject Find(string name)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject r in Engine.Roots)
			Collect(r, name, found);
		return found.Count > 0 ? found[0] : null;
	}

	static void Collect(GameObject g, string name, List<GameObject> found)
	{
		if (!g.activeInHierarchy) return;
		if (g.name == name) found.Add(g);
		for (int i = 0; i < g.transform.childCount; i++) Collect(g.transform.GetChild(i).gameObject, name, found);
	}

	static void Click(string name)
	{
		GameObject go = Find(name);
		Assert.True(go != null, "no active " + name);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Run(5);
	}

	static string Text(string parent, string child)
	{
		return Find(parent).transform.Find(child).GetComponent<UILabel>().text;
	}

	void Agree()
	{
		Click("Toggle Terms");
		Click("Toggle Privacy");
		Click("OK");
		Engine.Run(300);
	}

	void ToLobby()
	{
		Click("Google Sign In");
		Engine.Run(150);
		Assert.Equal(IntroScene.LobbyScene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void FirstStartShowsThePolicy_AgreeingGoesOn_SecondStartSkipsIt()
	{
		Start();
		Assert.NotNull(Find("Policy UI(Clone)"));
		Click("Toggle Terms");
		Assert.Null(Find("OK"));
		Click("Toggle Privacy");
		Click("OK");
		Engine.Run(300);
		Assert.Null(Find("Policy UI(Clone)"));
		Assert.NotNull(Find("Google Sign In"));

		Start();
		Engine.Run(300);
		Assert.Null(Find("Policy UI(Clone)"));
		Assert.NotNull(Find("Google Sign In"));
	}

	[Fact]
	public void PatchStepLoadsTheBundles()
	{
		Start();
		Agree();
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
	public void SignInAndOfflineLoginLoadTheLocalTestPlayer()
	{
		Start();
		Agree();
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
		Agree();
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
		Agree();
		ToLobby();
		Click("3");
		Click("Start");
		Engine.Run(5);
		Assert.Equal(4, Singleton<UserInfoManager>.Instance.PickAxe);

		Start();
		Engine.Run(300);
		ToLobby();
		Assert.Equal(4, Singleton<UserInfoManager>.Instance.PickAxe);
		Assert.Equal("4", Text("PickAxe", "Count"));
		Assert.Equal(3, Singleton<UserInfoManager>.Instance.MyUser.LastStage);
	}

	[Fact]
	public void BackKeyOnTheLobbyAsksToLeave()
	{
		Start();
		Agree();
		ToLobby();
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
		Agree();
		Click("Google Sign In");
		GameInfo info = Singleton<GameInfo>.Instance;
		info.MainSceneMsg = eMainSceneMsg.OpenStageStart;
		info.MainSceneMsg = eMainSceneMsg.UpdateStagePos;
		info.NextStageID = 2;
		Engine.Run(150);
		Assert.Equal(eMainSceneMsg.None, info.MainSceneMsg);
		Assert.Equal("STAGE 2", Text("Popup_StageStart", "StageNumber"));
		Assert.Equal("3", Find("StagePlayerPoint").transform.parent.parent.name);
		Assert.Null(Find("Block"));
	}
}
