using UnityEngine;

/// <summary>
/// The current client version of a platform (respCurClientVer).
/// </summary>
public class SlWebVersion : SlWebBase<SlWebVersion>
{
	public void RequestCurClientVer(string platform, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FPlatform, platform);
		Request(SlWebApi.CurClientVer, form, callback);
	}
}
