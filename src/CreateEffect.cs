/*
 * Spawns a named effect through EffectManager under _parent, defaulting _parent to this object's
 * own transform when unset.
 */
using UnityEngine;

public class CreateEffect : MonoBehaviour
{
    public Transform _parent;
    //------------------------------------------------------------------------------------------------//
    public void Effect(string effectName)
    {
        if (_parent == null) { _parent = this.transform; }        
        EffectManager.Instance.CreateEffect(_parent, effectName);
    }
}
