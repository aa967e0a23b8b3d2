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
    /// Removes this type from InstanceAvatar. Unity calls it through OnDestroy.
    /// </summary>
    void Destroy() {
        InstanceAvatar.Remove<ProductionPosition>();
    }

    void OnDestroy() {
        Destroy();
    }
}
