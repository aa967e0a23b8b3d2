// Stand-in for the Unity engine (UnityEngine.dll): Animation, AnimationClip, AnimationState, AnimationEvent, AudioSource, AudioClip (state and timing only). Not Unity's code; written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AnimationEvent
	{
		public string functionName { get; set; } = "";
		public float time { get; set; }
		public string stringParameter { get; set; } = "";
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
		public SendMessageOptions messageOptions { get; set; }
	}

	// A clip holds its length, wrap mode and events; it does not move anything.
	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> _events = new List<AnimationEvent>();
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
		public AnimationEvent[] events { get { return _events.ToArray(); } set { _events.Clear(); if (value != null) _events.AddRange(value); } }
		public void AddEvent(AnimationEvent evt) { _events.Add(evt); _events.Sort((a, b) => a.time.CompareTo(b.time)); }
		internal override Object CloneAsset() { var c = new AnimationClip { name = name + "(Clone)", length = length, frameRate = frameRate, wrapMode = wrapMode }; c.events = events; return c; }
	}

	public sealed class AnimationState
	{
		internal Animation _owner;
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0 ? speed / length : 0f; } set { speed = value * length; } }
	}

	// Legacy animation: Play records which clip runs; time advances each frame; clip events are sent as
	// messages to the object when their time is reached; a non-looping clip stops at its end.
	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> _states = new List<AnimationState>();
		// inspector values (copied by Instantiate)
		public AnimationClip[] _clips = new AnimationClip[0];
		public AnimationClip _defaultClip;
		AnimationClip[] _statesFor;

		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationClip clip { get { return _defaultClip; } set { _defaultClip = value; if (value != null && GetClip(value.name) == null) AddClip(value, value.name); } }

		List<AnimationState> States
		{
			get
			{
				if (_statesFor != _clips)
				{
					_statesFor = _clips;
					foreach (AnimationClip c in _clips) if (c != null && !_states.Any(s => s.name == c.name)) _states.Add(new AnimationState { _owner = this, clip = c, name = c.name, wrapMode = c.wrapMode });
				}
				return _states;
			}
		}

		public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }
		public int GetClipCount() { return States.Count; }
		public AnimationClip GetClip(string name) { return this[name]?.clip; }
		// A state is named after its clip; adding under another name adds a renamed copy of the clip.
		public void AddClip(AnimationClip c, string newName)
		{
			if (c.name != newName) { c = (AnimationClip)c.CloneAsset(); c.name = newName; }
			RemoveClip(newName);
			_clips = _clips.Where(x => x != null && x.name != newName).Concat(new[] { c }).ToArray();
			_statesFor = null;
		}
		public void RemoveClip(string clipName) { _states.RemoveAll(s => s.name == clipName); _clips = _clips.Where(x => x != null && x.name != clipName).ToArray(); _statesFor = _clips; }
		public void RemoveClip(AnimationClip c) { _states.RemoveAll(s => s.clip == c); _clips = _clips.Where(x => x != c).ToArray(); _statesFor = _clips; }

		public bool isPlaying { get { return States.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public string playingClipName { get { return States.FirstOrDefault(s => s.enabled)?.name; } }

		public bool Play() { return _defaultClip != null && Play(_defaultClip.name); }
		/// <summary>
		/// Ignores the mode and plays the default clip, where Unity applies the given PlayMode.
		/// </summary>
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			if (!gameObject.activeInHierarchy) return false;
			AnimationState s = this[animation];
			if (s == null) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			// Every other state stops here, whatever its layer, unlike Unity, where StopSameLayer
			// stops only states on the same layer.
			foreach (AnimationState o in States) if (o != s) { o.enabled = false; o.time = 0f; }
			if (!s.enabled && s.speed >= 0f && s.time >= s.length) s.time = 0f;
			s.enabled = true; s.weight = 1f;
			return true;
		}
		/// <summary>
		/// All CrossFade overloads switch at once and ignore fadeLength and mode, unlike Unity,
		/// which blends the weights over fadeLength.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		/// <summary>
		/// Starts the clip at once and returns its own state, unlike Unity, which queues a copy to
		/// play after the others finish.
		/// </summary>
		public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
		public void Stop() { foreach (AnimationState s in States) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in States) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		/// <summary>
		/// Empty in this stub, unlike Unity, which applies the enabled states at their current
		/// time.
		/// </summary>
		public void Sample() { }
		// As Unity does: the default clip starts when the object becomes active (playAutomatically).
		bool _wasOn;
		internal void AutoPlay()
		{
			bool on = gameObject.activeInHierarchy && enabled;
			if (on && !_wasOn && playAutomatically && _defaultClip != null) Play(_defaultClip.name);
			_wasOn = on;
		}

		internal void Tick(float dt)
		{
			foreach (AnimationState s in States.ToArray())
			{
				if (!s.enabled || _destroyed) continue;
				float from = s.time, to = from + dt * s.speed;
				WrapMode wm = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				bool loop = wm == WrapMode.Loop || wm == WrapMode.PingPong;
				float len = s.length;
				foreach (AnimationEvent e in s.clip.events)
				{
					bool hit = s.speed >= 0 ? e.time > from && e.time <= to || (e.time == 0f && from == 0f) : e.time < from && e.time >= to;
					if (hit) Fire(e);
				}
				s.time = to;
				if (loop && len > 0f) { while (s.time >= len) s.time -= len; while (s.time < 0f) s.time += len; }
				else if (wm != WrapMode.ClampForever && (s.speed >= 0f ? s.time >= len : s.time <= 0f)) s.enabled = false;
			}
		}

		void Fire(AnimationEvent e)
		{
			foreach (object arg in new object[] { e, e.stringParameter ?? "", e.floatParameter, e.intParameter, e.objectReferenceParameter })
				if (arg != null && Messages.Send(gameObject, e.functionName, arg)) return;
			Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver!");
		}
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
		public bool LoadAudioData() { return true; }
	}

	// Plays nothing: isPlaying holds from Play until Stop/Pause, or until the clip's length has passed (unless looping).
	public sealed class AudioSource : Behaviour
	{
		float _startedAt, _pausedTime;
		bool _playing, _paused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get { return _playing ? (_paused ? _pausedTime : Time.time - _startedAt) : 0f; } set { _startedAt = Time.time - value; } }
		public bool isPlaying
		{
			get
			{
				if (!_playing || _paused) return false;
				if (!loop && clip != null && clip.length > 0f && Time.time - _startedAt >= clip.length) _playing = false;
				return _playing;
			}
		}
		public void Play() { if (clip == null) return; _playing = true; _paused = false; _startedAt = Time.time; }
		/// <summary>
		/// Ignores the delay, unlike Unity, which delays the start by that many samples.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); _startedAt += delay; }
		public void Stop() { _playing = false; _paused = false; }
		public void Pause() { if (_playing && !_paused) { _pausedTime = Time.time - _startedAt; _paused = true; } }
		public void UnPause() { if (_paused) { _paused = false; _startedAt = Time.time - _pausedTime; } }
		/// <summary>
		/// Both overloads play nothing and leave isPlaying unchanged, unlike Unity, which plays the
		/// clip once on this source.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		/// <summary>
		/// Does nothing here, unlike Unity, which plays the clip once at that position.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
