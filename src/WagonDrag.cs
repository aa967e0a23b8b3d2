/*
 * Runs a drag-to-connect gesture that starts at a wagon block. AddPickUpPos appends adjacent grid
 * cells to a pick-up list, or steps back one cell when the pointer returns to the previous one.
 * DrawPickUpLine keeps connector lines in step with that list, and BombCalcu keeps a preview bomb
 * at the chain end. On release, WagonDragUpdate cancels a chain of one cell or fewer, or calls
 * CreateRandomBomb, which flies tails to random blocks. Each tail's arrival calls
 * CreateRandomBombDirectEnd, and the last one runs ExecuteFinalWagon to resolve the chain and
 * reset the shared lists. Several methods index the first active wagon, so one must first be
 * registered through Wagon.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WagonDrag : MonoBehaviour {
    public enum eWagonDragState {
        DRAG,
        WAIT,
        CANCEL,
        COMPLETE,
    }

    /// <summary>
    /// Set by BombCalcu from the preview bomb's LastBlockIsRainbow. While it is true, AddPickUpPos
    /// refuses to extend the chain and ExecuteFinalWagon takes the index-2005 path.
    /// </summary>
    protected bool _isLastRainbow;
    /// <summary>
    /// Number of tails still in flight. CreateRandomBomb sets it to the number actually launched,
    /// each arrival decrements it, and reaching zero triggers ExecuteFinalWagon.
    /// </summary>
    protected int _createRandomBombDirectCount;
    /// <summary>
    /// Block indexes a landing tail may turn its target into; one is drawn at random per tail.
    /// </summary>
    protected int[] _createRandomBlockIndexLIST;
    protected int _blockType;
    /// <summary>
    /// Preview bomb created at the chain end by BombCalcu. It is reused until the chain shrinks to
    /// one cell or the drag ends.
    /// </summary>
    protected Bomb_Function _bombFunction;

    public Camera _camera;
    public BlockFocus _blockFocus;
    public float _wagonPushDist = 30f;
    public float _blockScale = 0.3f;
    public int _includeRange = 1;

    /// <summary>
    /// Grid cell size copied from BlockManager in Start. It is used to place lines and the preview
    /// bomb in local space.
    /// </summary>
    protected float _blockSize = 1f;
    /// <summary>
    /// Wagons taking part in the drag, newest first because Wagon inserts at index 0. Element 0 is
    /// treated as the current wagon.
    /// </summary>
    protected List<Bomb_Wagon> _currActiveWagonLIST = new List<Bomb_Wagon>();
    /// <summary>
    /// Grid cells in connection order. The last entry is the chain end, and the one before it is
    /// the cell that a step back returns to.
    /// </summary>
    protected List<Vector2> _pickUpLIST = new List<Vector2>();
    /// <summary>
    /// Connector lines, where entry i joins pick-up cells i and i+1. Once drawn, the list holds one
    /// fewer entry than the chain.
    /// </summary>
    protected List<GameObject> _pickUpLineLIST = new List<GameObject>();
    protected Dictionary<Vector2, string> _bombBlocks = new Dictionary<Vector2, string>();

    protected Vector3 _bombRange = Vector3.zero;

    public static bool IsOnWagon {
        get {
            // Finds the first WagonDrag in the scene and reports whether its chain has any cells.
            WagonDrag wDrag = FindObjectOfType<WagonDrag>();
            return 0 < wDrag.PickUpCount;
        }
    }

    public int PickUpCount {
        get {
            return _pickUpLIST.Count;
        }
    }

    public eWagonDragState State {
        get; set;
    }

    void Start() {
        // Caches the block size from the BlockManager on the same object and takes the camera from
        // a parent. The drag begins in the DRAG state.
        BlockManager manager = this.GetComponent<BlockManager>();
        _blockSize = manager._blockSize;
        _camera = this.gameObject.GetComponentInParent<Camera>();

        WagonDrag.eWagonDragState state = WagonDrag.eWagonDragState.DRAG;
        this.State = state;
    }

    /// <summary>
    /// Returns true only on the frame the button is released with two or more cells, which is when
    /// bomb creation starts.
    /// </summary>
    public bool WagonDragUpdate() {
        bool ret = false;
        if ( 0 < _currActiveWagonLIST.Count ) {
            // Casts a ray from the pointer and sends OnMouseOver to any BlockClick it hits, so
            // hover handling keeps working during the drag.
            Vector3 v = _camera.ScreenToViewportPoint(Input.mousePosition);
            Ray curRay = _camera.ViewportPointToRay(v);
            RaycastHit curHit;
            curHit = new RaycastHit();
            Physics.Raycast(curRay, out curHit);
            Collider targetCollider = curHit.collider;
            if ( targetCollider != null ) {
                BlockClick f = targetCollider.GetComponent<BlockClick>();
                if ( f != null ) {
                    f.gameObject.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
                }
            }
            if ( Input.GetMouseButtonUp(0) ) {
                this.State = eWagonDragState.WAIT;
                BlockManager manager = InstanceAvatar.Get<BlockManager>();
                if ( 1 < _pickUpLIST.Count ) {
                    // If the chain ends on the current wagon's own cell, that wagon and cell are
                    // dropped before bomb creation. For example, a 4-cell chain ending on the
                    // wagon proceeds with 3.
                    Vector2 v2 = _pickUpLIST[_pickUpLIST.Count - 1];
                    if ( _currActiveWagonLIST[0].myBlock.VectorPos == v2 ) {
                        Bomb_Wagon firstBombWagon = _currActiveWagonLIST[0];
                        firstBombWagon.myBlock.BlockType = 0;
                        _currActiveWagonLIST.RemoveAt(0);
                        _pickUpLIST.RemoveAt(_pickUpLIST.Count - 1);
                    }

                    CreateRandomBomb();
                    ret = true;
                } else {
                    // A chain of zero or one cells is abandoned with no effect.
                    WagonCanel();
                }

                // Lines are cleared on both paths; the lists themselves are reset later by
                // WagonCanel or ExecuteFinalWagon.
                AllClearDrawPicupLine();
            }
        }

        return ret;
    }

    /// <summary>
    /// Resolves the chain once every tail has landed. Picked blocks are marked IGNORE and their
    /// flower animation is replayed. A chain of two or more cells then either hands everything to
    /// the index-2005 block at the end, or fires the preview bomb and damages each remaining block.
    /// State ends as COMPLETE for two or more cells, or CANCEL otherwise.
    /// </summary>
    protected void ExecuteFinalWagon() {
        _blockFocus.SetFocusType(0);
        BlockManager blockMng = InstanceAvatar.Get<BlockManager>();
        foreach ( Vector2 item in _pickUpLIST ) {
            Block block = blockMng.GetBlock((int)item.x, (int)item.y, Static._targetLayer);
            if ( block != null ) {
                block.addState(Block.eState.IGNORE);
                Production_Wagon_Flower flower = block.GetComponentInChildren<Production_Wagon_Flower>();
                if ( flower != null ) {
                    flower.RandomAni(false);
                }
            }
        }
        int comboCnt = _pickUpLIST.Count;
        if ( 1 < comboCnt ) {
            // Each bomb on the chain is passed to AddBlockObject. A new block is then created at
            // its cell from its FirstBlock value and marked IGNORE.
            this.RemoveConnectedBomb();
            if ( _isLastRainbow ) {
                Vector2 block_rainbow = _pickUpLIST[_pickUpLIST.Count - 1];
                Block block_2 = blockMng.GetBlock((int)block_rainbow.x, (int)block_rainbow.y, Static._targetLayer);
                if ( block_2.Index == 2005 ) {
                    Bomb_Rainbow dRainbow = block_2.GetBlockComponent(Block.eAttribute.Bomb) as Bomb_Rainbow;
                    if ( dRainbow != null ) {
                        // If the preview bomb's TargetIndex is 0, the Bomb_Rainbow destroys blocks
                        // matching the index of the cell just before it. Otherwise it uses the
                        // preview bomb's target index and range.
                        if ( _bombFunction != null && _bombFunction.TargetIndex == 0 ) {
                            Vector2 block_prve = _pickUpLIST[_pickUpLIST.Count - 2];
                            Block block_3 = blockMng.GetBlock((int)block_prve.x, (int)block_prve.y, Static._targetLayer);
                            dRainbow.OnBlockDestroyWagonMode(_pickUpLIST, block_3.Index);
                        } else {
                            dRainbow.OnBombWagonMode(_pickUpLIST, _bombFunction.TargetIndex, _bombFunction.Range);
                        }
                    }
                }
            } else {
                if ( _bombFunction != null ) {
                    // The preview bomb's own cell is removed from the chain when it targets a
                    // specific index, and also when Bomb() returns true, so the loop below skips
                    // that cell.
                    Vector2 v3 = new Vector2(_bombFunction.myBlock.X, _bombFunction.myBlock.Y);
                    if ( _bombFunction.TargetIndex != 0 ) {
                        _pickUpLIST.Remove(v3);
                    }
                    //폭탄과 폭탄으로만 만드는 경우에는 자신을 없애줌 .
                    if ( _bombFunction.Bomb() ) {
                        _pickUpLIST.Remove(v3);
                    }
                    _bombFunction = null;
                }
                // Each remaining block has its state cleared. Damageable bombs take OnBombDamage,
                // and damageable normal blocks take one point through OnOneDamage, splashing when
                // their HP reaches 0. Other damageable blocks are skipped, and non-damageable
                // index-2008 blocks are destroyed outright.
                foreach ( Vector2 item2 in _pickUpLIST ) {
                    Block block_4 = blockMng.GetBlock((int)item2.x, (int)item2.y, Static._targetLayer);
                    if ( block_4 != null ) {
                        block_4.ClearState();
                        if ( block_4.hasAttribute(Block.eAttribute.DamageEnable) ) {
                            if ( block_4.hasAttribute(Block.eAttribute.Bomb) ) {
                                blockMng.OnBombDamage(block_4.X, block_4.Y, null, eDamageType.Normal, 1);
                                CreateBlockDestroyEffect(0.08333f, block_4.transform.position);
                                continue;
                            }
                            if ( false == block_4.IsNormalBlock() ) {
                                continue;
                            }
                            if ( true == blockMng.OnOneDamage(block_4.X, block_4.Y, null, eDamageType.Normal, 1, block_4.Layer) ) {
                                CreateBlockDestroyEffect(0.08333f, block_4.transform.position);
                                if ( block_4.HP == 0 )
                                    block_4.OnSplashToObject();
                            }
                            continue;
                        }
                        if ( 2008 == block_4.Index ) {
                            block_4.HP = 0;
                            block_4.BlockDestroy();
                            CreateBlockDestroyEffect(0.08333f, block_4.transform.position);
                        }
                    }
                }
            }
        }
        switch ( comboCnt ) {
            case 0:
            case 1:
                State = eWagonDragState.CANCEL;
                break;
            default:
                State = eWagonDragState.COMPLETE;
                break;
        }
        // Wagon types are reset to 0 so every wagon starts the next drag untyped.
        foreach ( Bomb_Wagon wBomb in _currActiveWagonLIST ) {
            wBomb.myBlock.BlockType = 0;
        }
        _currActiveWagonLIST.Clear();
        _pickUpLIST.Clear();
        // With the pick-up list empty, DrawPickUpLine destroys every line and BombCalcu releases
        // the preview bomb.
        DrawPickUpLine();
        _isLastRainbow = false;
        _bombFunction = null;
    }

    static public void CreateBlockDestroyEffect(float delay, Vector3 wPos) {
        EffectManager.Instance.CreateEffect(InstanceAvatar.Get<BlockProductionPosition>().transform, "fx_flowerboomb", delay, wPos);
    }

    /// <summary>
    /// Abandons the drag. It resets wagon types and focus, empties both lists, and through
    /// DrawPickUpLine removes the lines and releases the preview bomb, leaving the state at CANCEL.
    /// </summary>
    protected void WagonCanel() {
        _blockFocus.SetFocusType(0);
        State = eWagonDragState.CANCEL;
        foreach ( Bomb_Wagon wBomb in _currActiveWagonLIST ) {
            wBomb.myBlock.BlockType = 0;
        }
        _currActiveWagonLIST.Clear();
        _pickUpLIST.Clear();
        DrawPickUpLine();
        _isLastRainbow = false;
        _bombFunction = null;
    }

    /// <summary>
    /// Uses Static._targetLayer for lookups, while creation and validation elsewhere use layer 1.
    /// </summary>
    protected void RemoveConnectedBomb() {
        BlockManager blockManage = InstanceAvatar.Get<BlockManager>();
        foreach ( Vector2 item2 in _pickUpLIST ) {
            Block block = blockManage.GetBlock((int)item2.x, (int)item2.y, Static._targetLayer);
            if ( null != block && block.hasAttribute(Block.eAttribute.Bomb) ) {
                blockManage.AddBlockObject(block);

                block = blockManage.CreateBlock((int)item2.x, (int)item2.y, block.FirstBlock, true) as Block;
                block.addState(Block.eState.IGNORE);
            }
        }
    }

    protected void CreateRandomBomb() {
        // Loads xml_wagondrag on first use and caches it in XmlManager.
        XmlBaseDoc wXml = Singleton<XmlManager>.Instance.GetXml("xml_wagondrag", "06. Xml/scripts/xml_wagondrag");
        if ( wXml == null ) {
            wXml = new XmlBaseDoc();
            wXml.LoadXml("06. Xml/scripts/xml_wagondrag", false);
            Singleton<XmlManager>.Instance.AddXml("xml_wagondrag", wXml);
        }
        int count = _pickUpLIST.Count;

        // Thresholds are tested from wagonconnect4 down, so the highest one the chain length
        // reaches wins. With wagonconnect3 at 5 and wagonconnect4 at 7, a 6-cell chain launches
        // two tails that pick 2001 or 2002. A chain below wagonconnect1 launches none.
        _createRandomBombDirectCount = 1;
        if ( wXml.GetInt("wagonconnect4", "Data") <= count ) {
            _createRandomBlockIndexLIST = new int[] { 2005 };
        } else if ( wXml.GetInt("wagonconnect3", "Data") <= count ) {
            _createRandomBombDirectCount = 2;
            _createRandomBlockIndexLIST = new int[] { 2001, 2002 };
        } else if ( wXml.GetInt("wagonconnect2", "Data") <= count ) {
            _createRandomBlockIndexLIST = new int[] { 2004 };
        } else if ( wXml.GetInt("wagonconnect1", "Data") <= count ) {
            _createRandomBlockIndexLIST = new int[] { 2001, 2002 };
        } else {
            _createRandomBlockIndexLIST = new int[0];
            _createRandomBombDirectCount = 0;
        }

        BlockManager blockMng = InstanceAvatar.Get<BlockManager>();
        if ( 0 < _createRandomBombDirectCount && 0 < _createRandomBlockIndexLIST.Length ) {
            List<Vector2> targets = new List<Vector2>();
            // Despite the variable names, iH walks columns and iW walks rows, which gives (x, y)
            // cells. Candidates are layer-1 cells off the chain holding a normal, damageable,
            // non-bomb block. Inserting each at a random index builds a shuffled list without a
            // separate shuffle pass.
            for ( int iW = 0 ; iW < blockMng._heightCount ; iW++ ) {
                for ( int iH = 0 ; iH < blockMng._widthCount ; iH++ ) {
                    Vector2 target = new Vector2(iH, iW);
                    if ( _pickUpLIST.Contains(target) ) {
                        continue;
                    }
                    Block nBlock = blockMng.GetBlock(iH, iW, 1);
                    if ( null == nBlock || true == nBlock.hasAttribute(Block.eAttribute.Bomb) )
                    {
                        continue;
                    }
                    if ( false == nBlock.IsNormalBlock() ) {
                        continue;
                    }
                    if ( false == nBlock.hasAttribute(Block.eAttribute.DamageEnable) ) {
                        continue;
                    }
                    targets.Insert(Random.Range(0, targets.Count + 1), target);
                }
            }
            Block wagonFirstBlock = _currActiveWagonLIST[0].myBlock;
            if ( 0 < targets.Count ) {
                int iCreateCount = 0;
                // For each wanted tail, candidates are popped until one is still non-bomb, normal
                // and unlocked. That block is marked LOCK until its tail lands, and
                // CreateRandomBombDirectEnd is named as the arrival callback.
                for ( int i = 0 ; i < _createRandomBombDirectCount ; i++ ) {
                    while ( 0 < targets.Count ) {
                        Vector2 target = targets[0];
                        targets.RemoveAt(0);
                        Block targetBlock = blockMng.GetBlock((int)target.x, (int)target.y, 1);
                        if ( true == targetBlock.hasAttribute(Block.eAttribute.Bomb) || false == targetBlock.IsNormalBlock() || true == targetBlock.IsLockBlock() ) {
                            continue;
                        }
                        GameObject tail = InstanceAvatar.Get<EffectManager>().CreateEffect(wagonFirstBlock._effectTransform, "Tail01");
                        BlockMove bMove = tail.GetComponent<BlockMove>();
                        bMove.IsLocal = false;
                        bMove.SelfDestroy = true;

                        // Crossing the wagon-to-target vector with the forward axis gives a
                        // perpendicular vector in the XY plane. Scaled by 0.3, it bends the flight
                        // sideways.
                        Vector3 monitorPoint = wagonFirstBlock.transform.position - targetBlock.gameObject.transform.position;
                        Vector3 rotatedPoint = Vector3.Cross(monitorPoint, Vector3.forward);
                        bMove.BezierMove(
                            wagonFirstBlock.transform.position,
                            targetBlock.gameObject.transform.position,
                            rotatedPoint * 0.3f,
                            this.gameObject,
                            "CreateRandomBombDirectEnd",
                            targetBlock,
                            1
                        );
                        targetBlock.addState(Block.eState.LOCK);
                        iCreateCount++;
                        break;
                    }
                }
                // The pending count becomes the number of tails actually launched, which is fewer
                // than wanted when candidates run out. If none launched, execution falls through
                // and the chain finishes at once.
                _createRandomBombDirectCount = iCreateCount;
                if ( 0 != iCreateCount ) {
                    return;
                }
            }
        }
        _createRandomBombDirectCount = 0;
        // A null block skips conversion, and with the count at 0 the call goes straight to
        // ExecuteFinalWagon.
        CreateRandomBombDirectEnd(null);
    }

    /// <summary>
    /// Called once per landed tail with its target block, or once with null when no tail flew.
    /// </summary>
    public void CreateRandomBombDirectEnd(Block block) {
        if ( null != block && 0 < _createRandomBlockIndexLIST.Length ) {
            BlockManager blockMng = InstanceAvatar.Get<BlockManager>();
            block.Focus(new bool[] { true });
            // FirstBlock is parsed as an integer so the 2004 case can store it as the reserver's
            // BaseIndex.
            int iKeyIndex = int.Parse(block.FirstBlock);
            block.delState(Block.eState.LOCK);
            int x = block.X;
            int y = block.Y;

            // Decremented before conversion, so the last arrival sees 0 and runs ExecuteFinalWagon
            // below.
            _createRandomBombDirectCount--;
            int indexType = Random.Range(0, _createRandomBlockIndexLIST.Length);
            Block dBlock = null;
            // 2005 replaces the block after AddBlockObject. 2001 and 2002 play a sound and create
            // the new block with the old one passed in. 2004 creates a reserver at index 999,
            // whose CallBack runs from the createwide effect when that effect has a BaseEffect, or
            // at once otherwise.
            switch ( _createRandomBlockIndexLIST[indexType] ) {
                case 2005:
                    blockMng.AddBlockObject(block);
                    dBlock = blockMng.CreateBlock(x, y, _createRandomBlockIndexLIST[indexType]);
                    break;
                case 2001:
                case 2002:
                    InstanceAvatar.Get<SoundManager>().PlayEffectSound("MakeHoverBomb", 1f);
                    dBlock = blockMng.CreateBlock(x, y, _createRandomBlockIndexLIST[indexType], block);
                    break;
                case 2004: {
                        ReseverBlockCreate dReserver = blockMng.CreateBlockNoSet(x, y, 999) as ReseverBlockCreate;
                        dReserver.BaseIndex = iKeyIndex;
                        dReserver.ExtIndex = _createRandomBlockIndexLIST[indexType];
                        dReserver.X = x;
                        dReserver.Y = y;
                        GameObject lEffect = InstanceAvatar.Get<EffectManager>().CreateEffect(
                                blockMng.transform,
                                "createwide",
                                BlockManager.GetLocalPosition(x, y)
                                );
                        BaseEffect bEffect = lEffect.GetComponent<BaseEffect>();
                        if ( bEffect != null ) {
                            bEffect.targetObject = dReserver;
                            bEffect.functionName = "CallBack";
                            bEffect.fieldData = new object[0];
                        } else {
                            dReserver.CallBack();
                        }
                    }
                    break;
                default:
                    break;
            }
            if ( null != dBlock ) {
                dBlock.Focus(new bool[] { true });
            }
        }
        if ( 0 >= _createRandomBombDirectCount ) {
            ExecuteFinalWagon();
        }
    }

    /// <summary>
    /// Without remove, registers the wagon as current (index 0) unless it is already present. With
    /// remove, unregisters it, clears its type, drops its cell from the chain and sets it to idle.
    /// </summary>
    public void Wagon(Bomb_Wagon wagon, bool remove = false) {
        if ( true == remove ) {
            if ( _currActiveWagonLIST.Contains(wagon) ) {
                wagon.myBlock.BlockType = 0;
                _currActiveWagonLIST.Remove(wagon);
                RemovePickUpPos(wagon.myBlock.VectorPos);
                if ( wagon.myBlock != null )
                    wagon.myBlock.SetAni("idle", null, string.Empty, new object[0]);
            }
        } else {
            if ( false == _currActiveWagonLIST.Contains(wagon) ) {
                _currActiveWagonLIST.Insert(0, wagon);
            }
        }
    }

    public Bomb_Wagon GetWagon() {
        if ( 0 < _currActiveWagonLIST.Count ) {
            return _currActiveWagonLIST[0];
        }
        return null;
    }

    /// <summary>
    /// Returns true only when pos is appended. Moving to the previous cell undoes the last step
    /// instead: a wagon on the last cell is unregistered, otherwise the last cell is removed.
    /// Stepping back onto the current wagon's own cell also clears its type.
    /// </summary>
    public bool AddPickUpPos(Vector2 pos) {
        Bomb_Wagon wagon = _currActiveWagonLIST[0];
        if ( IsPrevPickUpPos(pos) ) {
            Vector2 wagonPos = _pickUpLIST[_pickUpLIST.Count - 1];

            foreach ( Bomb_Wagon elemWagon in _currActiveWagonLIST ) {
                if ( elemWagon.myBlock.VectorPos == wagonPos ) {
                    Wagon(elemWagon, true);
                    return false;
                }
            }

            if ( 2 <= _pickUpLIST.Count ) {
                if ( wagon.myBlock.VectorPos == _pickUpLIST[_pickUpLIST.Count - 2] ) {
                    wagon.myBlock.BlockType = 0;
                }
            }
            RemovePickUpPos(wagonPos);
            return false;
        }
        // A new cell must not already be on the chain, must not follow the last-block flag, and
        // must be adjacent to the chain end.
        if ( _pickUpLIST.Contains(pos) ) {
            return false;
        }
        if ( _isLastRainbow ) {
            return false;
        }

        if ( false == IsValidPos(pos) ) {
            return false;
        }

        BlockManager mng = FindObjectOfType<BlockManager>();
        Block block = mng.GetBlock((int)pos.x, (int)pos.y, 1);
        // A wagon reached mid-chain becomes the current wagon with its type cleared, but only
        // while BlockCount is non-zero. A wagon picked as the first cell is accepted as is.
        if ( block.hasAttribute(Block.eAttribute.Wagon) ) {
            if ( 0 < _pickUpLIST.Count ) {
                int nBlockCount = BlockCount();
                if ( 0 == nBlockCount ) {
                    return false;
                }
                Wagon(block.GetBlockComponent(Block.eAttribute.Wagon) as Bomb_Wagon, false);
                wagon = _currActiveWagonLIST[0];
                wagon.myBlock.BlockType = 0;
            }
        } else {
            if ( false == block.hasAttribute(Block.eAttribute.Match) || true == block.hasAttribute(Block.eAttribute.Capture) ) {
                return false;
            }
            if ( false == block.hasAttribute(Block.eAttribute.DamageEnable) ) {
                return false;
            }
        }

        // A typed wagon accepts only movable blocks whose type is 0 or equal to its own. An
        // untyped wagon takes the type of the first typed block and refuses untyped ones, though
        // its own cell passes. For example, a type-0 wagon picking a type-3 block becomes type 3,
        // after which a type-2 block is refused.
        int wagonType = wagon.myBlock.BlockType;
        if ( 0 < wagonType ) {
            if ( false == block.hasAttribute(Block.eAttribute.Move) ) {
                return false;
            }
            if ( 0 != block.BlockType && wagonType != block.BlockType ) {
                return false;
            }
        } else if ( wagon.myBlock != block ) {
            if ( 0 < block.BlockType ) {
                wagon.myBlock.BlockType = block.BlockType;
            } else {
                return false;
            }
        }

        // Focus follows the wagon's type. The second argument to SetFocusIndex is true whenever
        // the new cell is not the wagon's own.
        _blockFocus.SetFocusType(wagon.myBlock.BlockType);
        _blockFocus.SetFocusIndex(2005, pos != wagon.myBlock.VectorPos);
        if ( block != null ) {
            block.SetAni("bonus_turn", null, string.Empty, new object[0]);
            BlockPush.Push(3, 3, _wagonPushDist, 1f, block, null, "PushEnd");
        }

        // Blocks other than index 2008 get a Production_Wagon_Flower child. It is created from the
        // prefab on first pick and reused after that.
        if ( block.Index != 2008 ) {
            Production_Wagon_Flower flower = block.GetComponentInChildren<Production_Wagon_Flower>();
            if ( flower == null ) {
                GameObject p_flower = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/07. Object/Production/Production_Wagon_Flower", true);
                Help.SetParent(p_flower.transform, block.gameObject.transform, Help.eSetAttachType.RESTORE);
                flower = p_flower.GetComponent<Production_Wagon_Flower>();
            }
            flower.RandomAni(false);
        }

        _pickUpLIST.Add(pos);
        InstanceAvatar.Get<SoundManager>().PlayEffectSound("WagonConnect", 1f);

        // The first accepted cell also starts BlockManager's block drag from that position.
        if ( 1 == _pickUpLIST.Count ) {
            //첫 실행에 Drag 시킨다.
            InstanceAvatar.Get<BlockManager>().StartBlockDrag((int)pos.x, (int)pos.y);
        }

        DrawPickUpLine();

        return true;
    }

    /// <summary>
    /// Callback named in BlockPush.Push; it snaps the block back to its grid position after the
    /// push.
    /// </summary>
    public void PushEnd(Block block) {
        block.transform.localPosition = BlockManager.GetLocalPosition(block.X, block.Y);
    }

    /// <summary>
    /// Reverses AddPickUpPos for one cell: it sets the block to idle, plays its flower with true
    /// instead of false, removes the cell and redraws. When one or no cells remain, the wagon's
    /// type and the focus type drop to 0.
    /// </summary>
    public void RemovePickUpPos(Vector2 pos) {
        Bomb_Wagon wagon = _currActiveWagonLIST[0];
        if ( _pickUpLIST.Contains(pos) ) {
            Block mBlock = InstanceAvatar.Get<BlockManager>().GetBlock((int)pos.x, (int)pos.y, 1);
            if ( mBlock != null )
                mBlock.SetAni("idle", null, string.Empty, new object[0]);
            if ( mBlock.Index != 2008 ) {
                Production_Wagon_Flower flower = mBlock.GetComponentInChildren<Production_Wagon_Flower>();
                if ( flower == null ) {
                    GameObject p_flower = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/07. Object/Production/Production_Wagon_Flower", true);
                    Help.SetParent(p_flower.transform, mBlock.gameObject.transform, Help.eSetAttachType.RESTORE);
                    flower = p_flower.GetComponent<Production_Wagon_Flower>();
                }
                flower.RandomAni(true);
            }
            _blockFocus.SetFocusType(wagon.myBlock.BlockType);
            _pickUpLIST.Remove(pos);
            DrawPickUpLine();
        }
        if ( 1 < _pickUpLIST.Count ) {
            Vector2 v = _pickUpLIST[_pickUpLIST.Count - 1];
            _blockFocus.SetFocusIndex(2005, v != wagon.myBlock.VectorPos);
        } else {
            wagon.myBlock.BlockType = 0;
            _blockFocus.SetFocusType(0);
        }
    }

    /// <summary>
    /// Brings the lines in step with the chain. When the chain is no longer than the line list,
    /// lines are destroyed from the end until there are fewer lines than cells. When the chain is
    /// at least two ahead, one line is added. For example, 3 cells with 3 lines drops to 2 lines,
    /// and 3 cells with 1 line adds the line from cell 1 to cell 2. BombCalcu then refreshes the
    /// preview bomb.
    /// </summary>
    protected void DrawPickUpLine() {
        int iLineCount = _pickUpLineLIST.Count;
        //해당인덱스 이전까지는 삭제 해줌.
        int iPick = _pickUpLIST.Count;
        if ( 0 < iLineCount && iPick <= iLineCount ) {
            while ( 0 < iLineCount && iPick <= iLineCount ) {
                if ( 0 < iLineCount ) {
                    GameObject goLine = _pickUpLineLIST[iLineCount - 1];
                    _pickUpLineLIST.RemoveAt(iLineCount - 1);
                    Destroy(goLine);
                }
                iLineCount = _pickUpLineLIST.Count;
            }
            BombCalcu();
            return;
        }
        if ( 2 <= iPick - iLineCount && 1 < iPick ) {
            Vector3 start = (Vector3)_pickUpLIST[iLineCount];
            Vector3 end = (Vector3)_pickUpLIST[iLineCount + 1];
            // The line sits at the midpoint of the two cells, scaled into local space, and is
            // rotated about Z by the negated angle between them.
            Vector3 psot = Vector3.Lerp(start, end, 0.5f);
            GameObject goLine = Singleton<ResourceLoader>.Instance.GetPrefab("05. Prefabs/07. Object/100. Etc/PickUpLine");
            goLine.transform.localPosition = psot * _blockSize;

            Help.SetParent(goLine.transform, this.transform, Help.eSetAttachType.RESTORE);
            Vector3 angle = Vector3.zero;
            angle.z = -Help.Angle(start, end);
            goLine.transform.localEulerAngles = angle;
            _pickUpLineLIST.Add(goLine);
        }

        BombCalcu();
    }

    protected void AllClearDrawPicupLine() {
        foreach ( GameObject goLine in _pickUpLineLIST ) {
            Destroy(goLine);
        }
        _pickUpLineLIST.Clear();
    }

    /// <summary>
    /// With one or no cells, the preview bomb is re-initialised, shows its range, is passed to
    /// AddBlockObject if BlockManager does not already hold it, and is then dropped. Otherwise an
    /// index-2009 block is created without being set on the grid when no preview exists.
    /// </summary>
    protected void BombCalcu() {
        if ( 1 >= _pickUpLIST.Count ) {
            //삭제됐다면 있을 이유가 없으니깐 Remove시켜줌.
            if ( null != _bombFunction ) {
                _bombFunction.Init();
                _bombFunction.ShowRange();

                if ( false == InstanceAvatar.Get<BlockManager>().IsContainCreatedBlocks(_bombFunction.myBlock) ) {
                    InstanceAvatar.Get<BlockManager>().AddBlockObject(_bombFunction.myBlock);
                }

                _bombFunction = null;

            }
        } else {
            Vector2 lastPoint = _pickUpLIST[_pickUpLIST.Count - 1];

            BlockManager mng = FindObjectOfType<BlockManager>();

            if ( null == _bombFunction ) {
                //생성해줌
                Block tBlock = mng.CreateBlockNoSet((int)lastPoint.x, (int)lastPoint.y, 2009);
                _bombFunction = tBlock.GetComponentInChildren<Bomb_Base>() as Bomb_Function;
                _bombFunction._index = 0;
            }
            _bombFunction.Init();

            // Each pass overwrites _isLastRainbow, so it ends up reflecting the last non-null
            // block. The bomb's type comes from the last normal, typed, unlocked block.
            foreach ( Vector2 point in _pickUpLIST ) {
                Block block = mng.GetBlock((int)point.x, (int)point.y, 1);
                if ( null != block ) {
                    _isLastRainbow = _bombFunction.LastBlockIsRainbow(block);
                    if ( true == block.IsNormalBlock() && 0 != block.BlockType && false == block.IsLockBlock() ) {
                        _bombFunction.myBlock.BlockType = block.BlockType;
                    }
                }

            }
            // Moves the preview bomb to the chain end in both grid and local coordinates.
            _bombFunction.myBlock.X = (int)lastPoint.x;
            _bombFunction.myBlock.Y = (int)lastPoint.y;
            _bombFunction.transform.localPosition = new Vector3(_bombFunction.myBlock.X * _blockSize, _bombFunction.myBlock.Y * _blockSize, 0);

            if ( _isLastRainbow ) {
                // The rainbow preview range is computed from a copy of the chain minus its end
                // cell.
                Vector2[] tPickUpLIST = _pickUpLIST.ToArray();
                List<Vector2> pickUpLIST = tPickUpLIST.ToList<Vector2>();
                pickUpLIST.RemoveAt(pickUpLIST.Count - 1);
                _bombFunction.ShowRangeWagonRainbow(pickUpLIST);
            } else {
                _bombFunction.ShowRange();
            }
        }
    }


    /// <summary>
    /// True when pos is the second-to-last cell, which AddPickUpPos treats as a step back. It needs
    /// at least two cells.
    /// </summary>
    protected bool IsPrevPickUpPos(Vector2 pos) {
        int iIndex = _pickUpLIST.Count;
        if ( 1 >= iIndex ) {
            return false;
        }
        if ( 2 <= _pickUpLIST.Count && _pickUpLIST[iIndex - 2] == pos ) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Diagonals count as adjacent because each axis difference may be up to 1. From (2,2), the
    /// cell (3,3) passes but (4,2) fails. An empty chain accepts any position.
    /// </summary>
    protected bool IsValidPos(Vector2 pos) {
        if ( 0 < _pickUpLIST.Count ) {
            Vector2 v = _pickUpLIST[_pickUpLIST.Count - 1];
            if ( 1f < Mathf.Abs(pos.x - v.x) ) {
                return false;
            }
            if ( 1f < Mathf.Abs(pos.y - v.y) ) {
                return false;
            }
            if ( _pickUpLIST.Contains(pos) ) {
                return false;
            }
        }
        return true;
    }

    protected void AddPickupPosW(Vector2 pos) {
        if ( false == _pickUpLIST.Contains(pos) ) {
            _pickUpLIST.Add(pos);
        } else {
            Debug.LogWarning("Already Contains Pos " + pos);
        }
    }

    protected void RemovePickupPos(Vector2 pos) {
        if ( _pickUpLIST.Contains(pos) ) {
            _pickUpLIST.Remove(pos);
        }
    }

    /// <summary>
    /// Counts the cells after the last index-2008 block, because each such block resets the count.
    /// For example, A, 2008, B, C gives 2, and a chain ending on one gives 0.
    /// </summary>
    protected int BlockCount() {
        int nCnt = 0;

        BlockManager bMng = InstanceAvatar.Get<BlockManager>();
        foreach ( Vector2 v in _pickUpLIST ) {
            Block block = bMng.GetBlock((int)v.x, (int)v.y, Static._targetLayer);
            if ( block.Index == 2008 ) {
                nCnt = 0;
            } else {
                nCnt++;
            }
        }
        return nCnt;
    }
}
