using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The notices the server lists (IntroNotice fills Notice), their downloaded textures by url, and
/// the urls the player asked not to see again (kept in PlayerPrefs under Static._noMoreViewNotice,
/// ',' separated). Callback runs what waits for the notice popup to close.
/// </summary>
public class NoticeManager : MonoSingleton<NoticeManager>
{
	protected List<stNotice> _notice = new List<stNotice>();
	protected Dictionary<string, Texture2D> _noticeTextures = new Dictionary<string, Texture2D>();

	/// <summary>Run (once) when the notice popup closes.</summary>
	public Static.function _callBack;

	public List<stNotice> Notice
	{
		get { return _notice; }
		set { _notice = value ?? new List<stNotice>(); }
	}

	public void Callback()
	{
		Static.function cb = _callBack;
		_callBack = null;
		if (cb != null)
		{
			cb();
		}
	}

	public void AddNoticeTexture(string url, Texture2D texture)
	{
		_noticeTextures[url] = texture;
	}

	public Texture2D GetNoticeTexture(string url)
	{
		Texture2D texture;
		return _noticeTextures.TryGetValue(url, out texture) ? texture : null;
	}

	public int GetNoticeTextureCount()
	{
		return _noticeTextures.Count;
	}

	protected List<string> NoView
	{
		get
		{
			List<string> urls = new List<string>();
			if (PlayerPrefs.HasKey(Static._noMoreViewNotice))
			{
				foreach (string url in PlayerPrefs.GetString(Static._noMoreViewNotice).Split(','))
				{
					if (!string.IsNullOrEmpty(url)) urls.Add(url);
				}
			}
			return urls;
		}
	}

	public bool IsConstainNoMoreView(string url)
	{
		return NoView.Contains(url);
	}

	public void AddNoView(string url)
	{
		List<string> urls = NoView;
		if (urls.Contains(url)) return;

		urls.Add(url);
		PlayerPrefs.SetString(Static._noMoreViewNotice, string.Join(",", urls.ToArray()));
	}
}
