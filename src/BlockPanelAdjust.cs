/*
 * Trims the board's visible area to the cells that have pads. Init marks the empty edge columns
 * and bottom rows as move limits in BlockManager, then shrinks and re-centres the UIPanel clip
 * region to match. It shifts the transform by the opposite amount and hands the remaining bounds
 * back to BlockManager. It reads pads from StageSlotManager, so the pads must be set up before it
 * runs.
 */
using UnityEngine;

public class BlockPanelAdjust : MonoBehaviour {
	public UIPanel _uiPanel;

	/// <summary>
	/// Looks in the InstanceAvatar registry first; a scene-search result is registered so later
	/// calls find it there.
	/// </summary>
	public static BlockPanelAdjust Inst {
		get {
			BlockPanelAdjust blockManager = InstanceAvatar.Get<BlockPanelAdjust>();
			if(blockManager == null) {
				blockManager = FindObjectOfType<BlockPanelAdjust>();
				InstanceAvatar.Add(blockManager);
			}
			return blockManager;
		}
	}

	void Awake() {
		InstanceAvatar.Add(this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy() {
		InstanceAvatar.Remove<BlockPanelAdjust>();
	}

	public void Init() {
		// Init disables the component at its end, so this check makes it run only once.
		if(enabled == false)
			return;

		StageSlotManager padMgr = InstanceAvatar.Get<StageSlotManager>();
		BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();

		int countX = blockMgr._widthCount;
		int countY = blockMgr._heightCount;
		int blockSize = blockMgr._blockSize;

		int offsetX = 0;
		int offsetXEnd = 0;
		int offsetY = 0;

		// left anchor
		for(int x = 0; x < countX / 2; ++x) {
			int y = 0;
			for(; y < countY; ++y) {
				if(padMgr.GetPad(x, y) != null) {
					// Pushing x to countX / 2 ends the outer loop, so only the run of empty
					// columns touching the left edge is counted; y stays below countY, so this
					// column is not marked.
					x = countX / 2;
					break;
				}
			}

			// Reached only when no row in this column has a pad.
			if(y == countY) {
				for(y = 0; y < countY; ++y) {
					Point point = new Point(x, y);
					blockMgr.AddMoveLimit(point);
				}
				offsetX++;
			}
		}

		// reverse order right anchor
		for(int x = countX - 1; x >= countX / 2; --x) {
			int y = 0;
			for(; y < countY; ++y) {
				if(padMgr.GetPad(x, y) != null) {
					// The same early exit on the right: only empty columns touching the right edge
					// count, and the scan never passes the middle.
					x = countX / 2 - 1;
					break;
				}
			}
			
			if(y == countY) {
				for(y = 0; y < countY; ++y) {
					Point point = new Point(x, y);
					blockMgr.AddMoveLimit(point);
				}
				offsetXEnd++;
			}
		}

		// Bottom rows are scanned up the full height, stopping at the first row that holds any
		// pad; top rows are never trimmed.
		for(int y = 0; y < countY; ++y) {
			int x = 0;
			for(; x < countX; ++x) {
				if(padMgr.GetPad(x, y) != null) {
					y = countY;
					break;
				}
			}
			
			if(x == countX) {
				for(x = 0; x < countX; ++x) {
					Point point = new Point(x, y);
					blockMgr.AddMoveLimit(point);
				}
				offsetY++;
			}
		}

		Vector4 vReg = _uiPanel.baseClipRegion;
		// Example: with blockSize 80, 2 empty left columns and 1 empty right column, the centre
		// moves by (2 - 1) * 40 = 40.
		float vOffsetX = (offsetX - offsetXEnd) * (blockSize * 0.5f);
		float vOffsetY = offsetY * (blockSize / 2);
		vReg.x += vOffsetX;
		vReg.y += vOffsetY;

		// orgWidth and orgHeight are the margins beyond the full grid, and the new size keeps that
		// margin plus only the kept cells: z 760 with 9 columns of 80 leaves 40, and trimming 3
		// columns gives 40 + 6 * 80 = 520.
		int orgWidth = (int)vReg.z - (countX * blockSize);
		int orgHeight = (int)vReg.w - (countY * blockSize);
		vReg.z = orgWidth + (countX - offsetX - offsetXEnd) * blockSize;
		vReg.w = orgHeight + (countY - offsetY) * blockSize;

		_uiPanel.baseClipRegion = vReg;

		Vector3 localPos = transform.localPosition;
		localPos.x -= vOffsetX;
		localPos.y -= vOffsetY;
		transform.localPosition = localPos;

		// rightX is one past the last kept column, e.g. 9 - 1 = 8 when one right column is
		// trimmed.
		blockMgr.leftX = offsetX;
		blockMgr.rightX = countX - offsetXEnd;
		blockMgr.bottomY = offsetY;

		enabled = false;
	}
}
