/// <summary>
/// The web API in one place: each request's path under NetConfig.ServerUrl and its form fields.
/// The SlWeb* clients post these; the server stand-in (stubs/Server, which links this file)
/// answers them. Every request is a POST with a form; every reply is JSON read by a resp* type.
/// </summary>
internal static class SlWebApi
{
	// paths
	public const string CheckStoreId = "account/checkStoreId";	// storeId
	public const string BuildAccount = "account/build";			// store, storeId, nick, nation, gender
	public const string LoginAccount = "account/login";			// userId, pushId
	public const string LinkFacebook = "account/linkFacebook";	// userId, facebookId
	public const string WithdrawAccount = "account/withdraw";	// userId, type (eWithdraw name)
	public const string MyUserInfo = "userdata/load";			// userId
	public const string SaveGameData = "userdata/save";			// userId, baseData, privateData, userStages, stagePlay, stageLike, removedMail
	public const string FindUser = "userdata/find";				// targets
	public const string StageEditors = "userstage/editors";		// userId
	public const string MailList = "mail/list";					// userId
	public const string SendMail = "mail/send";					// senderId, targetId, message
	public const string CurClientVer = "version/current";		// platform
	public const string NoticeList = "notice/list";				// platform
	public const string SendListLog = "log/list";				// userId, logs
	public const string Payload = "payment/payload";			// userId, shopId, inappId
	public const string PurchaseItem = "payment/purchase";		// payloadId, currency, cash, orderId, receipt
	public const string PromotionList = "promotion/list";		// userId
	public const string EntryPromotion = "promotion/entry";		// userId, promotionId

	// form fields (JSON texts: baseData, privateData = one object; userStages, stagePlay, stageLike, removedMail, targets, logs = arrays)
	public const string FUserId = "userId";
	public const string FStore = "store";
	public const string FStoreId = "storeId";
	public const string FNick = "nick";
	public const string FNation = "nation";
	public const string FGender = "gender";
	public const string FPushId = "pushId";
	public const string FFacebookId = "facebookId";
	public const string FType = "type";
	public const string FBaseData = "baseData";
	public const string FPrivateData = "privateData";
	public const string FUserStages = "userStages";
	public const string FStagePlay = "stagePlay";
	public const string FStageLike = "stageLike";
	public const string FRemovedMail = "removedMail";
	public const string FTargets = "targets";
	public const string FSenderId = "senderId";
	public const string FTargetId = "targetId";
	public const string FMessage = "message";
	public const string FPlatform = "platform";
	public const string FLogs = "logs";
	public const string FShopId = "shopId";
	public const string FInappId = "inappId";
	public const string FPayloadId = "payloadId";
	public const string FCurrency = "currency";
	public const string FCash = "cash";
	public const string FOrderId = "orderId";
	public const string FReceipt = "receipt";
	public const string FPromotionId = "promotionId";
}
