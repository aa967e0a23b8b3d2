/*
 * Instance returns the GameEnvManager registered with InstanceAvatar or creates one. Awake
 * registers it and keeps its GameObject alive across scene loads.
 */
using UnityEngine;

public class GameEnvManager : MonoBehaviour
{
    protected bool IsFakeServer = true;

    public static GameEnvManager Instance
    {
        get
        {
            GameEnvManager envMgr = InstanceAvatar.Get<GameEnvManager>();

            if (null == envMgr)
            {
                GameObject go = new GameObject(typeof(GameEnvManager).ToString());

                envMgr = go.AddComponent<GameEnvManager>();
                InstanceAvatar.Add(envMgr);
            }
            return envMgr;
        }
    }

    void Awake()
    {
        InstanceAvatar.Add(this);
        DontDestroyOnLoad(gameObject);
    }
}
