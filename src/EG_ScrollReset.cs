using UnityEngine;

/// <summary>
/// Puts a scroll view and its clipping panel back at their starting position.
/// </summary>
public class EG_ScrollReset : MonoBehaviour {

    UIScrollView _scroll;
    UIPanel      _panel;

    void Start()
    {
        // panel 을 찾고, 위치를 원상태로 돌린다. (스크롤이 바뀔때 위치도 변할 떄 )
        _panel = GetComponent<UIPanel>();
        _scroll = GetComponent<UIScrollView>();
    }

    /// <summary>
    /// Needs Start to have run first, since the panel and scroll view are only looked up there.
    /// </summary>
    public void ResetScroll()
    {
        _scroll.ResetPosition();
        transform.localPosition = Vector3.zero;
        _panel.clipOffset = Vector3.zero;
    }


}
