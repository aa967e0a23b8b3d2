/*
 * Modal message box built from the MessageBox or MessageBox2 resource prefab under the scene's
 * PopupPosition, with title, comment, optional sounds and up to three callbacks. Clicking OK or
 * the second button runs that callback, clears the cancel callback and destroys the box. Closing
 * or destroying the box any other way runs the cancel callback instead. Each callback is taken out
 * of its field before it runs, so it fires at most once. The ShowError helpers turn error codes
 * into text and open a box with the error sound.
 */
using UnityEngine;

public class Popup_MessageBox : BaseMsgBox
{
    protected static GameObject _goMsgBox = null;

    /// <summary>
    /// Callbacks take no arguments; each field holds a multicast chain.
    /// </summary>
    public delegate void onButton();
    protected onButton _onOK;
    protected onButton _onBtn2;
    protected onButton _onCancel;

    /*###### ScriptGenerator Write VariableForEditor Start ######*/
    [UseTypeName]
    public UILabel _uiTitle = null;

    [UseTypeName]
    public UILabel _uiComment = null;

    [UseTypeName]
    public UIButton _uiBtnOK = null;

    [UseTypeName]
    public UIButton _uiBtn2OK = null;

    /*###### ScriptGenerator Write VariableForEditor End ######*/

    public onButton OnOK
    {
        // Assigning adds to the chain instead of replacing it, so setting OnOK twice runs both
        // handlers.
        set
        {
            _onOK += value;
        }
    }

    public onButton OnBtn2
    {
        set
        {
            _onBtn2 += value;
        }
    }

    public onButton OnCancel
    {
        set
        {
            _onCancel += value;
        }
    }

    protected override void OnDestroy()
    {
        if( null != _onCancel )
        {
            onButton temp = _onCancel;
            _onCancel = null;
            // Copy-then-clear lets the cancel handler close or destroy the box again without
            // running itself a second time.
            temp();
        }
        base.OnDestroy();
    }

    public override void OnClose()
    {
        if( null != _onCancel)
        {
            onButton temp = _onCancel;
            _onCancel = null;
            temp();
        }
        // The object is destroyed after the base close; OnDestroy then finds the cancel field
        // already empty.
        base.OnClose();
        Destroy(gameObject);
    }

    public string SetTitle
    {
        set
        {
            if (_uiTitle != null)
            {
                _uiTitle.text = value;
            }
        }
    }

    public string SetComment
    {
        set
        {
            if (_uiComment != null)
            {
                _uiComment.text = value;
            }
        }
    }

    public void OnClickOK()
    {   
        // With no OK handler set, the cancel handler stays in place and fires from OnDestroy when
        // the box is destroyed.
        if ( null != _onOK )
        {
            onButton temp = _onOK;
            _onOK = null;
            temp();
            // Cleared after the OK handler so the destruction below does not also report a cancel;
            // a cancel handler added inside the OK handler is dropped as well.
            _onCancel = null;
        }
        base.OnClose();
        // 컨트롤 가능하도록.
        Destroy( gameObject );
    }

    public void OnBtn2OK()
    {
        if ( null != _onBtn2 )
        {
            onButton temp = _onBtn2;
            _onBtn2 = null;
            temp();
            _onCancel = null;
        }
        // Calls the base close directly rather than this class's OnClose, which would run the
        // cancel handler.
        base.OnClose();
        // 컨트롤 가능하도록.
        Destroy( gameObject );
    }

    public void ShowOKBtn( bool show )
    {
        // Only the first button is toggled; the second button is left as it is.
        _uiBtnOK.gameObject.SetActive( show );
    }

    /// <param name="comment"></param>
    /// <param name="onSoundName">사운드매니저의 경로가 시작되는 값을 넣어줌.</param>
    /// <param name="offSoundName">사운드매니저의 경로가 시작되는 값을 넣어줌.</param>
    public static Popup_MessageBox Create( string comment = "", string onSoundName = "", string offSoundName = "", string title = "Alram" )
    {
        // Parents the box to the first PopupPosition found in the scene.
        PopupPosition parent = FindObjectOfType<PopupPosition>();
        GameObject go = Singleton<ResourceLoader>.Instance.LoadFromResource<GameObject>( "MessageBox" );
        Help.SetParent(go.transform, parent.transform, Help.eSetAttachType.INIT);

        Popup_MessageBox msgBox = go.GetComponent<Popup_MessageBox>();
        msgBox.SetTitle = title;
        msgBox.SetComment = comment;
        // Empty or null sound names keep the prefab's own sounds.
        if (!string.IsNullOrEmpty(onSoundName))
        {
            msgBox._onWindowSound = onSoundName;
        }

        if (!string.IsNullOrEmpty(offSoundName))
        {
            msgBox._offWindowSound = offSoundName;
        }
        msgBox.OnWindow();

        return msgBox;
    }


    /// <summary>
    /// Same setup as Create, but loads the MessageBox2 prefab.
    /// </summary>
    public static Popup_MessageBox Create2Btn(string comment = "", string onSoundName = "", string offSoundName = "", string title = "Alram")
    {
        PopupPosition parent = FindObjectOfType<PopupPosition>();
        GameObject go = Singleton<ResourceLoader>.Instance.LoadFromResource<GameObject>("MessageBox2");
        Help.SetParent(go.transform, parent.transform, Help.eSetAttachType.INIT);

        Popup_MessageBox msgBox = go.GetComponent<Popup_MessageBox>();
        msgBox.SetTitle = title;
        msgBox.SetComment = comment;
        if (!string.IsNullOrEmpty(onSoundName))
        {
            msgBox._onWindowSound = onSoundName;
        }

        if (!string.IsNullOrEmpty(offSoundName))
        {
            msgBox._offWindowSound = offSoundName;
        }
        msgBox.OnWindow();

        return msgBox;
    }


    public static Popup_MessageBox ShowError( int error )
    {
        // 최대 최대 최대_1 까지 자동으로 메시지 출력.
        Popup_MessageBox popupMsgBox = null;
        // Codes below 9001108 are read as eError values, and a listed value picks its UI text id;
        // for example NeedMoreDia shows text 10530. An unlisted code leaves msg at 0, and 0 is
        // passed to GetUIText.
        if ( 9001108 > error )
        {
            int msg = 0;
            switch ((eError)error)
            {
                case eError.NeedMorePickaxe:
                    msg = 15012;
                    break;
                case eError.NeedMoreShovel:
                    msg = 16237;
                    break;
                case eError.NeedMoreDia:
                    msg = 10530;
                    break;
                case eError.NeedMoreCoin:
                    msg = 10540;
                    break;
                case eError.AnymoreNoneAdventurer:
                    msg = 10574;
                    break;
                case eError.DontFindUser:
                    msg = 12522;
                    break;
                case eError.DontFindUserStage:
                    msg = 12523;
                    break;
                case eError.MaxUserStageSlot:
                    msg = 16202;
                    break;
            }
            popupMsgBox = Popup_MessageBox.Create( SlXmlMgr.Instance.GetUIText( msg ), "UIErrorSnd", string.Empty,"Alram");
        }
        else
        {
            // At or above the limit the raw number is shown, e.g. "ERROR - 9001200".
            popupMsgBox = Popup_MessageBox.Create( "ERROR - " + error, "UIErrorSnd",string.Empty, "Alram");
        }
        return popupMsgBox;
    }

    /// <summary>
    /// 네트워크 통신 에러 타입 출력 헬퍼
    /// </summary>
    /// <param name="result"></param>
    public static Popup_MessageBox ShowError(eServerResult result)
    {
        // Reads the ErrorMessage row numbered by the result code, in a column named after the
        // language short code; a Langshort of "en" would select "msgen_string".
        string message = SlXmlMgr.Instance.GetString("ErrorMessage", string.Format( "msg{0}_string", SlXmlMgr.Instance.Langshort), ( int )result);
        return Popup_MessageBox.Create(message, "UIErrorSnd", string.Empty, "Alram");
    }

    /*###### ScriptGenerator Write Source Start ######*/
    /*###### ScriptGenerator Write Source End ######*/
}
