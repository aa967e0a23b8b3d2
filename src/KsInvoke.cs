/*
 * Delays a SendMessage call: Create attaches a helper object under the target, and its Update
 * sends the message once CallTime seconds pass, then destroys the helper.
 */
using UnityEngine;
using System;


public class KsInvoke : MonoBehaviour
{
	public GameObject Target { get; set; }
	public string FunctionName { get; set; }
	public float CallTime { get; set; }

	protected float _elapsedTime;
	
	public Transform Parent { set { this.transform.parent = value; } }

	private void Update() {
		_elapsedTime += Time.deltaTime;
		
		// A CallTime of zero or less fires on the first Update.
		if (CallTime > _elapsedTime) return;
		
		if (Target != null && !string.IsNullOrEmpty(FunctionName)) {
			try {
				Target.SendMessage(FunctionName);
			} catch(Exception e) {
				
			}
		}
		
		Destroy(this.gameObject);
	}

	public static KsInvoke Create(GameObject target, string functionName, float callTime) {
		GameObject tempObject = new GameObject(typeof(KsInvoke).ToString());
		KsInvoke temp = tempObject.AddComponent<KsInvoke>();
		
		// Destroying the target also destroys this pending child.
		temp.Parent = target.transform;
		temp.Target = target;
		temp.FunctionName = functionName;
		temp.CallTime = callTime;

		return temp;
	}
}
