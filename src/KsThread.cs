/*
 * Tasks queued from any thread by OnMainThread run in Update, one per frame in queue order,
 * invoked with no arguments.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KsThread : MonoBehaviour
{
	public delegate void Task(params object[] objects);
	
	private static Queue<Task>	TaskQueue	= new Queue<Task>();
	private static object		_queueLock	= new object();
	
	void Update()
	{
		lock( _queueLock ) {
			if( TaskQueue.Count > 0 ) {
				TaskQueue.Dequeue().Invoke();
			}
		}
	}
	
	public static void OnMainThread(Task newTask)
	{
		lock(_queueLock) {
			TaskQueue.Enqueue(newTask);
		}
	}
}
