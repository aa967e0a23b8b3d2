using UnityEngine;

/// <summary>
/// The player's data kept on the server: load (respMyUserInfo), save (respSaveGameData) and the
/// base data of other users (respFindUser).
/// </summary>
public class SlWebUserData : SlWebBase<SlWebUserData>
{
	public void RequestMyUserInfo(string userId, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FUserId, userId);
		Request(SlWebApi.MyUserInfo, form, callback);
	}

	public void RequestSaveGameData(string userId, stUserBaseData baseData, stPrivateUserData privateData, stUserStage[] userStages,
		string[] stagePlay, string[] stageLike, string[] removedMail, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FUserId, userId);
		form.AddField(SlWebApi.FBaseData, JsonUtility.ToJson(baseData));
		form.AddField(SlWebApi.FPrivateData, JsonUtility.ToJson(privateData));
		form.AddField(SlWebApi.FUserStages, ToJsonArray(userStages));
		form.AddField(SlWebApi.FStagePlay, ToJsonArray(stagePlay));
		form.AddField(SlWebApi.FStageLike, ToJsonArray(stageLike));
		form.AddField(SlWebApi.FRemovedMail, ToJsonArray(removedMail));
		Request(SlWebApi.SaveGameData, form, callback);
	}

	/// <summary>The other accounts with public stages (base data) and those stages (the editors' list).</summary>
	public void RequestStageEditors(string userId, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FUserId, userId);
		Request(SlWebApi.StageEditors, form, callback);
	}

	public void RequestFindUser(string[] targets, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FTargets, ToJsonArray(targets));
		Request(SlWebApi.FindUser, form, callback);
	}
}
