/*
 * Opening builds one slot per collection ID in the manager, gives each slot both atlases and its
 * ID before calling Set, and then repositions the grid. Closing destroys every slot and hides the
 * panel. UpdateCollection calls Set again on the slots that already exist.
 */
using UnityEngine;

public class UIAdventurerCollectionPanel : MonoBehaviour {

	public UIPanel _uiPanel;
	public UIGrid _uiGrid;
	public GameObject _goCollectionSlot;
	public UIAtlas _rewardAtlas;
	public UIAtlas _adventurerAtlas;

	public void OnWindow()
	{
		gameObject.SetActive(true);

		Help.ResetPanel(_uiPanel);

		foreach(int collectionID in AdventurerCollectionManager.Instance.CollectionLIST.Keys)
		{
			GameObject collectionGO = Instantiate( _goCollectionSlot) as GameObject;
			Help.SetParent(collectionGO.transform, _uiGrid.transform, Help.eSetAttachType.INIT );

			UIAdventureCollection collectionScript = collectionGO.GetComponent<UIAdventureCollection>();
			// Atlases and ID go in before Set because SetRewardSprite and the manager lookups read
			// them.
			collectionScript.RewardAtlas = _rewardAtlas;
			collectionScript.AdventurerAtlas = _adventurerAtlas;
			collectionScript.CollectID = collectionID;
			collectionScript.Set();
		}

		_uiGrid.Reposition();
	}

	public void OnClose()
	{
		// Destroy is deferred, so each child is detached to make childCount drop at once; without
		// that the loop would never end.
		while(0 < _uiGrid.transform.childCount)
		{
			Transform child = _uiGrid.transform.GetChild(0);
		 	child.parent = null;
			child.gameObject.SetActive(false);

			Destroy(child.gameObject);
		}
		
		gameObject.SetActive(false);
	}


	public void UpdateCollection()
	{
		// By default this finds only active slots, so inactive ones are not refreshed.
		UIAdventureCollection[] collections = _uiGrid.GetComponentsInChildren<UIAdventureCollection>();
		foreach(UIAdventureCollection go in collections)
		{
			go.Set();
		}

		_uiGrid.Reposition();
	}
}
