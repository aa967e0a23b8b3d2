using Push;
using UnityEngine;

/// <summary>
/// The game's bridge to the device: the push token and switch, and the store page.
/// </summary>
public class SlBaseNative
{
	protected static SlBaseNative _inst;
	public static SlBaseNative Inst
	{
		get
		{
			if(_inst == null)
				_inst = new SlBaseNative();
			return _inst;
		}
	}

	protected string _pushID = string.Empty;
	public string pushID
	{
		get { return _pushID; }
	}

	// Registers for push; callback(token) when it is known.
	public void Init(System.Action<string> callback)
	{
		PushService.Register((token) =>
		{
			_pushID = token;
			if(callback != null)
				callback(token);
		});
	}

	public void SetPushOn(bool on)
	{
		PushService.SetEnabled(on);
	}

	public void GoStore()
	{
		Application.OpenURL(Singleton<StringData>.Instance.GetData("UpdateUrl"));
	}
}
