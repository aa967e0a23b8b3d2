/*
 * Places a LightningBoltScript found among the children between two points and keeps it on screen
 * for _showTime seconds. Show stores the endpoints and a completion message, then resets the
 * timer. Update advances the timer; when it reaches _showTime, Update sends _functionName with
 * _returnVal to _functionTarget through SendMessage. The object then destroys itself unless Show
 * was called with infinite set.
 */
using DigitalRuby.LightningBolt;
using UnityEngine;

public class EffectLightningBolt : MonoBehaviour
{
    //-------------------------------------------------------------------//
    protected LightningBoltScript _lightning = null;

    public float _showTime = 0.08f;
    protected float _elapsedTime = 0f;

    protected float _length;

    protected Vector3 _start;
    protected Vector3 _end;

    //송신할 오브젝트와 메서드
    protected GameObject _functionTarget;
    protected string _functionName;
    protected object _returnVal;

    protected Vector3 _dir;
    //-------------------------------------------------------------------//
    //무한루프 여부 true일 경우, 스스로 파괴가 되지 않는다
    protected bool _isInfinite;
    protected float _currLength;
	//-------------------------------------------------------------------//
	private void Awake()
	{
        _lightning = GetComponentInChildren<LightningBoltScript>();
	}
	//-------------------------------------------------------------------//
	private void Update()
    {
        //표시 후 삭제 처리
        if (_showTime > _elapsedTime)
        {
            _elapsedTime += Time.deltaTime;
            // Clamping to _showTime makes the completion block below run once, because the outer
            // check fails from the next frame on.
            if (_showTime < _elapsedTime) { _elapsedTime = _showTime; }

            //표현시간 완료 시 Send Message
            if (_showTime <= _elapsedTime)
            {
                //Send
                if (_functionTarget != null && !string.IsNullOrEmpty(_functionName))
                {
                    _functionTarget.SendMessage(_functionName, _returnVal, SendMessageOptions.DontRequireReceiver);
                }
                _functionTarget = null;
                _returnVal = null;

                //자신을 파괴(무한 표시가 아닐 경우) 
                if (!_isInfinite) { GameObject.Destroy(this.gameObject); }
            }
        }
    }
    //-------------------------------------------------------------------//
    public void Show(Vector3 start, Vector3 end, GameObject functionTarget, string functionName, object returnVal, bool infinite = false)
    {
        _start = start;
        _end = end;
        _functionTarget = functionTarget;
        _functionName = functionName;
        _returnVal = returnVal;
        _isInfinite = infinite;
        // Resetting the elapsed time restarts the countdown, so calling Show again on an infinite
        // bolt sends a new completion message after another _showTime.
        _elapsedTime = 0;

        Show(start, end);
    }
    protected void Show(Vector3 start, Vector3 end)
    {
        _lightning.StartObject.transform.position = start;
        _lightning.EndObject.transform.position = end;

        _length = _dir.magnitude;
    }
    //-------------------------------------------------------------------//
}
