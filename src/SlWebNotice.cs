using UnityEngine;

/// <summary>
/// The notices shown at start (respNoticeList).
/// </summary>
public class SlWebNotice : SlWebBase<SlWebNotice>
{
	public void RequestNoticeList(System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FPlatform, Application.platform.ToString());
		Request(SlWebApi.NoticeList, form, callback);
	}
}
