/*
 * Plays a two-phase slide of TargetObject through a clipped UIPanel copy. Start hides the target,
 * clones it under this object and sizes the clip region to its widest and tallest widget. In
 * slides the copy down by the clip height, then moves this object to TargetPos and places the copy
 * one height above. Out then slides the copy down to rest. When Out completes, it releases the
 * EventCountManager lock taken in Awake, destroys this object and shows the target at TargetPos.
 */
using System;
using UnityEngine;

public class DirectSlotLink : MonoBehaviour
{
    protected UIPanel _panel;
    protected delegate void Func();
    protected Func func;
    protected float _height;
    protected float _elapsedTime;
    protected GameObject _copyObject;
    /// <summary>
    /// Length of each phase in seconds: 0.5 lets _elapsedTime reach 1 in half a second.
    /// </summary>
    public float _timeSpeed = 1f;

    public GameObject TargetObject { get; set; }
    public Vector3 TargetPos { get; set; }

    // Use this for initialization
    void Awake () {
        EventCountManager.Instance.Lock(this);
    }

    void Start () {
        _panel = GetComponent<UIPanel>();

        // One depth above the panel holding the target, so the copy draws on top of it.
        _panel.depth = TargetObject.GetComponentInParent<UIPanel>().depth + 1;

        func = new Func(In);

        _copyObject = Instantiate<GameObject>(TargetObject);
        _copyObject.transform.localPosition = Vector3.zero;
        Help.SetParent(_copyObject.transform, this.transform, Help.eSetAttachType.RESTORE);

        TargetObject.SetActive(false);

        _copyObject.SetActive(false);
        _copyObject.SetActive(true);

        Vector4 vvv = _panel.baseClipRegion;
        UIWidget[] widgets = TargetObject.GetComponentsInChildren<UIWidget>();
        // The clip region only grows: a 100x40 region with a 120x30 widget becomes 120x40.
        foreach(UIWidget widget in widgets)
        {
            if (vvv.z < widget.width)
            {
                vvv.z = widget.width;
            }
            if(vvv.w < widget.height)
            {
                vvv.w = widget.height;
            }
        }
        _height = vvv.w;
        _panel.baseClipRegion = vvv;
    }
    
	void Update () {
        // func is In first and Out after the switch; each phase ends when _elapsedTime reaches 1.
        _elapsedTime += Time.deltaTime * (1f / _timeSpeed);
        func();
    }

    void In()
    {
        Vector3 position = _copyObject.transform.localPosition;
        if(1 <= _elapsedTime)
        {
            func = new Func(Out);
            position.y = _height;
            _elapsedTime = 0;

            transform.localPosition = TargetPos;
        }
        else
        {
            position.y = -_height * _elapsedTime;
        }

        _copyObject.transform.localPosition = position;
    }

    void Out()
    {
        if(1 <= _elapsedTime)
        {
            if(null != EventCountManager.Instance)
                EventCountManager.Instance.RemoveLock(this);
            Destroy(gameObject);

            TargetObject.SetActive(true);
            TargetObject.transform.localPosition = TargetPos;
        }
        else
        {
            Vector3 position = _copyObject.transform.localPosition;

            position.y = _height - _height * _elapsedTime;

            _copyObject.transform.localPosition = position;
        }
    }
}
