using UnityEngine;

/// <summary>
/// Sends the player's action log (RenviliaLog.GetLog) to the server (respSendListLog).
/// </summary>
public class SlWebLog : SlWebBase<SlWebLog>
{
	public void RequestSendListLog(string userId, stLog[] logs, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FUserId, userId);
		form.AddField(SlWebApi.FLogs, ToJsonArray(logs));
		Request(SlWebApi.SendListLog, form, callback);
	}
}
