/*
 * Queues animation requests for a block and plays them one frame later. SetAni records the request
 * in _nextAni and enables the component. Update then runs ExecuteAni once. ExecuteAni turns the
 * component off, stops the running clip and fires the finished request's callback. It then
 * restores the transform captured in Awake and restarts the new clip from its first frame.
 * Animation-event handlers such as OnPlayState and OnIdle route new clips back through
 * myBlock.SetAni. The lock flag drops every request while it is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockAni : BlockComponent
{
	/// <summary>
	/// Holds one clip name and an optional callback: a target, a method name and its arguments.
	/// Init clears all four.
	/// </summary>
	protected class ActiveAniInfo
	{
		public ActiveAniInfo()	{	Init();		}
		
		public string AniName			{	get;		set;	}

		public MonoBehaviour callBackTarget { get; set; }
		public string callBackFunctionName	{	get;	set;	}
		public object[] objects				{	get;	set;	}
		
		public void Init()
		{
			AniName = string.Empty;
			callBackTarget = null;
			callBackFunctionName = string.Empty;
			objects = null;
		}
		
		public void EndAni()
		{
			// The fields are copied and cleared before the call. A second EndAni therefore finds
			// nothing, and each request's callback runs at most once.
			if(null != callBackTarget && false == string.IsNullOrEmpty(callBackFunctionName))
			{
				MonoBehaviour orgTarget = callBackTarget;
				string orgFuncName = callBackFunctionName;
				object[] orgHintObjects = objects;
				
				Init();
				
				Help.SetMethodData(orgFuncName, orgTarget, orgHintObjects);
			}
		}
	}
	
	[System.Serializable]
	public class SpriteAnimationLink
	{
		public string _name;
		/// <summary>
		/// OnPlayState picks one of these names at random when an animation event gives no state
		/// name.
		/// </summary>
		public string[] _nextAniNames = new string[0];
	}
	
	protected bool _isLock;
	protected Dictionary<string, SpriteAnimationLink> _animationLIST = new Dictionary<string, SpriteAnimationLink>();
	
	protected ActiveAniInfo _currAni = new ActiveAniInfo();
	protected ActiveAniInfo _nextAni = new ActiveAniInfo();
	
	/// <summary>
	/// Reset compares this weight with the block's AniNameWeight. Suppose the block holds 2 and
	/// this component holds 3: _startAniName becomes the block's idle clip and the block's weight
	/// becomes 3. A later component with weight 1 then leaves it unchanged.
	/// </summary>
	public int _aniNameWeight;
	
	public List<SpriteAnimationLink> _animations = new List<SpriteAnimationLink>();
	public string _startAniName = "idle";
	public GameObject[] _goComponents = new GameObject[0];
	public Animation _ani;
	
	public override Block.eAttribute Attribute { get { return Block.eAttribute.Ani; } }
	
	/// <summary>
	/// These are captured once in Awake. ExecuteAni reapplies them before each new clip, so every
	/// clip starts from this rest pose rather than from where the last clip stopped.
	/// </summary>
	protected Vector3 _backupLocalPos {	get;	set;	}
	protected Vector3 _backupLocalScale {	get;	set;	}
	protected Vector3 _backupLocalEuler {	get;	set;	}

	protected override void Awake()
	{
		_backupLocalPos = transform.localPosition;
		_backupLocalScale = transform.localScale;
		_backupLocalEuler = transform.localEulerAngles;
		
		foreach(SpriteAnimationLink link in _animations)
		{
			// Keys are lowercased and OnPlayState lowercases the current clip name to match; a
			// duplicate _name throws here.
			_animationLIST.Add(link._name.ToLower(), link);
		}
		
		if(null == _ani)
		{
			_ani = GetComponent<Animation>();
		}
	}

	protected override void Start()
	{
		base.Start();
	}
	
	public override void Init()
	{
		base.Init();

		Reset();
	}
	
	public override void Reset()
	{
		_isLock = false;
		this.AniStop();
		_currAni.Init();
		
		// The start clip is requested through the block rather than directly, so it follows the
		// same SetAni path as every other request.
		if(false == string.IsNullOrEmpty(_startAniName))
		{
			if(myBlock.AniNameWeight <= _aniNameWeight)
			{
				myBlock.IdleAniName = _startAniName;
				myBlock.AniNameWeight = _aniNameWeight;
			}

			myBlock.SetAni(_startAniName, null, string.Empty);
		}
	}

	void Update()
	{
		ExecuteAni();
	}
	
	public void SetAniLock(bool isLock)
	{
		_isLock = isLock;
	}
	
	public void AniLock()
	{
		_isLock = true;
	}
	
	public void AniUnLock()
	{
		_isLock = false;
	}
	
	public virtual void SetAni(string aniName, MonoBehaviour callBackTarget, string callBackFunctionName, params object[] objects)
	{
		// A locked request is dropped, not deferred. A clip that _ani lacks is also dropped. When
		// _ani is null the request is stored, but ExecuteAni ignores it.
		if(true == _isLock)	return;
		if(null != _ani && null == _ani[aniName])
		{
			return;
		}
		
		// Enabling the component makes Unity call Update on the next frame. If SetAni is called
		// twice in one frame, the second request overwrites the first.
		enabled = true;
		
		_nextAni.AniName = aniName;
		_nextAni.callBackTarget = callBackTarget;
		_nextAni.callBackFunctionName = callBackFunctionName;
		_nextAni.objects = objects;
	}
	
	protected void ExecuteAni()
	{
		// Disabling happens first, so every return path leaves the component idle until the next
		// SetAni.
		enabled = false;
		if(null == _ani)	return;
		
		if(false == string.IsNullOrEmpty(_nextAni.AniName))
		{
			// When the clip is missing, the request stays in _nextAni until another SetAni
			// overwrites it.
			if(null == _ani[_nextAni.AniName])
			{
				return;
			}
			
			string		orgAniName = _nextAni.AniName;
			MonoBehaviour orgTarget = _nextAni.callBackTarget;
			string		orgFuncName = _nextAni.callBackFunctionName;
			object[]		orgHintObjects = _nextAni.objects;
			// _nextAni is cleared before the old callback fires. A callback that calls SetAni
			// therefore queues a fresh request, and that request is not wiped here.
			_nextAni.Init();

			// _ani.Stop() stops every clip. The old request's callback then fires before _currAni
			// is overwritten.
			ActiveAnimation(_currAni.AniName, false);
			this.EndAnimation();
			
			_currAni.AniName = orgAniName;
			_currAni.callBackTarget = orgTarget;
			_currAni.callBackFunctionName = orgFuncName;
			_currAni.objects = orgHintObjects;
			
			transform.localPosition = _backupLocalPos;
			transform.localEulerAngles = _backupLocalEuler;
			transform.localScale = _backupLocalScale;
			
			// ActiveAnimation rewinds the clip to time 0 and samples it before Play, so the first
			// frame's pose shows at once.
			ActiveAnimation(_currAni.AniName, true);
		}
	}
	
	protected void SetCopyActiveAniInfo()
	{
		_currAni.callBackTarget = _nextAni.callBackTarget;
		_currAni.callBackFunctionName = _nextAni.callBackFunctionName;
		_currAni.objects = _nextAni.objects;
		_currAni.AniName = _nextAni.AniName;
		_nextAni.Init();
	}	
	
	public void EndAnimation()
	{
		_currAni.EndAni();
	}
	
	public void Show(bool show)
	{
		// Enables or disables every UIWidget beneath this object.
		UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in widgets)
		{
			widget.enabled = show;
		}
	}
	
	protected void ActiveAnimation(string aniName, bool act)
	{
		if(act)
		{
			_ani[aniName].time = 0.0f;
			_ani.Sample();
			_ani.Play(aniName);
		}
		else
		{
			_ani.Stop();
		}
	}

	public void CurrAniInit()
	{
		if(_currAni != null)
		{
			this.AniStop();
			
			_currAni.Init();
		}
	}

	public void OnIdle()
	{
		myBlock.SetAni(myBlock.IdleAniName, null, string.Empty);
	}
	
	public void OnPlayState(string stateName)
	{
		// Link keys were lowercased in Awake, so the current clip name is matched regardless of
		// case. With an empty stateName and no link, the empty name is passed on unchanged.
		string linkName = _currAni.AniName.ToLower();
		if(string.IsNullOrEmpty(stateName) && _animationLIST.ContainsKey(linkName))
		{
			int aniRandomArrayIndex = Random.Range(0, _animationLIST[linkName]._nextAniNames.Length);
			stateName = _animationLIST[linkName]._nextAniNames[aniRandomArrayIndex];
		}
		
		myBlock.SetAni(stateName, null, string.Empty);
	}		
	
	public void OnPlaySound(string soundPath)
	{
		if(string.IsNullOrEmpty(soundPath)) return;
		
		// With "hit1,hit2", Random.Range(0, 2) returns 0 or 1, because the integer upper bound is
		// exclusive. That chooses one sample with equal odds.
		string[] samples = soundPath.Split(new char[] {','});
		string soundName = samples[Random.Range(0, samples.Length)];
		InstanceAvatar.Get<SoundManager>().PlayEffectSound(soundName, 1f);
	}
	
	public void OnPlayEffect(string effectName)
	{
		InstanceAvatar.Get<EffectManager>().CreateEffect(myBlock._effectTransform, effectName);
	}
	
	public void OnChangeSprite(string command)	
	{
		// The first part of the command names a child UISprite and the last part the sprite to
		// show. Only the first child with that name changes.
		string name = Block.GetFirstBlock(command);
		string spriteName = Block.GetLastBlock(command);
		
		UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
		foreach(UISprite sprite in sprites)
		{
			if(sprite.name == name)
			{
				sprite.spriteName = spriteName;
				break;
			}
		}
	}
	
	public void Focus(bool[] shows)
	{
		// Only shows[0] is read. True gives full white; false dims the colour to half grey with
		// alpha kept at 1.
		bool isEnable = shows[0];
		
		NGUIWidgetDepth[] widgets = gameObject.GetComponentsInChildren<NGUIWidgetDepth>();
		foreach(NGUIWidgetDepth widget in widgets)
		{
			widget._widget.color = isEnable ? new Color(1, 1, 1, 1) : new Color(0.5f, 0.5f, 0.5f, 1);
		}
	}
	
	public void AniStop()
	{
		if(null != _ani)
		{
			_ani.Stop();
		}
	}
}
