/// <summary>
/// A plain (non-MonoBehaviour) singleton: the instance is made on first use and lives until RemoveInstance.
/// </summary>
public class Singleton<T> where T : new()
{
	protected static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
				_instance = new T();
			return _instance;
		}
	}

	protected virtual void RemoveInstance()
	{
		_instance = default(T);
	}
}
