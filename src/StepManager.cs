using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the stage's turn steps. Each TurnStep below this object is a step named after its
/// GameObject ("USER_INPUT", "BLOCK_DRAG_MOVE" ...). A step asks for the next one by name
/// (NextStep); at the next frame the current step leaves (OnLeave), the named one enters (OnEnter),
/// and the current step's OnUpdate runs once a frame. EndStep stops the stepping.
/// </summary>
public class StepManager : MonoBehaviour
{
	/// <summary>
	/// The first step; empty starts with the first step found under this object.
	/// </summary>
	public string _startStepName = string.Empty;

	protected Dictionary<string, TurnStep> _steps = new Dictionary<string, TurnStep>();
	protected TurnStep _currStep;
	protected string _nextStep;
	protected bool _isEnd = false;

	/// <summary>
	/// The pending step name; a later set in the same frame replaces an earlier one.
	/// </summary>
	public string NextStep
	{
		get { return _nextStep; }
		set { _nextStep = value; }
	}

	public TurnStep GetCurrStep
	{
		get { return _currStep; }
	}

	public string CurrStepName
	{
		get { return (null != _currStep) ? _currStep.name : string.Empty; }
	}

	public bool IsEnd
	{
		get { return _isEnd; }
	}

	void Awake()
	{
		foreach (TurnStep step in GetComponentsInChildren<TurnStep>(true))
		{
			AddStep(step);
			if (string.IsNullOrEmpty(_startStepName))
				_startStepName = step.name;
		}
		_nextStep = _startStepName;
	}

	/// <summary>
	/// Steps are shown only while current, so each one starts hidden; a step needs its own object
	/// (a child), as OnLeave hides it.
	/// </summary>
	public void AddStep(TurnStep step)
	{
		if (_steps.ContainsKey(step.name))
		{
			Debug.LogWarning("StepManager : two steps named " + step.name);
			return;
		}
		step.stepManager = this;
		_steps.Add(step.name, step);
		if (step.gameObject != gameObject)
		{
			step.gameObject.SetActive(false);
		}
	}

	public TurnStep GetStep(string name)
	{
		TurnStep step;
		return _steps.TryGetValue(name, out step) ? step : null;
	}

	public void EndStep()
	{
		_isEnd = true;
		_nextStep = null;
	}

	void Update()
	{
		if (_isEnd)
			return;

		if (false == string.IsNullOrEmpty(_nextStep))
		{
			string name = _nextStep;
			_nextStep = null;

			TurnStep next = GetStep(name);
			if (null == next)
			{
				Debug.LogError("StepManager : no step named " + name);
			}
			else
			{
				if (null != _currStep)
					_currStep.OnLeave();
				_currStep = next;
				_currStep.OnEnter();
			}
		}

		if (false == _isEnd && null != _currStep)
		{
			_currStep.OnUpdate();
		}
	}
}
