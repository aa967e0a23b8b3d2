/*
 * Each class is the shape of one server reply: a result code, then the data it carries, built from
 * the types in UserData. Most replies use eServerResult, but the payload and purchase replies use
 * CommonErrorCode and the promotion entry uses eError, so a caller checks the enum of its own
 * reply type.
 */
using System;

// The web server's replies (JSON read with JsonUtility by the SlWeb* callers).

[Serializable]
public class respCheckStoreId
{
	public eServerResult result;
	public string userId;
}

[Serializable]
public class respBuildAccount
{
	public eServerResult result;
	public string userId;
}

[Serializable]
public class respLoginAccount
{
	public eServerResult result;
	public stAccountInfo accountInfo;
}

[Serializable]
public class respWithdrawAccount
{
	public eServerResult result;
}

[Serializable]
public class respLinkFacebook
{
	public eServerResult result;
}

[Serializable]
public class respMyUserInfo
{
	public eServerResult result;
	public stUserBaseData userBaseData;
	public stPrivateUserData userPrivateData;
	/// <summary>
	/// The user's stage slots; each slot's stage is UserStage JSON in stageData.
	/// </summary>
	public stUserStage[] userStageData;
}

[Serializable]
public class respSaveGameData
{
	public eServerResult result;
}

[Serializable]
public class respFindUser
{
	public eServerResult result;
	/// <summary>
	/// Only other players' public view (stUserBaseData), with no private data.
	/// </summary>
	public stUserBaseData[] datas;
}

[Serializable]
public class respStageEditors
{
	public eServerResult result;
	public stUserBaseData[] datas;
	public stUserStage[] userStages;
}

[Serializable]
public class respMailList
{
	public eServerResult result;
	public stMail[] listMail;
}

[Serializable]
public class respSendMail
{
	public eServerResult result;
}

[Serializable]
public class respCurClientVer
{
	public eServerResult result;
	public int curVer;
}

[Serializable]
public class respSendListLog
{
	public eServerResult result;
}

[Serializable]
public class respNoticeList
{
	public eServerResult result;
	public stNotice[] listNotice;
}

[Serializable]
public class respPayload
{
	public CommonErrorCode result;
	public string payloadId;
}

[Serializable]
public class respPurchaseItem
{
	public CommonErrorCode result;
}

[Serializable]
public class respPromotionList
{
	public eServerResult result;
	public stPromotion[] listPromotion;
}

[Serializable]
public class respEntryPromotion
{
	public eError result;
	/// <summary>
	/// The promotion entered, with its entry count and target.
	/// </summary>
	public stPromotion promotion;
}
