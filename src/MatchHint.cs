using UnityEngine;

/// <summary>
/// Shows the player a block that can make a match: while on (the user-input step), after _delay seconds
/// _goHint is put on a block FindBlockMatchPassible finds; off hides it and restarts the wait.
/// </summary>
public class MatchHint : MonoBehaviour
{
	protected static MatchHint _instance;

	public float _delay = 5f;
	public GameObject _goHint;

	protected bool _on;
	protected float _elapsed;
	protected Block _hintBlock;

	void Awake()
	{
		_instance = this;
		Hide();
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	public static void OnOff(bool on)
	{
		if (_instance == null)
			return;
		_instance._on = on;
		_instance._elapsed = 0f;
		_instance.Hide();
	}

	protected void Hide()
	{
		_hintBlock = null;
		if (_goHint != null)
			_goHint.SetActive(false);
	}

	void Update()
	{
		if (!_on || _hintBlock != null)
			return;
		_elapsed += Time.deltaTime;
		if (_elapsed < _delay)
			return;

		FindBlockMatchPassible finder = InstanceAvatar.Get<FindBlockMatchPassible>();
		_hintBlock = finder != null ? finder.FindMatchBlock() : null;
		if (_hintBlock == null)
		{
			_elapsed = 0f;
			return;
		}
		if (_goHint != null)
		{
			_goHint.transform.position = _hintBlock.transform.position;
			_goHint.SetActive(true);
		}
	}
}
