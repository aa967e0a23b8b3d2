/*
 * Adds nothing to UIItemReward and exists as its own component type that reward prefabs are looked
 * up by.
 */
using UnityEngine;

public class UIAdventurerExploreReward : UIItemReward {

}
