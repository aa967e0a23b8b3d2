using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 생산 위치.
/// </summary>
public class ProductionPosition : MonoBehaviour
{
    //////
    // 생성 위치 추가 몬스터 생성 목적지등 설정....
    //////
    void Awake() {
        // Registers this instance so other code can reach it through InstanceAvatar.
        InstanceAvatar.Add(this);
    }

    /// <summary>
    /// Unity does not call a method named Destroy, only OnDestroy, and this removes the
    /// BlockProductionPosition type rather than this one.
    /// </summary>
    void Destroy() {
        InstanceAvatar.Remove<BlockProductionPosition>();
    }
}
