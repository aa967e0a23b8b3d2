/*
 * Advances at once if the _policy key already exists in PlayerPrefs; otherwise it loads the policy
 * UI under itself. Next records agreement in that key.
 */
using UnityEngine;

public class IntroPolicy : Intro {

	public string _policy = "policyAgree";

	public override void OnIntro()
	{
		base.OnIntro();

		if(PlayerPrefs.HasKey(_policy))
			base.Next();
		else
		{
			GameObject go = Singleton<ResourceLoader>.Instance.LoadFromResource<GameObject>("Policy UI");
			Help.SetParent(go.transform, transform, Help.eSetAttachType.RESTORE);
		}
	}

	public override void Next()
	{
		PlayerPrefs.SetString(_policy , System.Boolean.TrueString);
		base.Next();
	}

}
