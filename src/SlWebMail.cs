using UnityEngine;

/// <summary>
/// Mail kept on the server: the player's list (respMailList) and sending one (respSendMail).
/// The message is the mail's own JSON (Mail.ToJson).
/// </summary>
public class SlWebMail : SlWebBase<SlWebMail>
{
	public void RequestMailList(string userId, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FUserId, userId);
		Request(SlWebApi.MailList, form, callback);
	}

	public void RequestSendMail(string senderId, string targetId, string message, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FSenderId, senderId);
		form.AddField(SlWebApi.FTargetId, targetId);
		form.AddField(SlWebApi.FMessage, message);
		Request(SlWebApi.SendMail, form, callback);
	}
}
