/*
 * Static shared list of grid positions; AddRange skips positions already present, and entries stay
 * until Clear.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BombRange
{
    public static bool Constains(Vector2 pos)
    {
        return _bombRange.Contains(pos);
    }
    public static void AddRange(Vector2 pos)
    {
        if (!Constains(pos))
        {
            _bombRange.Add(pos);
        }
    }
    public static void Clear()
    {
        _bombRange.Clear();
    }
    public static List<Vector2> _bombRange = new List<Vector2>();
}
