/*
 * When this window is destroyed, each MonoInstanceObject under it is torn down by its type through
 * MonoInstanceObject.InstanceDestroy, and then the window's own object is destroyed.
 */
using UnityEngine;

public class WindowStagePlay : MonoBehaviour
{
	public System.Type[] _instanceTypes = new System.Type[] { typeof(StageManager), typeof(BlockManager), };

	void OnDestroy()
    {
        OnDestroyStage();
    }

    public void OnDestroyStage()
    {
        // Each child's runtime type is passed to InstanceDestroy, so the tear-down goes by type
        // rather than by the child object found.
        MonoInstanceObject[] instancescs = GetComponentsInChildren<MonoInstanceObject>();
        foreach (var instance in instancescs)
        {
            MonoInstanceObject.InstanceDestroy(instance.GetType());
        }

        Destroy(gameObject);
    }
}
