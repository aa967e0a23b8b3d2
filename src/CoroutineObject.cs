using UnityEngine;

/// <summary>
/// Runs coroutines for plain (non-MonoBehaviour) classes such as the ResourceLoader; kept across scenes so
/// a load started in one scene finishes in the next.
/// </summary>
public class CoroutineObject : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public Coroutine SetCoroutine(Static.funcCoroutineParams func, params object[] objects)
	{
		return StartCoroutine(func(objects));
	}
}
