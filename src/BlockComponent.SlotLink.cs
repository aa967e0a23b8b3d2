/*
 * Makes a block one end of a slot link: an IN end moves the block on its cell to the empty linked
 * cell and can draw a line to the block standing there. It registers with the SlotManager on Start
 * and unregisters on death. A move spawns a DirectSlotLink effect aimed at the link point,
 * registers the block as a previous event block, then rewrites the grid so the block leaves its
 * old cell and sits at the link point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlockComponent_SlotLink : BlockComponent
{
    public enum eLinkAttribute { IN, OUT, MAX, }
	
	public override Block.eAttribute Attribute
	{
		get { return Block.eAttribute.SlotLink; }
	}

	protected LineRenderer _line;

    public eLinkAttribute _linkAttribute = eLinkAttribute.IN;
    public string _nextStepName = string.Empty;
    /// <summary>
    /// Holds (-1, -1) until a link point is assigned through LinkPoint.
    /// </summary>
    protected Point _linkPoint = new Point(-1, -1);
    public Point LinkPoint { get { return _linkPoint; } set { _linkPoint = value; } }
    public float _lineWidth = 0.1f;
    public Color _lineColor = Color.red;
    public int _targetLayer = 1;
    public List<int> _enableBlocks = new List<int>();
    /// <summary>
    /// Setter only: it also switches the block's idle animation to "in" or "out", while MAX leaves
    /// the animation unchanged.
    /// </summary>
    public eLinkAttribute LinkAttribute
    {
        set
        {
            _linkAttribute = value; 
            switch (value)
            {
                case eLinkAttribute.IN: myBlock.IdleAniName = "in"; myBlock.SetAni("in"); break;
                case eLinkAttribute.OUT: myBlock.IdleAniName = "out"; myBlock.SetAni("out"); break;
            }
        }
    }

    protected override void Start()
    {
        InstanceAvatar.Get<SlotManager>().Add = myBlock;
    }

    public override void OnDeath()
    {
        InstanceAvatar.Get<SlotManager>().Remove = myBlock;
        base.OnDeath();
    }

    // 링크 포인트 비었으면 링크 시킨다
    public void OnUpdate()
    {
        if (enabled == false)
            return;

        // A block already at the link point stops the move, so a link only ever fills an empty
        // cell.
        Block linkBlock = InstanceAvatar.Get<BlockManager>().GetBlock(LinkPoint.x, LinkPoint.y, _targetLayer); ;
        if (linkBlock != null)
            return;

        Block block = InstanceAvatar.Get<BlockManager>().GetBlock(myBlock.X, myBlock.Y, _targetLayer);
        if (block == null)
            return;

        if (block.IsLockBlock())
            return;

        // OUT ends never move blocks, and the block must also be listed in _enableBlocks and be
        // neither covered nor captured.
        if (_linkAttribute != eLinkAttribute.IN)
            return;

        if (!_enableBlocks.Contains(block.Index))
            return;

        if (block.hasAttribute(Block.eAttribute.Coverd) || block.hasAttribute(Block.eAttribute.Capture))
            return;

        GameObject go = Singleton<ResourceLoader>.Instance.GetPrefab("05. Prefabs/07. Object/100. Etc/DirectSlotLink");
        Help.SetParent(go.transform, InstanceAvatar.Get<BlockManager>().transform, Help.eSetAttachType.RESTORE);
        go.transform.localPosition = block.transform.localPosition;
        DirectSlotLink slotLink = go.GetComponent<DirectSlotLink>();

        slotLink.TargetPos = BlockManager.GetLocalPosition(LinkPoint.x, LinkPoint.y);
        slotLink.TargetObject = block.gameObject;

        // 해당 블럭을 셋팅해주고 기존에 있던 블럭 이벤트를 발동시키지 않기 위해 이벤트 블럭에 등록해준다.
        Singleton<EventBlocks>.Instance.AddPrevEventBlock(block);
        
        // The old cell is cleared before the block is written at the link point, so the block is
        // not held by two cells; it keeps its own layer at the destination.
        InstanceAvatar.Get<BlockManager>().SetBlock(block.X, block.Y, null, block.Layer, true);
        InstanceAvatar.Get<BlockManager>().SetBlock(LinkPoint.x, LinkPoint.y, block, block.Layer, false);
        InstanceAvatar.Get<SlotManager>().hasEvented = true;
    }
    
    public void OnDrawLine(bool show)
    {
        if (_linkAttribute != eLinkAttribute.IN)
            return;

        if (show)
        {
            if (null == _line)
            {
                // Starts from the panel's starting render queue and pushes it one past any draw
                // call at or above it, so the line renders after the panel's widgets; for example,
                // a start of 3000 with draw calls at 3000 and 3002 gives 3003.
                int renderQueue = GetComponentInParent<UIPanel>().startingRenderQueue;
                foreach (var drawCall in GetComponentInParent<UIPanel>().drawCalls)
                {
                    if (drawCall.finalRenderQueue >= renderQueue)
                        renderQueue = drawCall.finalRenderQueue + 1;
                }

                _line = gameObject.AddComponent<LineRenderer>();
                _line.material = new Material(Shader.Find("Unlit/Transparent Colored Depth 10"));
                _line.material.renderQueue = renderQueue;
                _line.SetVertexCount(2);
                _line.SetWidth(_lineWidth, _lineWidth);
                _line.SetColors(_lineColor, _lineColor);
                _line.useWorldSpace = true;
            }

            // This looks on this block's own layer, not on _targetLayer; when that cell is empty
            // the line is neither enabled nor moved.
            Block block = InstanceAvatar.Get<BlockManager>().GetBlock(LinkPoint.x, LinkPoint.y, myBlock.Layer);
            if (block != null)
            {
                _line.enabled = true;

                Vector3 pos = gameObject.transform.position;
                pos.z = -1;
                _line.SetPosition(0, pos);

                pos = block.gameObject.transform.position;
                pos.z = -1;
                _line.SetPosition(1, pos);
            }
        }
        else
        {
            if (null != _line)
                _line.enabled = false;
        }
    }
}
