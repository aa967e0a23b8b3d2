// Stand-in for the Facebook SDK: signs in one local test account (no network); its app friends
// and profile are settings the host or the game gives. The session is kept in a file, as the SDK
// keeps its access token on a device.
using System;
using System.Collections.Generic;
using System.IO;

namespace Facebook
{
	public class FacebookUser
	{
		public string id;
		public string name;
		public string pictureUrl;

		public FacebookUser(string id, string name, string pictureUrl = "")
		{
			this.id = id;
			this.name = name;
			this.pictureUrl = pictureUrl;
		}
	}

	public static class FacebookSdk
	{
		// The local test account that LogIn signs in.
		public static FacebookUser TestAccount = new FacebookUser("fb-local-test", "Local Tester");
		// The test account's friends who use the app.
		public static readonly List<FacebookUser> Friends = new List<FacebookUser>();
		// The app invites sent (messages), in order.
		public static readonly List<string> Invites = new List<string>();

		static string _sessionFile;
		static string _sessionId;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return IsInitialized && _sessionId == TestAccount.id; } }

		// sessionFile: where the login is kept between runs (null: only in memory).
		public static void Init(string sessionFile)
		{
			_sessionFile = sessionFile;
			_sessionId = (sessionFile != null && File.Exists(sessionFile)) ? File.ReadAllText(sessionFile).Trim() : null;
			IsInitialized = true;
		}

		// The player closes the login dialog instead of signing in (only a test sets it).
		public static bool CancelLogIn;

		public static void LogIn(Action<bool> done)
		{
			if (!IsInitialized || CancelLogIn) { done(false); return; }
			_sessionId = TestAccount.id;
			if (_sessionFile != null) File.WriteAllText(_sessionFile, _sessionId);
			done(true);
		}

		public static void LogOut()
		{
			_sessionId = null;
			if (_sessionFile != null && File.Exists(_sessionFile)) File.Delete(_sessionFile);
		}

		// The profile request fails (only a test sets it).
		public static bool FailProfile;

		// The signed-in account's profile; null when not signed in or when the request fails.
		public static void GetProfile(Action<FacebookUser> done)
		{
			done(IsLoggedIn && !FailProfile ? TestAccount : null);
		}

		// One page of app friends (offset, at most limit); null when not signed in.
		public static void GetFriends(int offset, int limit, Action<List<FacebookUser>> done)
		{
			if (!IsLoggedIn) { done(null); return; }
			List<FacebookUser> page = new List<FacebookUser>();
			for (int i = Math.Max(0, offset); i < Friends.Count && page.Count < limit; i++)
				page.Add(Friends[i]);
			done(page);
		}

		public static void Invite(string message, Action<bool> done)
		{
			if (!IsLoggedIn) { done(false); return; }
			Invites.Add(message);
			done(true);
		}
	}
}
