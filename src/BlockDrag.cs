/*
 * While enabled, watches a single moving touch measured against the point recorded by DragStart.
 * Once the distance reaches _isDragLength, it turns the movement into one of four directions,
 * reports it once to BlockManager and disables itself.
 */
using UnityEngine;

public class BlockDrag : MonoBehaviour
{
	public enum eDragDirection
	{
		NONE,
		LEFT,
		UP,
		RIGHT,
		DOWN,
	}
	
	protected Vector3 _prevPos;
	public float _isDragLength;

	void Awake()
	{
		// The component starts disabled, so a caller must enable it and call DragStart.
		enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(1 == Input.touchCount && TouchPhase.Moved == Input.touches[0].phase)
		{
			// While the current step is not under control, movement is ignored and _prevPos keeps
			// its value.
			if(false == InstanceAvatar.Get<StageManager>().GetCurrStep._isUnderControll)
			{
				return;
			}

			eDragDirection dir = eDragDirection.NONE;
			
			Vector3 newPos = Input.mousePosition - _prevPos;
			if(_isDragLength <= newPos.magnitude)
			{
				// Ties go horizontal. A movement of (30, -30) gives RIGHT, and (-10, 40) gives UP.
				if(Mathf.Abs(newPos.x) >= Mathf.Abs(newPos.y))
				{
					dir = (0 < newPos.x) ? eDragDirection.RIGHT : eDragDirection.LEFT;
				}
				else
				{
					dir = (0 < newPos.y) ? eDragDirection.UP : eDragDirection.DOWN;
				}
				
				BlockManager mgr = gameObject.GetComponent<BlockManager>();
				mgr.DragResult(dir, "BLOCK_DRAG_MOVE", "Swap", 1);
				
				enabled = false;
			}
		}
	}
	
	public void DragStart()
	{
		_prevPos = Input.mousePosition;
	}
}
