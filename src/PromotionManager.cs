using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The running promotions the server lists with the player's progress in each (userData towards
/// targetNumber, entryCount), and their images by url. The server lists only running promotions.
/// </summary>
public class PromotionManager : MonoSingleton<PromotionManager>
{
	protected List<stPromotion> _promotions = new List<stPromotion>();
	protected Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();
	protected List<string> _loading = new List<string>();

	public List<stPromotion> Promotions { get { return _promotions; } }

	/// <summary>Starts loading the images of the listed promotions, then calls back.</summary>
	public void CheckPromotion(Static.functionParam1 callback)
	{
		foreach (stPromotion promotion in _promotions)
		{
			GetTexture(promotion.imageUrl);
		}

		if (callback != null)
		{
			callback(_promotions.Count);
		}
	}

	/// <summary>After a save (online): fetches the list again, with the progress the save made.</summary>
	public void SendPromotion()
	{
		if (!Singleton<NetConfig>.Instance.IsOnline) return;

		SlWebPromotion.Inst.RequestPromotionList(Singleton<GameInfo>.Instance.userId, (json) =>
		{
			respPromotionList resp = JsonUtility.FromJson<respPromotionList>(json);
			if (resp.result == eServerResult.Success)
			{
				SetPromotionList(resp.listPromotion);
			}
		});
	}

	public void SetPromotionList(stPromotion[] promotions)
	{
		_promotions.Clear();
		if (promotions != null)
		{
			_promotions.AddRange(promotions);
		}
	}

	public void UpdatePromotion(stPromotion promotion)
	{
		if (promotion == null) return;

		int index = _promotions.FindIndex(p => p.promotionId == promotion.promotionId);
		if (0 <= index)
		{
			_promotions[index] = promotion;
		}
		else
		{
			_promotions.Add(promotion);
		}
	}

	public stPromotion GetPromotion(int promotionId)
	{
		return _promotions.Find(p => p.promotionId == promotionId);
	}

	public bool IsActivePromotion(int promotionId)
	{
		return GetPromotion(promotionId) != null;
	}

	public ePromotionReward GetPromotionReward(int promotionId)
	{
		stPromotion promotion = GetPromotion(promotionId);
		return promotion != null ? (ePromotionReward)promotion.rewardType : ePromotionReward.Immediate;
	}

	/// <summary>Complete once userData reaches targetNumber; Entry while on the way.</summary>
	public ePromotionUserState GetPromotionUserState(int promotionId)
	{
		stPromotion promotion = GetPromotion(promotionId);
		if (promotion == null || 0 >= promotion.userData) return ePromotionUserState.None;

		return promotion.userData >= promotion.targetNumber ? ePromotionUserState.Complete : ePromotionUserState.Entry;
	}

	/// <summary>The image when loaded; otherwise null, and its load is started. A url without a scheme is under noticeUrl.</summary>
	public Texture2D GetTexture(string url)
	{
		if (string.IsNullOrEmpty(url)) return null;

		Texture2D texture;
		if (_textures.TryGetValue(url, out texture)) return texture;

		if (!_loading.Contains(url))
		{
			_loading.Add(url);
			StartCoroutine(LoadTexture(url));
		}
		return null;
	}

	protected IEnumerator LoadTexture(string url)
	{
		WWW www = new WWW(url.Contains("://") ? url : Singleton<StringData>.Instance.GetData("noticeUrl") + url);
		yield return www;

		_loading.Remove(url);
		if (www.isDone && string.IsNullOrEmpty(www.error) && www.texture != null)
		{
			_textures[url] = www.texture;
		}
		www.Dispose();
	}
}
