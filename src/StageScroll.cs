/*
 * Scrolls a column of stage panels in depth on vertical drags. Each panel is moved along z and
 * placed lower the farther it is from z 0. Panels between the back and front markers are also
 * scaled by how far they are from the back marker.
 */
using UnityEngine;


public class StageScroll : MonoBehaviour
{
    public Transform _frontPos = null;
    public Transform _backPos = null;
    public Camera _camera = null;

    public UIPanel[] _stagePanels = new UIPanel[0];
    public float _scrollSpeed = 1f;

    // Use this for initialization
    void Start()
    {
        Scroll(0f);
    }

    void OnDrag(Vector2 delta)
    {
        // Dragging up stops once the first panel's z is below zero, and dragging down stops once
        // the last panel's z is above zero.
        if (0f < delta.y)
        {
            if(0f > _stagePanels[0].transform.localPosition.z)
            {
                return;
            }
        }

        int index = _stagePanels.Length - 1;

        if (0f > delta.y)
        {
            if (0f < _stagePanels[index].transform.localPosition.z)
            {
                return;
            }
        }

        Scroll(delta.y);
    }
    
    protected void Scroll(float delta)
    {
        float length = (_frontPos.transform.localPosition - _backPos.transform.localPosition).magnitude;

        foreach (UIPanel uiPanle in _stagePanels)
        {
            Vector3 localPos = uiPanle.transform.localPosition;

            localPos.z += delta * _scrollSpeed;
            // The y position mirrors the distance from z 0: a z of 5 or of -5 both give y -5.
            localPos.y = - Mathf.Abs(localPos.z);
            
            if (localPos.z < _frontPos.transform.localPosition.z)
            {
                if (localPos.z > _backPos.transform.localPosition.z)
                {
                    // The ratio is the panel's distance from the back marker divided by the marker
                    // span, doubled. A ratio of 0.5 gives size 1 and scale (1,1,1); 0.25 gives 0.5
                    // and scale (0.125,0.125,0.5). Panels outside the markers keep their last
                    // scale.
                    float targetLength = (_backPos.transform.localPosition - localPos).magnitude;
                    float ratio = targetLength / length;

                    Vector3 size = Vector3.one * ratio * 2f;

                    uiPanle.transform.localScale = new Vector3(size.x * size.x * size.x, size.y * size.y * size.y, size.z);
                }
            }

            uiPanle.transform.localPosition = localPos;
        }
    }
}
