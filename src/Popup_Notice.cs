/*
 * Shows notice images from NoticeManager one at a time. OnWindow starts a download coroutine for
 * each notice without a cached texture and blocks Esc until the pending count returns to zero;
 * then the first viewable notice appears. Next and previous go through SetNotice, which skips
 * notices marked no-more-view. Stepping past the last notice closes the popup and calls the
 * NoticeManager callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Popup_Notice : BasePopup
{
    protected int _currIndex = 0;
    public string _strLocalDir = "../Patch/Notice/";
    public string _strServerDir = "Notice/";
    public UITexture _uiTexture;
    /// <summary>
    /// Downloads started and not yet finished; the load that brings this to zero shows the first
    /// notice.
    /// </summary>
    protected int _pendingLoads = 0;

    public override void OnWindow()
    {
        base.OnWindow();
        _currIndex = 0;
        GetNotice();
    }

    /// <summary>
    /// Esc and close advance to the next notice instead of closing; while downloads block Esc this
    /// returns without doing anything.
    /// </summary>
    public override void OnClose()
    {
        if (MonoSingleton<WindowManager>.Instance.enableEsc == false)
            return;

        OnNext();
    }

    /// <summary>
    /// Releases the Esc block and notifies NoticeManager before the popup closes.
    /// </summary>
    protected void Close()
    {
        MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);
        MonoSingleton<NoticeManager>.Instance.Callback();
        base.OnClose();
    }

    protected void GetNotice()
    {
        int missing = 0;
        for (int i = 0; i < MonoSingleton<NoticeManager>.Instance.Notice.Count; ++i)
        {
            if (MonoSingleton<NoticeManager>.Instance.GetNoticeTexture(MonoSingleton<NoticeManager>.Instance.Notice[i].url) == null)
            {
                missing++;
                _pendingLoads++;
                StartCoroutine(LoadNoticeTexture(i));
            }
        }


        // Esc stays disabled until every texture load has finished. The last load then shows the first
        // notice.
        if (missing > 0)
            MonoSingleton<WindowManager>.Instance.ReqDisableEsc(this);
        else
            SetNotice(_currIndex, 1);
    }

    protected IEnumerator LoadNoticeTexture(int index)
    {
        // The URL is the configured noticeUrl prefix plus the notice's url.
        WWW www = new WWW(Singleton<StringData>.Instance.GetData("noticeUrl") + MonoSingleton<NoticeManager>.Instance.Notice[index].url);
        yield return www;
        // Decremented before the result is checked, so a failed download still counts as finished.
        _pendingLoads--;
        try
        {
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                MonoSingleton<NoticeManager>.Instance.AddNoticeTexture(MonoSingleton<NoticeManager>.Instance.Notice[index].url, (Texture2D)Texture2D.Instantiate(www.texture));

                www.Dispose();
                www = null;
            }
        }
        catch (System.Exception e)
        {
            RenviliaLog.Log(e);
        }

        // The popup is shown once every download has finished, whether or not it succeeded.
        if (_pendingLoads == 0)
        {
            MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);
            SetNotice(0, 1);
        }
    }

    public void NoMoreNotice()
    {
        OnNextThisNoMoreView();
    }

    public void OnClickNotice()
    {
        if (0 > _currIndex || MonoSingleton<NoticeManager>.Instance.Notice.Count <= _currIndex)
            return;

        stNotice notice = MonoSingleton<NoticeManager>.Instance.Notice[_currIndex];
        if (!string.IsNullOrEmpty(notice.webUrl))
        {
            Application.OpenURL(notice.webUrl);
        }
    }

    public void OnNextThisNoMoreView()
    {
        if (0 <= _currIndex && MonoSingleton<NoticeManager>.Instance.Notice.Count > _currIndex)
        {
            stNotice notice = MonoSingleton<NoticeManager>.Instance.Notice[_currIndex];

            if (notice != null)
            {
                MonoSingleton<NoticeManager>.Instance.AddNoView(notice.url);
            }
        }

        OnNext();
    }

    public void OnNext()
    {
        if (false == SetNotice(_currIndex + 1, 1))
        {
            Close();
        }
    }

    public void OnPrev()
    {
        SetNotice(_currIndex - 1, -1);
    }

    /// <summary>
    /// Walks from index in steps of add (+1 or -1) past no-more-view notices. It returns false on
    /// leaving the list, so OnNext on the last notice gets false and closes, while OnPrev on the
    /// first does nothing.
    /// </summary>
    protected bool SetNotice(int index, int add)
    {
        if (0 > index || MonoSingleton<NoticeManager>.Instance.Notice.Count <= index)
            return false;
        stNotice notice = MonoSingleton<NoticeManager>.Instance.Notice[index];
        if (MonoSingleton<NoticeManager>.Instance.IsConstainNoMoreView(notice.url))
            return SetNotice(index + add, add);

        _currIndex = index;

        _uiTexture.mainTexture = MonoSingleton<NoticeManager>.Instance.GetNoticeTexture(notice.url);
        _uiTexture.MakePixelPerfect();
        return true;
    }

    /// <summary>
    /// Returns false when the saved no-more-notice value's first comma-separated field equals the
    /// string from Help.GetTimeString, or when there are no notices.
    /// </summary>
    public static bool hasNotice()
    {
        if (PlayerPrefs.HasKey(Static._noMoreNotice))
        {
            string[] temp = PlayerPrefs.GetString(Static._noMoreNotice).Split(new char[] { ',' });
            string strDayCheck = Help.GetTimeString(Static._dayChecker);
            if (temp[0] == strDayCheck) return false;
        }


        if (0 >= MonoSingleton<NoticeManager>.Instance.Notice.Count)
            return false;


        return true;
    }
}
