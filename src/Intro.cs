/*
 * A chained intro step: OnIntro shows it, and Next hides it and starts _next.
 */
using UnityEngine;

public class Intro : MonoBehaviour {

	protected int _step = 0;
	
	public Intro _next;
	
	public virtual void OnIntro()
	{
		gameObject.SetActive(true);
	}

	public virtual void Next()
	{
		gameObject.SetActive(false);
		if(_next != null)
			_next.OnIntro();
	}

}
