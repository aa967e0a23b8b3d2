using UnityEngine;

/// <summary>
/// A MonoBehaviour singleton: Instance returns the live one (found in the scene) or makes a GameObject named
/// after T that is kept across scenes. Nothing is made while the application is quitting.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance != null)
				return _instance;

			_instance = (T)FindObjectOfType(typeof(T));
			if (_instance == null && !MonoInstanceObject.ApplicationIsQuitting)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}

	public static T Create()
	{
		return Instance;
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}
}
