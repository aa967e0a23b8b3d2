/*
 * Defines the common flow of a consumable in-game item. Use checks the owned count and, for
 * starting items, consumes a queued power-up. It then decrements the count, reports achievements
 * and enters production. OnEnter takes a lock on EventCountManager and resets the step counter
 * that subclasses advance in Production; ProductionEnd releases the lock through OnLeave. Counts
 * go through the user's item store, except in MY stages while a StageManager exists: there the
 * count reads as one and writes are dropped. StartObjectProduction wires a TimeDelay prefab so
 * that it calls Production back when it finishes.
 */
using UnityEngine;

[System.Serializable]
public class BaseItem : MonoBehaviour
{
	/// <summary>
	/// Production step counter; OnEnter resets it to 0 and subclasses advance it in Production.
	/// </summary>
	protected int _step = 0;
	public int _itemIndex = 0;
	public int _itemCount = 0;
	public int _showMessageID = 10561;

	public int Index { get; set; }
	public bool IsEnableInStage
	{
		get
		{
			return (null != GameInfo.Instance.SD && GameInfo.Instance.SD.UseInGameItem.Contains(_itemIndex));
		}
	}
	public int Count
	{
		get
		{
			// In a MY stage with a StageManager present the item reads as one owned and the setter
			// ignores writes, so Use succeeds without consuming stock.
			if (null != InstanceAvatar.Get<StageManager>() && 
			    eStageType.MY == GameInfo.Instance.StageType)
			{
				return 1;
			}
			return Singleton<UserInfoManager>.Instance.MyUser.GetItem(_itemIndex);
		}
		set
		{
			if (null != InstanceAvatar.Get<StageManager>() &&
			    eStageType.MY == GameInfo.Instance.StageType)
			{
				return;
			}

			Singleton<UserInfoManager>.Instance.MyUser.SetItem (_itemIndex, value);
		}
	}
	public virtual eGameItemType StageItemType { get; set; }
	protected virtual void Awake()
	{
		Count = Singleton<UserInfoManager>.Instance.MyUser.GetItem(_itemIndex);
	}
	protected virtual void Start()
	{
		StageItemType = GetItemType (Singleton<XmlManager>.Instance.GetXml ("Item").GetString (Index, "GameItemType"));
	}
	public virtual bool Use ()
	{
		if (0 >= Count)
		{
			return false;
		}

		// Starting items also need a queued power-up entry for this index; UsePowerUp returns 0
		// when none was queued, and the use is refused before the count changes.
		if (eGameItemType.StageStartingItem == StageItemType)
		{
			if (0 == GameInfo.Instance.UsePowerUp (_itemIndex))
			{
				return false;
			}
		}
		Count--;

		Achievement ();
		OnEnter ();

		return true;
	}

    protected virtual void Achievement()
    {
        // The chain stops at the first AchievementCount call that returns true, so at most one of
        // these is counted per use; the upload below runs either way.
        if (Singleton<AchievementManager>.Instance.AchievementCount(21001, 1, _itemIndex))
        { }
        else if (Singleton<AchievementManager>.Instance.AchievementCount(22001, 1, _itemIndex))
        { }
        else if (Singleton<AchievementManager>.Instance.AchievementCount(23001, 1, _itemIndex))
        { }
        else if (Singleton<AchievementManager>.Instance.AchievementCount(24001, 1, _itemIndex))
        { }
        else if (Singleton<AchievementManager>.Instance.AchievementCount(25001, 1, _itemIndex))
        { }
        else if (Singleton<AchievementManager>.Instance.AchievementCount(26001, 1, _itemIndex))
        { }
        else if (Singleton<AchievementManager>.Instance.AchievementCount(27001, 1, _itemIndex))
        { }
        else if (Singleton<AchievementManager>.Instance.AchievementCount(28001, 1, _itemIndex))
        { }
        else if (Singleton<AchievementManager>.Instance.AchievementCount(29001, 1, _itemIndex))
        { }
        else if (Singleton<AchievementManager>.Instance.AchievementCount(30001, 1, _itemIndex))
        { }
        Singleton<AchievementManager>.Instance.AchieveUpload();
    }

	public virtual void Init()
	{
		Index = _itemIndex;
		Count = Singleton<UserInfoManager>.Instance.MyUser.GetItem (Index);
	}
	public virtual void OnEnter ()
	{
		EventCountManager.Instance.Lock (this);
		_step = 0;
	}
	public virtual void OnLeave ()
	{
		EventCountManager.Instance.RemoveLock (this);	
	}
	public virtual void Production (GameObject obj)
	{
	}
	public virtual void ProductionEnd ()
	{
		OnLeave ();
	}
	public void ShowErrorMessage (int msgID)
	{
		GameObject goEffect = Singleton<ResourceLoader>.Instance.GetAsset <GameObject>("05. Prefabs/07. Object/Production/Production_ShowMessage", true);
		Help.SetParent (goEffect.transform, InstanceAvatar.Get<ProductionPosition>().transform);
		
		UILabel label = goEffect.GetComponentInChildren <UILabel>();
		if(null != label)
		{
			// A positive msgID is looked up as UI text; zero or below falls back to the literal
			// text.
			label.text = 0 < msgID ? SlXmlMgr.Instance.GetUIText(msgID) : "먼저 블록을 선택해 주세요";
		}
	}
	protected GameObject StartObjectProduction (string prefabPath, string findParentName="ProductionPosition")
	{
		var goParent = InstanceAvatar.Get<ProductionPosition>().gameObject;
		if (null != goParent)
		{
			var goBomb = Singleton<ResourceLoader>.Instance.GetPrefab(prefabPath);
			Help.SetParent (goBomb.transform, goParent.transform);
			TimeDelay time = goBomb.GetComponent <TimeDelay>();
			// When its delay ends, TimeDelay invokes Production on this item with the spawned
			// object as the argument, which is how subclasses advance to their next step.
			EventDelegate evt = new EventDelegate (this, "Production");
			evt.parameters[0].obj = goBomb;
			time.OnFinished = evt;
			return goBomb;
		}
		else
		{
			Debug.LogWarning ("Can`t Find Object ProductionPosition");
		}
		return null;
	}
	public static eGameItemType GetItemType (string itemTypeName)
	{
		if (false == string.IsNullOrEmpty (itemTypeName))
		{
			// Only underlying values 0 through 9 are compared by name; an unmatched name, or a
			// null or empty string, yields None.
			for (int i=0 ; i<10 ; ++i)
			{
				if (itemTypeName == ((eGameItemType)i).ToString ())
				{
					return (eGameItemType)i;
				}
			}
		}
		return eGameItemType.None;
	}
}
