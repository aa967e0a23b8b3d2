/*
 * Spawns effects by name from prefab paths in the Effect XML and keeps pools of inactive instances
 * per name. LoadXml fills the lowercase name-to-path table in Start. Update then tops up each pool
 * set in _reserveEffectCount and fires delayed effects whose timers run out. CreateEffect takes a
 * pooled instance when one is ready, otherwise it loads a new prefab; it then passes the object's
 * scripts to Help.SetMethodData with Init and parents the object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class EffectManager : MonoBehaviour 
{
    private static EffectManager _instance = null;
    
    /// <summary>
    /// 키, 이펙트 이름, 리스트
    /// </summary>
    protected Dictionary<string, List<GameObject>> _reservedEffects = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// 키이펙트 이름, 경로
    /// </summary>
    protected Dictionary<string, string> _effectPath = new Dictionary<string, string>();


    /// <summary>
    /// Inspector entry giving an effect name and how many inactive instances Update keeps pooled
    /// for it.
    /// </summary>
    [System.Serializable]
    public class ReserveEffect
    {
        public string _effectName;
        public int _reserveCount;
    }
    public ReserveEffect[] _reserveEffectCount = new ReserveEffect[]{};

    static public EffectManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = (EffectManager)FindObjectOfType(typeof(EffectManager));
            }
            if (null == _instance)
            {
                GameObject go = new GameObject(typeof(EffectManager).ToString());
                _instance = go.AddComponent<EffectManager>();
            }
            return _instance;
        }
    }

    [System.Serializable]
    public class delayEffect
    {
        public Transform transParent;
        public string effectName;
        public float delay;
        public Vector3 worldPos;

    }
    protected List<delayEffect> delayEffectLIST = new List<delayEffect>();

	// Use this for initialization
	void Awake ()
    {
        _instance = this;
        InstanceAvatar.Add(this);
	}
	
    void Start()
    {
        LoadXml();
    }

    void OnDestroy()
    {
        InstanceAvatar.Remove<EffectManager>();
    }
	// Update is called once per frame
	void Update ()
    {
        foreach (ReserveEffect reserve in _reserveEffectCount)
        {
            string key = reserve._effectName.ToLower();
            if (false == _reservedEffects.ContainsKey(key))
            {
                _reservedEffects.Add(key, new List< GameObject >());
            }
            // At most one prefab is loaded per entry per frame, so a _reserveCount of 3 fills over
            // three frames. Taking an instance lowers the count, so the pool refills. Names with
            // no path from LoadXml are skipped.
            if (reserve._reserveCount > _reservedEffects[key].Count && _effectPath.ContainsKey(key))
            {
                GameObject go = Singleton<ResourceLoader>.Instance.GetPrefab(_effectPath[key]);

                Help.SetParent(go.transform, transform, Help.eSetAttachType.RESTORE);
                go.SetActive(false);

                _reservedEffects[key].Add(go);
            }
        }

        if (0 < delayEffectLIST.Count)
        {
            // Iterating over a copy lets finished entries be removed from the list inside the
            // loop. The stored world position is applied after CreateEffect has parented the
            // effect.
            delayEffect[] array = delayEffectLIST.ToArray();

            foreach ( delayEffect effect in array )
            {
                effect.delay -= Time.deltaTime;
                if (0 >= effect.delay )
                {
                    GameObject go = CreateEffect(effect.transParent, effect.effectName);
                    if (null != go)
                    {
                        go.transform.position = effect.worldPos;
                    }
                    delayEffectLIST.Remove(effect);
                }
            }
        }
    }

    /// <summary>
    /// Takes the oldest pooled instance and activates it, or loads a fresh prefab when the pool is
    /// empty. The path lookup throws for an unknown name, so CreateEffect checks _effectPath first.
    /// </summary>
    protected GameObject GetEffectObject(string effectName)
    {
        GameObject go = null;
        string key = effectName.ToLower();

        if (_reservedEffects.ContainsKey(key) && 0 < _reservedEffects[key].Count)
        {
            go = _reservedEffects[key][0];
            _reservedEffects[key].RemoveAt(0);
            go.SetActive(true);
        }

        if (null == go)
        {
            go = Singleton<ResourceLoader>.Instance.GetPrefab(_effectPath[key]);
        }
        return go;
    }

    /// <summary>
    /// For an unknown name the inner call returns null. The exception from touching its transform
    /// is caught, so this overload returns null instead of throwing.
    /// </summary>
    public GameObject CreateEffect(Transform parentNode, string effectName, Vector3 localPos)
    {
        GameObject go = CreateEffect( parentNode, effectName );
        try
        {
            go.transform.localPosition = localPos;

            if (null != parentNode)
            {
                Help.SetParent(go.transform, parentNode, Help.eSetAttachType.RESTORE);
            }
        }
        catch
        {
            
        }
        return go;
    }

    public GameObject CreateEffect(Transform parentNode, string effectName)
    {
        if (!_effectPath.ContainsKey(effectName.ToLower()))
        {
            return null;
        }
        GameObject go = GetEffectObject(effectName);

        var effects = go.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour mono in effects)
        {
            Help.SetMethodData("Init", mono, new object[0]);
        }

        var effectAvatar = go.GetComponent<BaseEffect>();

        // When the BaseEffect's _refParentPos is false, the effect goes under ProductionPosition
        // if one exists and moves to parentNode's world position. Otherwise, parentNode becomes
        // the parent when given.
        if( null != effectAvatar && false == effectAvatar._refParentPos )
        {
            var prod = InstanceAvatar.Get<ProductionPosition>();
            if (null != prod)
            {
                Help.SetParent(go.transform, prod.transform, Help.eSetAttachType.RESTORE);
                if( null != parentNode )
                go.transform.position = parentNode.position;
            }
            else if (null != parentNode)
            {
                Help.SetParent(go.transform, parentNode, Help.eSetAttachType.RESTORE);
            }
         }
        else if (null != parentNode)
        {
            Help.SetParent(go.transform, parentNode, Help.eSetAttachType.RESTORE);
        }

        return go;
    }

    /// <summary>
    /// Only queues the request and returns nothing. Update creates the effect once delayTime
    /// seconds of frame time have passed.
    /// </summary>
    public void CreateEffect(Transform parentNode, string effectName, float delayTime, Vector3 worldPos)
    {
        delayEffect effect = new delayEffect();
        effect.transParent = parentNode;
        effect.effectName = effectName;
        effect.delay = delayTime;
        effect.worldPos = worldPos;
        delayEffectLIST.Add(effect);
    }

    public void DestroyEffect(GameObject obj)
    {
        // Destroys the object holding the first BaseEffect in obj or its children, which may be a
        // child and not obj itself. With none found, nothing is destroyed.
        BaseEffect effect = obj.GetComponentInChildren<BaseEffect>();

        if (null != effect)
        {
            GameObject.Destroy(effect.gameObject);
        }
    }

    protected void LoadXml()
    {
        XmlDocument doc = new XmlDocument();
        TextAsset textAsset = Singleton<ResourceLoader>.Instance.GetAsset<TextAsset>("06. Xml/Effect", true);

        doc.LoadXml(textAsset.text);

        XmlNode root = doc.SelectSingleNode("Root");
        XmlNodeList nodes = root.SelectNodes("Node");

        foreach (XmlNode node in nodes)
        {
            // The key is trimmed and lowercased, and a repeated ID makes Dictionary.Add throw.
            // Until this runs in Start, CreateEffect returns null for every name.
            var id = node.SelectSingleNode("ID").InnerText.Trim().ToLower();
            var path = node.SelectSingleNode("Path").InnerText.Trim();

            _effectPath.Add(id, path);
        }
    }
}
