// Stand-in for Google Play sign-in: signs in a local test account whose id is a setting
// (no network).
using System;

namespace Google
{
	public static class GoogleSignIn
	{
		// The id of the local test account that SignIn signs in.
		public static string TestAccountId = "google-local-test";

		public static bool IsSignedIn { get; private set; }
		public static string UserId { get; private set; }

		// done(success, message)
		public static void SignIn(Action<bool, string> done)
		{
			IsSignedIn = !string.IsNullOrEmpty(TestAccountId);
			UserId = IsSignedIn ? TestAccountId : null;
			done(IsSignedIn, IsSignedIn ? string.Empty : "no test account");
		}

		public static void SignOut()
		{
			IsSignedIn = false;
			UserId = null;
		}
	}
}
