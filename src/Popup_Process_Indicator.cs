/*
 * Busy-indicator overlay, created on first use as a single instance on a static panel layer.
 * Callers register with Show(true, key) and unregister with Show(false, key). The overlay stays
 * active while any key is registered, and each key also holds the window manager's escape-key
 * block. Close releases every key at once, and Update spins the sprite's fill from 0 to 1 once per
 * second.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_Process_Indicator : MonoBehaviour
{
    /*###### ScriptGenerator Write VariableForEditor Start ######*/
    public UISprite _uiIndicator = null;

    protected float _elapsedTime = 0;

    private static Popup_Process_Indicator _indicator;
    public static Popup_Process_Indicator Instance
    {
        get
        {
            if (_indicator == null)
            {
                // Created on first access, and again after OnDestroy has cleared the static
                // reference.
                _indicator = Popup_Process_Indicator.Create();
            }
            return _indicator;
        } 
    }

    /// <summary>
    /// Keys currently asking for the indicator; each key is stored only once.
    /// </summary>
    protected List<object> _disableEscReqLIST = new List<object>();

 
    void OnDestroy()
    {
        _indicator = null;
    }

    void Update()
    {
        _elapsedTime += Time.deltaTime;
        if (1f <= _elapsedTime)
        {
            // Subtracting keeps the leftover fraction so the cycle does not drift: 1.03 becomes
            // 0.03.
            _elapsedTime -= 1f;
        }

        _uiIndicator.fillAmount = _elapsedTime;
    }

    public void Show(bool show, object req)
    {
        if (show)
        {
            _elapsedTime = 0f;
            MonoSingleton<WindowManager>.Instance.ReqDisableEsc(req);
            if (!_disableEscReqLIST.Contains(req))
            {
                _disableEscReqLIST.Add(req);
            }
        }
        else
        {
            // Removing a key that was never added leaves the list unchanged, but the release is
            // still sent.
            _disableEscReqLIST.Remove(req);
            MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(req);
        }

        gameObject.SetActive(0 < _disableEscReqLIST.Count);
    }

    public void Close()
    {
        foreach (var req in _disableEscReqLIST)
        {
            MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(req);
        }
        _disableEscReqLIST.Clear();
        gameObject.SetActive(false);
    }

    /*###### ScriptGenerator Write Source Start ######*/
    /*###### ScriptGenerator Write Source End ######*/
    public static Popup_Process_Indicator Create()
    {
        GameObject go = Singleton<ResourceLoader>.Instance.LoadFromResource<GameObject>("process_indicator_panel_15");

        Transform parent = null;
        // Takes the first panel layer registered for 100000; if none is found, the parent passed
        // on is null.
        UtilStaticPanelParentLayer[] layers = UtilStaticPanelParentLayer.GetLayer(100000);
        if( 0 < layers.Length )
        {
            parent = layers[0].transform;
        }

        Help.SetParent(go.transform, parent, Help.eSetAttachType.INIT);

        return go.GetComponent<Popup_Process_Indicator>();
    }
}
