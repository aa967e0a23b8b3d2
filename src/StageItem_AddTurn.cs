/*
 * Stage item type that declares nothing of its own; all behavior comes from
 * StageItem_StartPowerUp.
 */
using UnityEngine;

public class StageItem_AddTurn : StageItem_StartPowerUp 
{
}
