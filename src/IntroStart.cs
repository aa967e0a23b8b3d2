using UnityEngine;

public class IntroStart : Intro {

	protected void Awake()
	{
		// Runs on Awake, so the chain starts on scene load with _next.
		Next();    // Login 단계에서 Next한다.
	}
}
