using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads players' photos by Facebook id from the url of their FBUser entry, once each, into
/// FacebookPhotoManager (and the FBUser's texture).
/// </summary>
public class UserIconDownloader : MonoSingleton<UserIconDownloader>
{
	protected List<string> _loading = new List<string>();

	/// <summary>The photo when it is here; otherwise null, and its download is started.</summary>
	public Texture2D Download(string facebookID)
	{
		Texture2D texture = FacebookPhotoManager.Instance.Get(facebookID);
		if (texture != null || _loading.Contains(facebookID)) return texture;

		FBUser fbUser = Singleton<UserInfoManager>.Instance.GetFBUser(facebookID);
		if (fbUser == null || string.IsNullOrEmpty(fbUser.url)) return null;

		_loading.Add(facebookID);
		StartCoroutine(Load(fbUser));
		return null;
	}

	protected IEnumerator Load(FBUser fbUser)
	{
		WWW www = new WWW(fbUser.url);
		yield return www;

		// A failed download may be tried again by the next Download.
		_loading.Remove(fbUser.id);
		if (www.isDone && string.IsNullOrEmpty(www.error) && www.texture != null)
		{
			fbUser.texture = www.texture;
			FacebookPhotoManager.Instance.Add(fbUser.id, www.texture);
		}
		www.Dispose();
	}
}
