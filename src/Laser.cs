/*
 * Draws a beam that grows from a start point toward an end point. Show places and rotates the
 * object and resets the timer. Update then scales y from 0 up to _length over _showTime, sends the
 * stored message once, and either restarts the same beam or destroys the object.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
    public float _showTime = 0.08f;
    protected float _elapsedTime = 0.0f;

    protected float _length;
    protected Vector3 _start, _end;
    protected GameObject _functionTarget;
    protected string _functionName;
    protected object _returnVal;

    protected bool _isInfinite;

    void Update() {
        // When elapsed time reaches _showTime, Update does nothing until Show resets the timer.
        if( _showTime > _elapsedTime ) {
            _elapsedTime += Time.deltaTime;
            if( _showTime < _elapsedTime ) {
                _elapsedTime = _showTime;
            }
            
            Vector3 scale = Vector3.one;
            // For example, with _showTime 0.08, 0.04 elapsed and _length 50, scale.y is 25.
            scale.y = _length * (_elapsedTime / _showTime);
            this.transform.localScale = scale;

            if( _showTime <= _elapsedTime ) {
                if( null != _functionTarget && false == string.IsNullOrEmpty(_functionName)) {
                    _functionTarget.SendMessage(_functionName, _returnVal, SendMessageOptions.DontRequireReceiver);
                }
                _functionTarget = null;
                _returnVal = null;

                // An infinite beam replays with the same points, but the target was cleared above,
                // so the message goes out only on the first run.
                if (_isInfinite) {
                    Show(_start, _end);
                }
                else {
                    GameObject.Destroy(this.gameObject);
                }
            }
        }
    }

    //////
    // 레이저를 사용
    //////
    public void Show(Vector3 start, Vector3 end, GameObject functionTarget, string functionName, object returnVal, bool infinite = false) {
        // The arguments are stored so that an infinite beam can replay them and the message can be
        // sent when the growth ends.
        _start = start;
        _end = end;
        _functionTarget = functionTarget;
        _functionName = functionName;
        _returnVal = returnVal;
        _isInfinite = infinite;

        Show(start, end);
    }
    protected void Show(Vector3 start, Vector3 end) {
        _elapsedTime = 0.0f;
        this.transform.localPosition = start;

        // Stores half the distance between the points, so two points 100 apart give a final y
        // scale of 50.
        _length = (end - start).magnitude / 2.0f;
 
        Vector3 angle = this.transform.eulerAngles;
        angle.z = -Help.Angle(start, end);
        this.transform.eulerAngles = angle;
    }
}
