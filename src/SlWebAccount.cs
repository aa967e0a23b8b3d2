using UnityEngine;

/// <summary>
/// Account requests: find the account of a store id, build one, log in, link Facebook and
/// withdraw or restore. Each hands the reply JSON (resp* types) to the callback.
/// </summary>
public class SlWebAccount : SlWebBase<SlWebAccount>
{
	public void RequestCheckStoreId(string storeId, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FStoreId, storeId);
		Request(SlWebApi.CheckStoreId, form, callback);
	}

	public void RequestBuildAccount(string store, string storeId, string nick, string nation, string gender, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FStore, store);
		form.AddField(SlWebApi.FStoreId, storeId);
		form.AddField(SlWebApi.FNick, nick ?? string.Empty);
		form.AddField(SlWebApi.FNation, nation);
		form.AddField(SlWebApi.FGender, gender);
		Request(SlWebApi.BuildAccount, form, callback);
	}

	public void RequestLoginAccount(string userId, string pushId, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FUserId, userId);
		form.AddField(SlWebApi.FPushId, pushId ?? string.Empty);
		Request(SlWebApi.LoginAccount, form, callback);
	}

	public void RequestLinkFacebook(string userId, string facebookId, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FUserId, userId);
		form.AddField(SlWebApi.FFacebookId, facebookId);
		Request(SlWebApi.LinkFacebook, form, callback);
	}

	// type: eWithdraw.Remove or eWithdraw.Restore as text.
	public void RequestWithdrawAccount(string userId, string type, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FUserId, userId);
		form.AddField(SlWebApi.FType, type);
		Request(SlWebApi.WithdrawAccount, form, callback);
	}
}
