/*
 * Gives _goScaleTarget a temporary scale pulse driven by a TweenScale. Setting BlockScale to a
 * value other than 1 restarts the tween. Update scales the target by 1 + |scale-1| times the
 * tween's x value, and once that value reaches 0 it resets to 1 and disables itself.
 */
using UnityEngine;

public class BlockScaling : MonoBehaviour
{
    protected TweenScale _tween;
    public GameObject _goScaleTarget;
    protected float _scale = 1f;

    public BlockScaling() {
    }

    public float BlockScale
    {
        set
        {
            // A new scale other than 1 is ignored while a pulse is active (_scale is not 1);
            // setting 1 always resets the target at once.
            if(1 == _scale || 1 == value)
            {
                _scale = value;
                if(1 == value)
                {
                   _goScaleTarget.transform.localScale = Vector3.one;
                }
                else
                {
                    enabled = true;
                    if(null == _tween)
                    {
                        _tween = GetComponent<TweenScale>();
                    }
                    _tween.enabled = true;
                    _tween.ResetToBeginning();
                    _tween.PlayForward();
                }
            }
        }
    }

    void Update()
    {
        if(null == _tween)
        {
            _tween = GetComponent<TweenScale>();
        }

        float value = _tween.value.x;
        if (0 >= value)
        {
            value = 0;
            _scale = 1f;
            enabled = false;
            _tween.enabled = false;
        }
        // Scale 0.5 with tween x 0.4 gives 1 + 0.5*0.4 = 1.2; because the absolute difference is
        // used, values below 1 still enlarge.
        _goScaleTarget.transform.localScale = Vector3.one + Vector3.one * (Mathf.Abs(_scale - 1) * value);
    }
}
