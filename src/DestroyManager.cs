/*
 * Collects objects through AddObject, ignoring duplicates, and Update calls Destroy on every
 * listed object each frame.
 */
using UnityEngine;

using System.Collections.Generic;

public class DestroyManager : MonoSingleton<DestroyManager> 
{

    protected List< Object > _destroyLIST = new List<Object>();


	void Update () 
    {
        foreach (Object o in _destroyLIST)
        {
            Destroy(o);
        }
	}

    public void AddObject(Object o)
    {
        if (!_destroyLIST.Contains(o))
        {
            _destroyLIST.Add(o);
        }
    }

    
}
