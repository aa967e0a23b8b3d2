using UnityEngine;

/// <summary>
/// Promotions: the running list with the player's state (respPromotionList) and entering one
/// (respEntryPromotion).
/// </summary>
public class SlWebPromotion : SlWebBase<SlWebPromotion>
{
	public void RequestPromotionList(string userId, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FUserId, userId);
		Request(SlWebApi.PromotionList, form, callback);
	}

	public void RequestEntryPromotion(string userId, int promotionId, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FUserId, userId);
		form.AddField(SlWebApi.FPromotionId, promotionId);
		Request(SlWebApi.EntryPromotion, form, callback);
	}
}
