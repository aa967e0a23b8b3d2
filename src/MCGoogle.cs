using Google;
using UnityEngine;

/// <summary>
/// The game's Google sign-in wrapper: the signed-in id is the store id of the player's account.
/// A tool run (IntroCalnonix) sets fakeGoogleID instead of signing in.
/// </summary>
public class MCGoogle : MonoSingleton<MCGoogle>
{
	public string fakeGoogleID = string.Empty;

	public string GoogleID()
	{
		return string.IsNullOrEmpty(fakeGoogleID) ? GoogleSignIn.UserId : fakeGoogleID;
	}

	public void SingIn(System.Action<bool, string> callback)
	{
		// The sign-in stand-in's test account is this install's own id (IntroSetup keeps it in PlayerPrefs).
		string key = Static.eReserveString.FakeGoogleID.ToString();
		if(PlayerPrefs.HasKey(key))
			GoogleSignIn.TestAccountId = "g" + PlayerPrefs.GetString(key);
		GoogleSignIn.SignIn(callback);
	}
}
