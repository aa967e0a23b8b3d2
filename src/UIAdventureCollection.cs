/*
 * Runs one collection slot. Set refreshes the claim button, the reward icon and count, and each
 * member portrait, which is dimmed when that adventurer is not owned. It then renames the
 * GameObject with a state prefix. GetReceiveReward asks the server for the reward. The reply marks
 * the reward received, sends an item update that opens the reward popup once it returns, and then
 * renames the slot and tells the adventurer main UI to refresh collections. CollectID and both
 * atlases must be set before Set.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAdventureCollection : MonoBehaviour {

	protected int _collectID;
	public GameObject _goReceiveReward;
	public UILabel _uilabelReceiveCount;
	public UISprite _uiSpriteReceived;
	public UISprite _uiSpriteItemIcon;
	public UIAdventurerBase[] _collectionAdventurers = new UIAdventurerBase[0];

	public int CollectID
	{
		get { return _collectID;}
		set { _collectID = value;}
	}

	public UIAtlas RewardAtlas{ get; set; }
	public UIAtlas AdventurerAtlas{ get; set; }

	public void Set()
	{
		SetReceiveRewardBtn();

		// The list needs at least as many IDs as there are portrait slots; fewer throws
		// ArgumentOutOfRangeException, and extra IDs are ignored.
		List<int> adventurerIDs = AdventurerCollectionManager.Instance.GetAdventurerCollectList(CollectID);

		for(int i = 0; i < _collectionAdventurers.Length; ++i)
		{
			_collectionAdventurers[i].LoadAdventurer(adventurerIDs[i]);

			SetCollectState(i);
		}

		SetNaming();
	}

	protected void SetReceiveRewardBtn()
	{
		// The claim button shows only when the collection is complete and its reward has not yet
		// been received.
		if (AdventurerCollectionManager.Instance.IsReceivedReward(_collectID) == true )
		{
			_goReceiveReward.SetActive(false);
		}
		else
		{
			_goReceiveReward.SetActive(AdventurerCollectionManager.Instance.isCompleteCollection(_collectID));
		}

		SetRewardSprite();
	}

	protected void SetNaming()
	{
		// Prefix 0_ marks claimable, 1_ incomplete, 2_ received; for example ID 12 that is
		// complete but unclaimed becomes "0_12".
		name = _collectID.ToString();
		if (AdventurerCollectionManager.Instance.IsReceivedReward(_collectID) == true )
		{
			name = "2_" + name;
		}
		else if (AdventurerCollectionManager.Instance.isCompleteCollection(_collectID) == true )
		{
			name = "0_" +  name;
		}
		else
		{
			name = "1_" + name;
		}
	}

	protected void SetCollectState(int pos)
	{
		// Owned adventurers show white; unowned ones show half-transparent black, matching the
		// dimming in UIAdventurerBase.LoadAdventurer.
		_collectionAdventurers[pos]._uiSpriteAdventurer.color = (AdventurerCollectionManager.Instance.IsGetAdventurer(_collectionAdventurers[pos].ID ) == true )? Color.white : new Color(0,0,0,0.5f);
	}


	protected void SetRewardSprite()
	{
		XmlBaseDoc adventurerCollectionXml = Singleton<XmlManager>.Instance.GetXml("AdventurerCollection");
		XmlBaseDoc itemXml = Singleton<XmlManager>.Instance.GetXml("Item");
		
		int rewardType  = adventurerCollectionXml.GetInt(_collectID.ToString(),"RewardType");
		int rewardValue = adventurerCollectionXml.GetInt(_collectID.ToString(),"RewardValue");
		
		// RewardType is used as a key into the Item table to learn what kind of item the reward
		// is.
		string rewardItemType = itemXml.GetString(rewardType, "GameItemType");
		
		// For adventurer rewards RewardValue is an adventurer ID, used only to pick the icon, and
		// is then zeroed so no count label appears.
		if (rewardItemType.Contains("Adventurer"))
		{
			XmlBaseDoc a = Singleton<XmlManager>.Instance.GetXml("AdventurerList");
			_uiSpriteItemIcon.atlas = AdventurerAtlas;
			_uiSpriteItemIcon.spriteName = a.GetString(rewardValue.ToString(), "SpriteIcon");
			rewardValue = 0;
		}
		else
		{
			_uiSpriteItemIcon.atlas = RewardAtlas;
			_uiSpriteItemIcon.spriteName = itemXml.GetString(rewardType, "SpriteName");
		}

		SetRewardState(rewardValue);
	}

	protected void SetRewardState(int itemCount)
	{
		_uiSpriteReceived.enabled = AdventurerCollectionManager.Instance.IsReceivedReward(_collectID);

		// Example: a count of 0 hides the label; a count of 3 shows "X " followed by NumLabel(3).
		_uilabelReceiveCount.enabled = (0 == itemCount) ? false : true;

		if(_uilabelReceiveCount.enabled == true)
		{
			_uilabelReceiveCount.text = "X " + Help.NumLabel(itemCount);
		}
	}

	public void GetReceiveReward()
	{
		// Returns early when either the received stamp or the manager already records the reward
		// as taken.
		if(_uiSpriteReceived.enabled == true)
		{
			return;
		}

		if(AdventurerCollectionManager.Instance.IsReceivedReward(_collectID) == true)
		{
			return;
		}

		MCSendPacket.Instance.SendAdventurerCollectReceiveReward(CollectID, RecvAdventurerCollectReceiveReward);
	}

	
	protected void RecvAdventurerCollectReceiveReward(object o)
	{
		// The as-cast yields null for any other packet type, and the next line then throws.
		Recv_AdventurerCollectReceiveReward packet = o as Recv_AdventurerCollectReceiveReward;
		AdventurerCollectionManager.Instance.SetCollectionReward(packet.collectID, true);


		// Both lists are captured by the lambda, so the popup gets the same item and count sent to
		// the server.
		List<int> itemIndexes = new List<int>();
		List<int> itemCounts = new List<int>();
		itemIndexes.Add(packet.itemID);
		itemCounts.Add(packet.itemCount);
		
		MCSendPacket.Instance.SendItemUpdate(itemIndexes.ToArray(), itemCounts.ToArray(), 
		                                     (recvData) => {
			GameObject receiveRewardGO = ResourceLoader.Instance.GetAsset<GameObject>("05. Prefabs/02. Adventurer/03. Get Collection Item direction", true);
			Help.SetParent(receiveRewardGO.transform, UIMgr.Instance._popParent, Help.eSetAttachType.INIT);
			UIAdventurerExploreReward receiveReward = receiveRewardGO.GetComponent<UIAdventurerExploreReward>();
			receiveReward.Reward( eLog.Item_AdventurerCollection, itemIndexes.ToArray(), itemCounts.ToArray() );
			receiveReward.OnWindow();
		} );

		// Runs immediately after the item update is sent, without waiting for its reply.
		CollectionUpdate();
	}

	protected void CollectionUpdate()
	{
		AdventurerUI a = UIMgr.Instance.GetAdventurerUI( CollectionUpdate );
		
		if(a != null)
		{
			// Turns "0_12" into "12" and then "2_12"; if the name has no "0_", IndexOf returns -1
			// and Remove throws ArgumentOutOfRangeException.
			name = "2_" + name.Remove( name.IndexOf("0_"),2);
			a._adventurerMain.SetCollectionUpdate();
		}
	}
}
