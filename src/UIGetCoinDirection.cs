/*
 * Popup that shows a coin count. Opening it blocks the escape key through WindowManager, and
 * closing it destroys the object. OnEnableEsc lifts the escape block.
 */
using UnityEngine;

public class UIGetCoinDirection : BasePopup {
	
	public UILabel _uiGetCoinCount;
    public string _strGetCoinFormat="x {0}";

    /// <summary>
    /// Write-only. Each assignment formats the number with Help.NumLabel and puts it into
    /// _strGetCoinFormat, so 5 with the default format becomes "x " followed by the formatted 5.
    /// </summary>
    public int Count { set { _uiGetCoinCount.text = string.Format(_strGetCoinFormat, Help.NumLabel(value)); } }

    public override void OnWindow()
    {
        base.OnWindow();
        MonoSingleton<WindowManager>.Instance.ReqDisableEsc(this);
    }

    public override void OnClose()
    {
        base.OnClose();

        Destroy(gameObject);
    }

    /// <summary>
    /// WindowEscape.cs 에서 윈도우가 닫히는 완료 콜백으로 사용중입니다.
    /// </summary>
    public void OnEnableEsc()
    {
        MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);
    }
}
