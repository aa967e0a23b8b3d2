/*
 * Shows one promotion's image, progress slider, state text and optional entry button. Assigning
 * promotionID reopens the window, which looks up the promotion's reward kind and user state and
 * refreshes the button and then the labels. Update keeps asking PromotionManager for the image
 * until a texture is returned. Entry registers the user through the web request, stores the
 * returned promotion and redraws.
 */
using UnityEngine;

public class Popup_Promotion : BasePopup
{
	public UITexture		_uiTexture;
	public UILabel			_uiLabelState;
	public UILabel			_uiLabelEntryCount;
	public UISlider			_uiSlider;

	public GameObject		_goEntryButton;

	/// <summary>
	/// UI text ID whose {0} is replaced by the promotion's entryCount.
	/// </summary>
	public int				_entryMsgID = 10224;

	protected int					_promotionID;
	protected ePromotionReward		_reward;
	protected ePromotionUserState	_state;

	/// <summary>
	/// Write-only; every assignment also reruns OnWindow.
	/// </summary>
	public int promotionID
	{
		set
		{
			_promotionID = value;
			OnWindow();
		}
	}

	public override void OnWindow()
	{
		base.OnWindow();

		SetPromotionState();
	}

	protected override void Update()
	{
		// Polls each frame while no texture is set, because GetTexture may return null until the
		// image is available.
		if(null == _uiTexture.mainTexture)
		{
			var data			= MonoSingleton<PromotionManager>.Instance.GetPromotion(_promotionID);
			Texture2D texture	= MonoSingleton<PromotionManager>.Instance.GetTexture(data.imageUrl);

			if(null != texture)
			{
				_uiTexture.mainTexture = texture;
			}
		}
	}

	public override void OnClose()
	{
		base.OnClose();

		Destroy(gameObject);
	}

	public void Entry()
	{
		// The response is parsed as JSON; any result other than NONE shows that error and leaves
		// the display unchanged.
		SlWebPromotion.Inst.RequestEntryPromotion(Singleton<GameInfo>.Instance.userId, _promotionID, (param) =>
		{
			var response	= JsonUtility.FromJson<respEntryPromotion>(param);
			if(response.result != eError.NONE)
			{
				Popup_MessageBox.ShowError((int)response.result);
				return;
			}

			MonoSingleton<PromotionManager>.Instance.UpdatePromotion(response.promotion);

			SetPromotionState();
			MCSendPacket.Instance.OnSaveGameData(null);
		});
	}

	protected void SetPromotionState()
	{
		var promotion = MonoSingleton<PromotionManager>.Instance.GetPromotion(_promotionID);
		// An unknown ID logs an error and destroys the popup instead of drawing it.
		if(null == promotion)
		{
			RenviliaLog.LogE("Invalid promotion id : " + _promotionID);
			Destroy(gameObject);
			return;
		}

		_reward		= MonoSingleton<PromotionManager>.Instance.GetPromotionReward(_promotionID);
		_state		= MonoSingleton<PromotionManager>.Instance.GetPromotionUserState(_promotionID);

		// UpdateButton runs first because the Drawlots label depends on whether the entry button
		// ended up active.
		UpdateButton(promotion);
		UpdateLabel(promotion);
	}

	protected void UpdateButton(stPromotion promotion)
	{
		switch(_reward)
		{
		case ePromotionReward.Immediate:
		case ePromotionReward.Lumpsum:
			_goEntryButton.SetActive(false);
			break;
		case ePromotionReward.Drawlots:
			_goEntryButton.SetActive(ePromotionUserState.Complete == _state);
			break;
		}

		// Progress as a ratio; for example userData 3 and targetNumber 10 gives 0.3.
		_uiSlider.value = (float)promotion.userData / (float)promotion.targetNumber;
	}

	protected void UpdateLabel(stPromotion promotion)
	{
		switch(_reward)
		{
		case ePromotionReward.Immediate:
			_uiLabelEntryCount.enabled	= false;
			_uiLabelState.text			= SlXmlMgr.Instance.GetUIText(
				(promotion.userData >= promotion.targetNumber)
				? 10222
				: 10223);
			break;
		case ePromotionReward.Lumpsum:
			_uiLabelEntryCount.enabled	= false;
			_uiLabelState.text			= SlXmlMgr.Instance.GetUIText(
				(promotion.userData >= promotion.targetNumber) 
				? 10221
				: 10223);
			break;
		case ePromotionReward.Drawlots:
			_uiLabelEntryCount.enabled	= true;
			_uiLabelEntryCount.text		= string.Format(SlXmlMgr.Instance.GetUIText(_entryMsgID), promotion.entryCount);

			if(_goEntryButton.activeSelf)
			{
				_uiLabelState.text = string.Empty;
			}
			else
			{
				// Uses the enum's ordering: any state at or past Complete counts as achieved.
				_uiLabelState.text = SlXmlMgr.Instance.GetUIText(ePromotionUserState.Complete <= _state ? 10221 : 10223);
			}
			break;
		}
	}
}
