/*
 * Base for scene objects tied to a tutorial ID; OnActive does nothing here and subclasses override
 * it to react when that tutorial is finished.
 */
using UnityEngine;

public class TutorialObject : MonoBehaviour {

	public int _tutorialID;

	public virtual void OnActive()
	{

	}
}
