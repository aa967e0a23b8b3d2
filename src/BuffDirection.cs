/*
 * Drives a buff's on-screen effect object. While it is alive and _isEventObject is set, it holds a
 * lock in EventCountManager. It counts _lifeTime down each frame. At zero it invokes the stored
 * method by name on targetObject with fieldData, removes itself from BuffManager, and destroys its
 * GameObject. GoUp steps the object one _height above its start position per call.
 */
using UnityEngine;

public class BuffDirection : MonoBehaviour {
	protected int _currMoveCount = 0;
	
	public UISprite _uiSpriteAdventurer;
	public UILabel _uiLabelEffect;

	protected Vector3 _startPosition = Vector3.zero;
	public float _lifeTime = 1.0f;
	public bool _isEventObject = true;
	public float _height = 90;

	public MonoBehaviour targetObject { get; set; }
	public string functionName { get; set; }
	public object[] fieldData { get; set; }

	void Start()
	{
		// 받을수 있는 옵젝인지..
		if (_isEventObject && EventCountManager.Instance != null)
		{
			EventCountManager.Instance.Lock(this);
		}
		_startPosition = transform.localPosition;
	}

	void OnDestroy()
	{
		if (_isEventObject && EventCountManager.Instance != null)
		{
			EventCountManager.Instance.RemoveLock(this);
		}
	}
	
	void Update()
	{
		// A negative lifetime turns the countdown off, so the object lives until EndAni is called
		// directly.
		if (0.0f > _lifeTime)
			return;

		_lifeTime -= Time.deltaTime;

		if (0.0f >= _lifeTime)
			EndAni();
	}

	public void EndAni()
	{
		CallMethod();

		Destroy(gameObject);
	}

	public void GoUp()
	{
		++_currMoveCount;

		BlockMove bm = GetComponent<BlockMove>();
		// The target is measured from the start position, not the current one: with _height 90,
		// the third call moves to 270 above the start.
		bm.Move(transform.localPosition, _startPosition + new Vector3(0.0f, (_height * _currMoveCount), 0.0f), null, string.Empty, null, 1);
	}

	protected void CallMethod()
	{
		if (targetObject != null && !string.IsNullOrEmpty(functionName))
			Help.SetMethodData(functionName, targetObject, fieldData);

		// Clearing these keeps the callback from firing a second time.
		targetObject = null;
		functionName = string.Empty;

		BuffManager.Instance.RemoveBuffDirection( gameObject );
	}
}
