/*
 * MissionCounter variant that, when _isLoadTarget is set, looks up TargetID's image-match
 * condition in FindEvenManager and parents that condition's prefab under _parentLoadedTarget.
 */
using UnityEngine;

public class MissionImageMatchCountUI : MissionCounter
{
    void Start()
    {
        if (_isLoadTarget)
        {
            var condition = InstanceAvatar.Get<FindEvenManager>().GetImageMatch(TargetID);
            if (null != condition)
            {
                var res = Singleton<ResourceLoader>.Instance;
                var prefab = res.GetAsset<GameObject>(condition._prefabPath, true);

                Help.SetParent(prefab.transform, _parentLoadedTarget, Help.eSetAttachType.RESTORE);
            }
        }
    }
}
