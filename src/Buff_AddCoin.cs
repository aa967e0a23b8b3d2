/*
 * A coin buff that uses Buff_AddInt's scaled bonus unchanged.
 */
using UnityEngine;

public class Buff_AddCoin : Buff_AddInt {
}
