/*
 * Plays the mole defence failure animation and chains its clips through animation events. A clip
 * whose name contains "get" locks EventCountManager, the "get" event plays the start clip, "start"
 * plays the end clip, and "end" releases the lock. The component is registered in InstanceAvatar
 * while alive.
 */
using UnityEngine;

public class Production_MoleDefenceFail : MonoBehaviour
{
    public UnityEngine.Animation _ani;

    void Awake()
    {
        InstanceAvatar.Add(this);
    }

    void OnDestroy()
    {
        InstanceAvatar.Remove<Production_MoleDefenceFail>();
    }

    public void SetAni(string aniName)
    {
        // Unknown clip names are ignored, so no lock is taken.
        if (_ani[aniName] == null)
            return;

        if (aniName.ToLower().Contains("get"))
            EventCountManager.Instance.Lock(this);


        _ani.Play(aniName);
    }

    public void EndEvent(string endComment)
    {
        if (endComment == "get")
        {
            SetAni("Ani_MoleVictory_Start");
        }
        else if (endComment == "start")
        {
            SetAni("Ani_MoleVictory_End");
        }
        else if (endComment == "end")
        {
            EventCountManager.Instance.RemoveLock(this);
        }
    }

    public void OnEffect(string effectName)
    {
        InstanceAvatar.Get<EffectManager>().CreateEffect(transform, effectName);
    }
}
