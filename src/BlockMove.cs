/*
 * Moves its block's transform frame by frame while enabled, along a straight line, a Bezier curve,
 * or a list of points. Each Move call picks the step function that Update runs after an optional
 * delay, and the speed multiplier ramps up from 1 while it runs. When the step disables the
 * component, Arrive resets the fields, sends the named message with its parameter, and can destroy
 * the object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 블럭이 움직이는 혹은 잠시 딜레이 되고 움직이는 기능을 구현. 움직이고 난 후 callback 함수를 호출함
/// </summary>
public class BlockMove : BlockComponent 
{
	// 딜레이를 했다가 움직이기 시작
	protected delegate void CallBack();
	/// <summary>
	/// Step function chosen by the latest Move, BezierMove or list Move call; Update invokes it
	/// each frame once the delay is over.
	/// </summary>
	protected CallBack Func;
	
	public enum eState
	{
		NONE,
		MOVE,
		PUSH,
	}
	
	protected float _elapsedTime = 0f;
	protected float _elapsedMoveWeight = 0f;
	protected UnityEngine.GameObject _functionTarget = null;
	protected string _functionName;
	protected object _param;
	protected float _delay = 0f;
	protected List<Vector3> _posLIST = new List<Vector3>();
	protected Vector3 _start = Vector3.zero;
	protected Vector3 _end = Vector3.zero;
	protected int _moveCount = 1;
	/// <summary>
	/// _moveTime as it stood at Awake. Every Move call and Arrive restore _moveTime from it, so a
	/// changed _moveTime only counts if set after a Move call, until arrival.
	/// </summary>
	protected float _orgMoveTime = 1f;
	protected bool _isLocal = true;

	public BlockMove.eState state{ get; set; }
	public override Block.eAttribute Attribute { get { return Block.eAttribute.Move; } }
	public override bool EnableDuplicate { get { return false; } }
	public float _moveTime = 0.33f;

	public List<Vector3> PosLIST { get { return _posLIST; } }
	public GameObject  FunctionTarget { get {return  _functionTarget; } }
	public string      FunctionName { get {return _functionName; } }
	
	public float Delay { set {_delay = value; } }
	public Vector3 bezierWeight { get; set; }
	/// <summary>
	/// _moveWeight caps the speed multiplier, and _weightTime is how fast the multiplier grows per
	/// second.
	/// </summary>
	public float _moveWeight = 2f;
	public float _weightTime = 5f;
	public bool IsLocal { set { _isLocal = value ;} }
	public bool SelfDestroy { get; set; }

	protected override void Awake()
	{
		// Disabled until a Move call, so Update does not run while idle.
		enabled = false; 
		SelfDestroy = false;
		bezierWeight = Vector3.zero;
		Func = MoveElaps;
		_orgMoveTime = _moveTime;
		state = BlockMove.eState.NONE;
	}
    private void Update()
    {
        // During the delay the block is held at the start position. Move calls do not reset
        // _delay, so it can be set through Delay either before or after them.
        if (0 < _delay)
        {
            _delay -= Time.deltaTime;
			if(_isLocal)
				transform.localPosition = _start;
			else
				transform.position = _start;
            return;
        }
		Func();
    }

    public override void Init()
	{
		enabled = false;
	}
	public void Move(Vector3 start, Vector3 end, UnityEngine.GameObject functionTarget, string moveEndFunctionName, object param, int moveCount = 1)
	{
		enabled = true;
		_start = start;
		_end = end;
		_moveCount = moveCount;
		_functionTarget =  functionTarget;
		_functionName = moveEndFunctionName;
		_param = param;
		_elapsedTime = 0f;
		_elapsedMoveWeight = 1f;
		_moveTime = _orgMoveTime;
		Func = MoveElaps;
	}
	public void BezierMove(Vector3 start, Vector3 end, Vector3 weight, UnityEngine.GameObject functionTarget, string moveEndFunctionName, object param, int moveCount = 1)
	{
		enabled = true;
		_start = start;
		_end = end;
		bezierWeight = weight;
		_moveCount = moveCount;
		_functionTarget =  functionTarget;
		_functionName = moveEndFunctionName;
		_param = param;
		_elapsedTime = 0f;
		_elapsedMoveWeight = 1f;
		_moveTime = _orgMoveTime;
		
		Func = BezierMoveElaps;
	}
	/// <summary>
	/// _moveCount becomes the number of points. The caller's list is kept by reference and emptied
	/// by Arrive's Clear.
	/// </summary>
	public void Move(List<Vector3> posLIST, UnityEngine.GameObject functionTarget, string moveEndFunctionName, object param)
	{
		enabled = true;
		_posLIST = posLIST;
		_moveCount = _posLIST.Count;
		_functionTarget =  functionTarget;
		_functionName = moveEndFunctionName;
		_param = param;
		_elapsedTime = 0f;
		_elapsedMoveWeight = 1f;
		_moveTime = _orgMoveTime;
		Func = MoveList;
	}
	#region MOVE
    protected void MoveElaps()
    {
        // Nominal duration is _moveTime times _moveCount, e.g. 0.33 × 2 = 0.66 s, shortened by the
        // growing multiplier. Clamping sets t to exactly 1, so the block lands on _end.
        float time2 = _moveTime * _moveCount;
        float elapsed2 = Time.deltaTime * GetElapsedWeightTime();
        _elapsedTime += elapsed2;
        if (time2 <= _elapsedTime)
        {
            _elapsedTime = time2;
            enabled = false;
        }
        float t2 = _elapsedTime / time2;
        Vector3 from2 = _start;
        Vector3 to2 = _end;
		if(_isLocal)
			transform.localPosition = Vector3.Lerp(from2, to2, t2);
		else
			transform.position = Vector3.Lerp(from2, to2, t2);
        Arrive();
    }
    protected void BezierMoveElaps()
    {
        float time2 = _moveTime * _moveCount;
        float elapsed2 = Time.deltaTime * GetElapsedWeightTime();
        _elapsedTime += elapsed2;
        if (time2 <= _elapsedTime)
        {
            _elapsedTime = time2;
            enabled = false;
        }
        float t3 = _elapsedTime / time2;
        Vector3 from2 = _start;
        Vector3 to2 = _end;
		if(_isLocal)
			transform.localPosition = Help.GetBezier(from2, to2, bezierWeight, t3);
		else
			transform.position = Help.GetBezier(from2, to2, bezierWeight, t3);
        Arrive();
    }
    protected void MoveList()
    {
        float elapsed2 = Time.deltaTime * GetElapsedWeightTime();
        _elapsedTime += elapsed2;
        // The segment comes from whole multiples of _moveTime and t from the remainder. With 0.33
        // and an elapsed 0.5, from3 is 1 and t4 ≈ 0.52 between points 1 and 2; once to3 reaches
        // the count, the block snaps to the last point.
        int from3 = (int)(_elapsedTime / _moveTime);
        float t4 = (_elapsedTime - from3 * _moveTime) / _moveTime;

        int to3 = from3 + 1;
        if (to3 >= _moveCount)
        {
            to3 = from3 = _moveCount - 1;
            t4 = 1f;
            enabled = false;
        }
        try
        {
			if(_isLocal)
				transform.localPosition = Vector3.Lerp(_posLIST[from3], _posLIST[to3], t4);
			else
				transform.position = Vector3.Lerp(_posLIST[from3], _posLIST[to3], t4);
        }
        catch
        {
			Block temp = GetComponent<Block>();

        }
        Arrive();
    }
	/// <summary>
	/// Called after every step but acts only once the step has disabled the component. Fields are
	/// reset before the message is sent, so a Move started by the receiver keeps its new settings.
	/// </summary>
	protected void Arrive()
	{
		if (!enabled)
		{
			IsLocal = true;
			_moveTime = _orgMoveTime;
			_elapsedMoveWeight = 1f;
			_delay = 0f;
			_posLIST.Clear();
			GameObject go = _functionTarget;
			string name = _functionName;
			_functionTarget = null;
			_functionName = string.Empty;
			state = eState.NONE;
			if (!string.IsNullOrEmpty(name) && go != null)
			{
				go.SendMessage(name, _param, SendMessageOptions.DontRequireReceiver);
			}

			if( SelfDestroy )
			{
				GameObject.Destroy(this.gameObject);
			}
		}
	}
	protected void Empty(){}
	protected float GetElapsedWeightTime()
	{
		// The multiplier grows before it is used, so even the first frame runs slightly faster
		// than 1×. With _weightTime 5 and _moveWeight 2, it reaches the cap after 0.2 s.
		_elapsedMoveWeight += Time.deltaTime * _weightTime;
		if(_moveWeight < _elapsedMoveWeight)
		{
			_elapsedMoveWeight = _moveWeight;
		}
		return _elapsedMoveWeight;
	}
	#endregion
}
