/*
 * Scene entry component. On Start it opens the first configured start object whose ePlayWork
 * matches GameInfo.PlayWork. An object with a BaseWindow is opened through OnWindow, and any other
 * object is simply activated. The component is registered with InstanceAvatar from Awake until
 * OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayWork : MonoBehaviour
{
	static PlayWork _instance;
	
	[System.Serializable]
	public class StartObjects
	{
		public ePlayWork _playWork = ePlayWork.STAGE;
		public GameObject _startObject = null;
	}
	public StartObjects [] _startObjects;
	
	public static PlayWork Instance
	{
		get {
			if (_instance == null)
			{
				// When no instance is found, a new GameObject carrying this component is created,
				// with an empty start object list.
				_instance = FindObjectOfType<PlayWork>();
				if (_instance == null) {
					GameObject go = new GameObject(typeof(PlayWork).ToString());
					_instance = go.AddComponent<PlayWork>();
				}
			}
			return _instance;
		}
	}
	
	void Awake()
	{
		// Awake overwrites any instance found or created earlier, so the scene's own component
		// wins.
		_instance = this;
		InstanceAvatar.Add(this);
	}
	
	void Start()
	{
		foreach (StartObjects item in _startObjects) {
			if (item._playWork == Singleton<GameInfo>.Instance.PlayWork) {

				BaseWindow _standardWindow = item._startObject.GetComponent<BaseWindow>();
				if( _standardWindow != null ) {
					_standardWindow.OnWindow();

				} else {
					item._startObject.SetActive(true);
				}

				// Only the first matching entry is opened.
				break;
			}
		}
	}
	
	void OnDestroy()
	{
		InstanceAvatar.Remove<PlayWork>();
	}
}
