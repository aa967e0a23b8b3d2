/*
 * Keeps five membership lists of objects and blocks: ignored, locked, bombs, instance bombs and
 * directing. Each list has add, query and remove calls, and adds skip entries already present, so
 * an object appears at most once per list. Instance returns the manager registered with
 * InstanceAvatar, or creates and registers one if none exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventCountManager : MonoBehaviour  
{
    protected List<object> _ignoreLIST = new List<object>();
    protected List<object> _lockLIST = new List<object>();
    protected List<Block> _bombLIST = new List<Block>();
    protected List<Block> _instanceBombLIST = new List<Block>();
    protected List<object> _directingBlockLIST = new List<object>();

    public static EventCountManager Instance
    {
        get
        {
            EventCountManager evenMgr = InstanceAvatar.Get<EventCountManager>();

            if (null == evenMgr)
            {
                GameObject go = new GameObject(typeof(EventCountManager).ToString());

                evenMgr = go.AddComponent<EventCountManager>();
                InstanceAvatar.Add(evenMgr);
            }
            return evenMgr;
        }
    }

    public bool hasLock()
    {
        return 0 < _lockLIST.Count;
    }
    /// <summary>
    /// True while anything is locked or directing. The ignore and bomb lists do not count.
    /// </summary>
    public bool hasEvent()
    {
        return 0 < _lockLIST.Count || 0 < _directingBlockLIST.Count;
    }
    public void Ignore(object o)
    {
        if (!_ignoreLIST.Contains(o))
        {
            _ignoreLIST.Add(o);
        }  
    }
    public bool hasIgnore(object o)
    {
        return _ignoreLIST.Contains(o);
    }
    /// <summary>
    /// Returns false when o was not in the list; the other Remove calls behave the same way.
    /// </summary>
    public bool RemoveIgnore(object o)
    {
        return _ignoreLIST.Remove(o);
    }

    public void Lock( object o)
    {
        if (!_lockLIST.Contains(o))
        {
            _lockLIST.Add(o);
        }
    }

    public bool hasLock(object o)
    {
        return _lockLIST.Contains(o);
    }
    public bool RemoveLock(object o)
    {
        return _lockLIST.Remove(o);
    }

    public void Bomb(Block o)
    {
        if (!_bombLIST.Contains(o))
        {
            _bombLIST.Add(o);
        }
    }

    public bool hasBomb(Block o)
    {
        return _bombLIST.Contains(o);
    }

    public bool RemoveBomb(Block o)
    {
        return _bombLIST.Remove(o);
    }

    /// <summary>
    /// Returns a copy, so callers may remove or clear bombs while walking the result;
    /// GetInstanceBombList does the same.
    /// </summary>
    public Block[] GetBombList()
    {
        return _bombLIST.ToArray();
    }

    public void ClearBomb()
    {
        _bombLIST.Clear();
    }

    public void instanceBomb(Block o)
    {
        if (!_instanceBombLIST.Contains(o))
        {
            _instanceBombLIST.Add(o);
        }
    }

    public bool hasInstanceBomb(Block o)
    {
        return _instanceBombLIST.Contains(o);
    }

    public bool RemoveInstanceBomb(Block o)
    {
        return _instanceBombLIST.Remove(o);
    }

    public Block[] GetInstanceBombList()
    {
        return _instanceBombLIST.ToArray();
    }

    public void ClearInstanceBomb()
    {
        _instanceBombLIST.Clear();
    }

    public void Direct(object o)
    {
        if (!_directingBlockLIST.Contains(o))
        {
            _directingBlockLIST.Add(o);
        }
    }

    public bool hasDirect(object o)
    {
        return _directingBlockLIST.Contains(o);
    }

    public bool RemoveDirect(object o)
    {
        return _directingBlockLIST.Remove(o);
    }

    void OnDestroy()
    {
        // Undoes the InstanceAvatar registration made by Instance.
        InstanceAvatar.Remove<EventCountManager>();
    }
}
