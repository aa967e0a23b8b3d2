/*
 * Block is the behaviour for one piece on a layered puzzle grid. It tracks transient state as bit
 * flags in one int, and each change to IGNORE, LOCK or MOVE is reported to EventCountManager.
 * Attributes, damage, animation and per-turn logic are handed to a BlockComponentGroup child
 * object, which is created on first use. A damaged block runs OnDeath, then BlockDestroy, which
 * plays the "destroy" animation and whose Release callback hands the object back to BlockManager.
 * Awake clears Inited so that Start runs Init, unless Init was already called by other code.
 */
using UnityEngine;

public class Block : MonoBehaviour {
	
	public void AddHistory(object str) {
	}
	
	// 블럭이 이동이 있었는지 체크
	public bool Moved { get; set; }
	
	//----------------------------------------------------
	//! @brief state
	//----------------------------------------------------
	//! @enum
	public enum eState {
		/// <summary>
		/// The values are bit flags that combine in _state. Bit 1&lt;&lt;4 has no name, and MAX is
		/// the bound that ClearEvent loops up to.
		/// </summary>
		NONE		= 0,
		IGNORE		= (1 << 0),
		LOCK 		= (1 << 1),
		MOVE	 	= (1 << 2),
		DESTROY		= (1 << 3),
		RESERVE		= (1 << 5),
		MAX			= (1 << 6),
	}
	
	//! @생성자
	public Block() {}
	
	//! @변수
	protected int				_state;		// 상태정보
	protected BlockScaling		_blockScale;
	
	protected int _index;
	/// <summary>
	/// Awake sets this to the text of GetHashCode().
	/// </summary>
	public string _tempIndex;
	
	protected int _layer;
	protected int _blockType;
	
	protected string		_allBlocks;
	protected int			_score;
	protected bool			_swap;
	protected eBlockClickType _blockClickType;
	
	/// <summary>
	/// _x and _y are grid cell coordinates; BlockManager.GetLocalPosition turns them into a local
	/// position.
	/// </summary>
	protected int			_x;
	protected int			_y;

	//! @프로퍼티
	
	// 블럭의 상태 정보
	public int State {
		get { return _state; }
		set { _state = value; }
	}
	public void ResetState() {
		_state = (int)eState.NONE;
	}
	/// <summary>
	/// Only IGNORE, LOCK and MOVE notify EventCountManager; LOCK and MOVE share a single Lock
	/// registration.
	/// </summary>
	public void addState(eState state) {
		_state |= (int)state;
		switch(state) {
		case eState.IGNORE:
			EventCountManager.Instance.Ignore(this);
			break;
		case eState.LOCK:
		case eState.MOVE:
			EventCountManager.Instance.Lock(this);
			break;
		}
	}
	//! @수정
	public void delState(eState state) {
		// Only bits that are really set are subtracted, so removing an absent flag changes nothing
		// and sends no notification.
		int value = _state & ((int)state);
		if (0 != value) {
			_state -= value;
			
			// The switch matches single flags only, so a combined mask whose set bits are more
			// than one sends no notification.
			switch((eState)value) {
			case eState.IGNORE:
				EventCountManager.Instance.RemoveIgnore(this);
				break;
			case eState.LOCK:
				// RemoveLock is sent only once neither LOCK nor MOVE remains, which pairs it with
				// the shared Lock call made in addState.
				if(hasState(eState.MOVE) == false) {
					EventCountManager.Instance.RemoveLock(this);
				}
				break;
			case eState.MOVE:
				if(hasState(eState.LOCK) == false) {
					EventCountManager.Instance.RemoveLock(this);
				}
				break;
			}
		}
	}

	//! @확인
	public bool hasState(eState state) {
		return ((_state & ((int)state)) != (int)eState.NONE);
	}
	
	//! @값 체크
	public bool isState() {
		return (0 != _state);
	}
	//! @값 체크
	public bool isEvent() {
		// IGNORE is masked out, so a block that carries only IGNORE counts as having no event.
		int state = _state;
		state &= ~(int)eState.IGNORE;
		return (0 != state);
	}
	
	public void ClearState()	{
		// A RESERVE block is logged and left as it is, which also makes BlockDestroy keep the
		// flag.
		if(hasState(eState.RESERVE)) {
			RenviliaLog.LogE(string.Format("ClearState Invalid State Index[{0}] X[{1}]Y[{2}]" , Index, X, Y));
			return;
		}
		
		if(false == isState())
			return;
		
		// Flags are removed one at a time, lowest first, so that each one sends its notification.
		// With LOCK|MOVE (6): i=1 does nothing, i=2 removes LOCK with no RemoveLock because MOVE
		// is still set, and i=4 removes MOVE and calls RemoveLock once.
		int i =(int)eState.IGNORE;
		
		while(_state != 0) {
			delState((eState)i);
			i <<= 1;			
		}
	}
	
	public void ClearEvent()	{
		if(hasState(eState.RESERVE)) {
			RenviliaLog.LogE(string.Format("ClearEvent Invalid State Index[{0}] X[{1}]Y[{2}]" , Index, X, Y));
			return;
		}
		
		int max = (int)eState.MAX;
		// The loop clears LOCK through RESERVE, which is bits 1<<1 to 1<<5, and leaves IGNORE set.
		for(int i = (int)eState.LOCK; i != max; i <<= 1) {
			
			delState((eState)i);
		}
	}
	
	//! @프로퍼티 BlockScale
	public float BlockScale {
		set {
			// The BlockScaling child is looked up lazily and cached. If there is none, the value
			// is dropped.
			if(null == _blockScale)
				_blockScale = GetComponentInChildren<BlockScaling>();
			
			if(null != _blockScale)
				_blockScale.BlockScale = value;
		}
	}
	
	//! @프로퍼티 Index
	public int Index {
		get { return _index; }
		set {
			_index = value;
			
			// Index 0 clears the index string.
			if(_index == 0) {
				StrBlock = string.Empty;
				return;
			} else if(string.IsNullOrEmpty(StrBlock)) {
				StrBlock = _index.ToString();
				return;
			}
			
			// Each new index is added to the bracket list. With "2", setting 3 gives "2[3]".
			// Setting 4 next turns "2[3]" into "2,3", splits it to [2,3], adds 4 and rebuilds
			// "2[3,4]".
			string temp;
			temp = StrBlock.Replace("[", ",");
			temp = temp.Replace("]", string.Empty);
			string[] strArray = temp.Split(',');
			var strList = System.Linq.Enumerable.ToList(strArray);
			strList.Add(_index.ToString());
			
			StrBlock = strList[0].ToString();
			if(1 < strList.Count){
				StrBlock += "[";
				for(int i = 1; i < strList.Count; ++i) {
					StrBlock += strList[i].ToString();
					if(i + 1 < strList.Count) 
						StrBlock += ",";
				} 
				
				StrBlock += "]";
			}
		}
	}
	
	public bool IsSetBlock { get; set; }
	
	//! @프로퍼티 Layer
	public int Layer {
		get { return _layer; }
		set { 
			_layer = value;
			
			SetWidgetDepth(0);
		}
	}
		
	//! @프로퍼티 BlockType
	public int BlockType {
		get { return _blockType; }
		set {
			_blockType = value;
		}
	}
	
	public string StrBlock {
		get { return _allBlocks; }
		set { _allBlocks = value; }
	}
	public string FirstBlock {
		get {
			return GetFirstBlock(StrBlock);
		}
	}
	
	//! @프로퍼티 Score
	public int Score {
		get { return _score; }
		set { _score = value; }
	}
	
	//! @프로퍼티 MaxHP
	public int MaxHP { get; set; }
	
	//! @프로퍼티 HP
	public int HP { get; set; }
		
	//! @프로퍼티 Swap
	public bool Swap { 
		get { return _swap; }
		set { _swap = value; }
	}
	
	//! @프로퍼티 Inited
	public bool Inited { get; set; }
	
	//! @프로퍼티 BlockClickType
	public eBlockClickType BlockClickType {
		get { return _blockClickType; }
	}
	
	//! @프로퍼티 X
	public virtual int X {
		get { return _x; }
		set { _x = value; }
	}
	
	//! @프로퍼티 Y
	public virtual int Y {
		get { return _y; }
		set { _y = value; }
	}
	
	//! @프로퍼티 VectorPos
	public Vector2 VectorPos {
		get { return new Vector2(X, Y); }
	}
	
	protected virtual void Awake() {
		Inited = false;
		_tempIndex = GetHashCode().ToString();
	}
	
	protected virtual void Start() {
		if(false == Inited)
			Init ();
	}
	
	protected bool _isShow = true;
	
	// Normal Block이다.. 다이아몬드, 철, 맨 아래 흙 <- 이런 구조가 전체 스왑이 가능함
	public bool IsNormalBlock() {
		// All four attributes have to be present, and each check asks the component group.
		return hasAttribute(eAttribute.Block) && hasAttribute(eAttribute.Match) && hasAttribute(eAttribute.Swap) && hasAttribute(eAttribute.Move);
	}
	
	protected virtual void OnDestroy() {
	}
	
	protected virtual void OnClick() {
	}
	
	protected virtual void OnPress(){
		// BlockManager gets the press first, and if its callback returns true the press is used
		// up.
		BlockManager blockManager = InstanceAvatar.Get<BlockManager>();
		if(blockManager.CallBackAtClick(this))
			return;
			
		
		if(false == InstanceAvatar.Get<StageManager>().GetCurrStep._isUnderControll)	// 사용자에 의한 인풋이 불가능하다면...
			return;
		
		// 수레에 실린경우(일회성)
		if(hasAttribute(eAttribute.Wagon) || WagonDrag.IsOnWagon) {
			WagonDrag wagonDrag = blockManager.gameObject.GetComponentInChildren<WagonDrag>();

			Bomb_Wagon wagon = gameObject.GetComponentInChildren<Bomb_Wagon>();
			// The first press on a wagon block starts the drag unless WagonDrag is in CANCEL
			// state. If the pickup position is accepted, the next stage step is set to
			// "BLOCK_WAGON".
			if(null != wagon && !WagonDrag.IsOnWagon) {
				if( WagonDrag.eWagonDragState.CANCEL == wagonDrag.State ) {
					return;
				}
				
				// 다음 튜토리얼 수레가 있으면 미리 띄워주어야 한다..
				StageManager stageManager = UnityEngine.Object.FindObjectOfType<StageManager>();
				wagonDrag.Wagon(wagon);
				if(wagonDrag.AddPickUpPos(new Vector2(X, Y))) {
					stageManager.NextStepName = "BLOCK_WAGON";
				}
			} else	{
				if(WagonDrag.IsOnWagon) {
					wagonDrag.AddPickUpPos(new Vector2(X, Y));
				}
			}
			
			return;
		}
		
		
		switch (_blockClickType) {
		case eBlockClickType.Drag:
			blockManager.StartBlockDrag(X, Y);
			break;

		case eBlockClickType.Click:
			break;
			
		default: break;
		}
	}
	
	protected virtual void OnMouseOver(){
		// While a wagon drag is active, moving the pointer over a block acts as a press, so each
		// block passed over adds its pickup position.
		if(WagonDrag.IsOnWagon) {
			OnPress();
		}
	}
	
	// 초기화
	public virtual void Init() {
		// HP is refilled from MaxHP. Show(true) does nothing if the block is already visible,
		// because _isShow starts true.
		HP = MaxHP;
		AniNameWeight = -1; 
		GetComponentGroup().Init();
		Inited = true;
		Show(true);
		
		if(false == string.IsNullOrEmpty(IdleAniName))
			SetAni(IdleAniName, null, string.Empty);
	}
	
	// 블럭 정보 리셋
	public virtual void Reset() {
		// Scale, position, attributes that were turned off, movement and the click collider are
		// all put back so the object can be placed again.
		HP = MaxHP;
		BlockScale = 1;
		transform.localScale = Vector3.one;
		GetComponentGroup().RestoreOffAttribute();
		GetComponent<BlockMove>().Init();
		BlockClick bc = GetComponentInChildren<BlockClick>();
		if(bc != null) {
			BoxCollider bcol = bc.GetComponent<BoxCollider>();
			if(bcol != null) {
				bcol.enabled = true;
			}
		}
		gameObject.transform.localPosition = BlockManager.GetLocalPosition(X, Y);
		GetComponentGroup().transform.localPosition = Vector3.zero;
		
		GetComponentGroup().Reset();
		Show(true);
	}
	
	// 업데이트
	public virtual void OnUpdate() {
		GetComponentGroup().InvokeComponent("OnUpdate", null);
	}
	
	public BlockComponent GetBlockComponent( eAttribute att ) {
		BlockComponentGroup group = GetComponentGroup();
		if(null != group)
			return group.GetBlockComponent(att);
		
		return null;
	}
	
	// 턴이 넘어가면 호출
	public virtual void OnAction() {
		BlockComponentGroup group = GetComponentGroup();
		if(group != null) {
			group.InvokeComponent("OnAction", null);
		}
	}
	
	// 블럭 이벤트 호출
	// 밀리거나 스왑이 시작될때.. 이벤트가 끝나면 EndEvent 호출
	public virtual void StartEvent() {
	}
	
	// 블럭 이벤트 종료
	public virtual void EndEvent(object o = null) {
		// Removing MOVE releases the EventCountManager lock only if LOCK is not set too.
		delState(eState.MOVE);
		InitStatus();
	}
	
	public void InitStatus() {
		BlockScale = 1;
		// The block snaps back to its grid cell and any offset left on the component group is
		// cleared.
		transform.localPosition = BlockManager.GetLocalPosition(X, Y);
		GetComponentGroup().transform.localPosition = Vector3.zero;
	}
	
	public virtual void MoveEnd(object o) {
		EndEvent();
		// EndMoveArrive runs when "movearrive2" finishes.
		SetAni("movearrive2", this, "EndMoveArrive", null);
	}
	
	// 이동시 여기서 종료
	public void EndMoveArrive()
	{
		// 상태가 없음으로 해서 대기 에니메이션을 실행
		if(false == isState())
			SetAni("idle", null, null, null);
	}
	
	
	public void PushEnd() {
		GetComponentGroup().transform.localPosition = Vector3.zero;
	}
	
	// 특정 위치에 어트리뷰트를 추가시킨다.
	public bool AddAttribute(int index, eAttribute att) {
		if(att == eAttribute.None)
			return false;
		
		BlockComponentParent comp = GetComponentGroup().GetComponentParent(index);
		if(null != comp) {
			comp.AddLocalAttribute(att);
			
			switch(att) {
			case eAttribute.Capture:
			case eAttribute.Coverd:
				// 이벤트 블록에서 삭제하고, 다시 갱신될때 넣어준다.
				Singleton<EventBlocks>.Instance.RemoveEventBlock(this);
				break;
			}
			
			return true;
		}
		
		return false;
	}
	
	// 특정 위치에 어트리뷰트를 삭제한다.
	public void RemoveAttribute(int index, eAttribute att) {
		if(att == eAttribute.None)
			return ;
		
		BlockComponentParent comp = GetComponentGroup().GetComponentParent(index);
		if(null != comp) {
			comp.RemoveAttribute(att);
		}
	}
	
	// 어트리뷰트를 가진체 확인
	public bool hasAttribute(eAttribute att) {
		return GetComponentGroup().hasAttribute(att);
	}
	
	// 어트리뷰트 리스트
	public eAttribute[] GetAllActiveAttribute() {
		return GetComponentGroup().GetAllActiveAttribute();
	}
	
	// 어트리뷰트 리스트
	public eAttribute[] GetAllInactiveAttribute() {
		return GetComponentGroup().GetAllInactiveAttribute();
	}
	
	// 데미지를 입을수 있다고 알려줌
	public bool IsEnableDamage() {
		// Any state flag, IGNORE included, blocks damage. Swap, move and match checks use isEvent
		// instead, which ignores IGNORE.
		if(0 >= HP)
			return false;
		
		if(isState())
			return false;
		
		if(hasAttribute(eAttribute.DamageEnable) == false)
			return false;
		
		return true;
	}
	
	// 스왑이 가능 여부를 파악
	public bool IsEnableSwap() {
		if(0 >= HP)
			return false;
		
		if(isEvent())
			return false;
		
		if(hasAttribute(eAttribute.Swap) == false)
			return false;
		
		return true;
	}
	
	
	// 이동이 가능 여부를 파악
	public bool IsEnableMove() {
		// Unlike swap and match, moving does not need HP above zero.
		if(isEvent())
			return false;
		
		if(hasAttribute(eAttribute.Move) == false)
			return false;
		
		return true;
	}
	
	// 매치가능여부를 판단
	public bool IsEnableMatch() {
		if(0 >= HP)
			return false;
		
		if(isEvent())
			return false;
		
		if(hasAttribute(eAttribute.Match) == false)
			return false;
		
		return true;
	}
	
	public virtual bool OnDamage( Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1) {
		// 데미지를 입을수 있는지 확인을 해보고...
		if(false == hasAttribute(eAttribute.DamageEnable))
			return false;
		
		if(0 >= HP)
			return false;
		
		// 나 자신한테는 데미지를 받지않는다.
		if(otherBlock == this)
			return false;
		
		// 무엇이는 연산이 돌고 있는 겡미 이미 끝난 블록이면 굳이 또 데미지를 줄 필요는 없다.
		// 해당 부분은 이벤트업이 남은 블럭을 폭발후 다시 데미지를 받는부분때문에 사용
		if(isState())
			return false;
		
		// 한방에 감자를 녹일수 없는 옵저버? 몬스터? 부분
		if(otherBlock != null)
		{
			// An attacker with Monster, Obstacle or Mission does not damage a Monster or Obstacle
			// target.
			if(otherBlock.hasAttribute(eAttribute.Monster)
			|| otherBlock.hasAttribute(eAttribute.Obstacle)
			|| otherBlock.hasAttribute(eAttribute.Mission))
			{
				if(hasAttribute(eAttribute.Monster)
				|| hasAttribute(eAttribute.Obstacle))
				{
					return false;
				}
			}
		}
		
		// 데미지 처리를 구현
		BlockDamage comp = GetBlockComponent(eAttribute.DamageEnable) as BlockDamage;
		if(null != comp) {
			comp.OnDamage(otherBlock, x, y, dmgType, damage);
			return true;
		} 
		
		return false;
	}
	
	// 전이 데미지
	public virtual bool OnSplash(Block otherBlock, int x, int y, int damage = 1) {
		// Only Obstacle or Monster blocks take splash damage, and it is sent through OnDamage as
		// eDamageType.Splash.
		if( hasAttribute(eAttribute.Obstacle) ||
			hasAttribute(eAttribute.Monster)) {
			return OnDamage(otherBlock, x, y, eDamageType.Splash, damage);
		}
		return false;
	}
	
	// 블럭뿐만아니라 클릭 가능여부를 체크해서 스플레시 블럭을 처리
	public void OnSplashToObject() {
		if(hasAttribute(eAttribute.Coverd) || hasAttribute(eAttribute.Capture))
			return;
		
		// The four orthogonal neighbours are up, right, down and left.
		Vector2[] dirts = {new Vector2(0, 1),
						   new Vector2(1, 0),
						   new Vector2(0, -1),
						   new Vector2(-1, 0)};
		
		BlockManager blockManager = InstanceAvatar.Get<BlockManager>();
		
		foreach(Vector2 dir in dirts) {
			int x = (int)dir.x + X;
			int y = (int)dir.y + Y;
			
			if(blockManager.IsValidPosIndexLimitY(x, y)) {
				Block otherBlock = null;
				// Layers are scanned from top to bottom and the scan stops at the first block that
				// accepts the splash, so at most one block per neighbouring cell is hit.
				for(int index = Static._topLayer; index >= Static._bottomLayer; --index) {
					// 영향을 미칩니다.
					otherBlock = blockManager.GetBlock(x, y, index);
					
					if(null != otherBlock && otherBlock.OnSplash(this, X, Y)) {
						break;
					}
					
					// 단 하나..
				}
			}
		}
	}
	
	public virtual bool SwapEvent(Block otherBlock) {
		// _swap is cleared first. The group's SwapEvent can set Swap, and that value is returned.
		_swap = false;
		
		GetComponentGroup().SwapEvent(otherBlock);
		
		return Swap;
	}
	
	public void RemoveEffect() {
		while(0 < _effectTransform.childCount) {
			Transform trans = _effectTransform.GetChild(0);
			// Unity's Destroy is deferred, so each child is detached first. That lowers childCount
			// at once and lets the loop end.
			trans.parent = null;
			BaseEffect effect = trans.GetComponent<BaseEffect>();			
			if(effect != null) {
				effect.Reset();
			}
			
			Destroy(trans.gameObject);
		}
	}
	
	// 해당 블럭을 날린다.
	public virtual bool BlockDestroy() {
		
		// 블럭삭제
		if(hasState(eState.DESTROY)) {
			return false;
		}
		
		// Layer에 상태 체크
		BlockManager blockManager = InstanceAvatar.Get<BlockManager>();
		// For a block on a layer, the grid slot at (X, Y, Layer) has to hold this block, or the
		// destroy is refused.
		if(0 <= Layer) {
			if(blockManager.GetBlock(X, Y, Layer) == this) {
				blockManager.SetBlock(X, Y, this, Layer, true);
			}
			else	{
				return false;
			}
		}
		
		// ClearState removes any locks and ignores, with their notifications, before DESTROY is
		// set. enabled = false stops Unity's per-frame callbacks.
		ClearState();
		addState(eState.DESTROY);
		enabled = false;
		
		Singleton<EventBlocks>.Instance.RemoveEventBlock(this);
		
		// Counters, missions, score and achievements update only when HP is used up.
		if(0 >= HP) {
			// 데미지가 닳아서(또는 원래 뻔데기) 깨지는거.. 마지막에 한방에 깨짐
			if(hasAttribute(eAttribute.Bomb)) {
				Singleton<UserInfoManager>.Instance.GoogleAchievements[2] += 1;
			} else {
				// 데미지 몇번 주면 깨지는
				Singleton<UserInfoManager>.Instance.GoogleAchievements[1] += 1;
			}
			
			StageManager stageManager = InstanceAvatar.Get<StageManager>();
			MissionCountDirector missionCountDirector = InstanceAvatar.Get<MissionCountDirector>();
			if(null != missionCountDirector) {
				
					missionCountDirector.ShowDirectMissionBlock(this);
			}
			
			// Every index in StrBlock counts. "2[3,4]" gives three passes, for 2, 3 and 4.
			string[] blocks = GetIndexArray(StrBlock);
			foreach(string strBlock in blocks) {
				int index = int.Parse(strBlock);
				
				if(hasAttribute(eAttribute.Monster)) {
					InstanceAvatar.Get<MissionManager>().Count(StageMission.eMissionType.DefenceMonster, index, 1);
				} else if (hasAttribute(eAttribute.Block)) {
				}

				InstanceAvatar.Get<MissionManager>().Count(StageMission.eMissionType.CollectBlock, index);
				InstanceAvatar.Get<MissionManager>().Count(StageMission.eMissionType.BlockHitPos, index);
				
				InstanceAvatar.Get<MissionManager>().Count(StageMission.eMissionType.ItemCompleteInTurn, index);
				InstanceAvatar.Get<MissionManager>().Count(StageMission.eMissionType.CollectBlockMonsterHunt, index);
				

				// 스코어 연산
				int workScore = Score;
				if(7 > index) {
					Ore ore = OreManager.Instance.GetOre((eOreName)index);
					if(null != ore && ore.IsEnable())
						workScore += ore.Score;
				}
				
				InstanceAvatar.Get<StageManager>().GameScore = workScore;
				
			
				if(eStageType.STORY == Singleton<GameInfo>.Instance.StageType) {
					

					// In story stages, the achievement counters are tried in order and the first
					// one that returns true ends this index's pass.
					if(Singleton<AchievementManager>.Instance.AchievementCount(3001, 1, index)) {
						continue;
					}
					if(Singleton<AchievementManager>.Instance.AchievementCount(4001, 1, index)) {
						continue;
					}
					if(Singleton<AchievementManager>.Instance.AchievementCount(5001, 1, index)) {
						continue;
					}
					if(Singleton<AchievementManager>.Instance.AchievementCount(6001, 1, index)) {
						continue;
					}
					if(Singleton<AchievementManager>.Instance.AchievementCount(7001, 1, index)) {
						continue;
					}
					if(Singleton<AchievementManager>.Instance.AchievementCount(8001, 1, index)) {
						continue;
					}
					if(Singleton<AchievementManager>.Instance.AchievementCount(9001, 1, index)) {
						continue;
					}
					if(Singleton<AchievementManager>.Instance.AchievementCount(10001, 1, index)) {
						continue;
					}
					if(Singleton<AchievementManager>.Instance.AchievementCount(11001, 1, index)) {
						continue;
					}
					if(Singleton<AchievementManager>.Instance.AchievementCount(12001, 1, index)) {
						continue;
					}
					if(Singleton<AchievementManager>.Instance.AchievementCount(20001, 1, index)) {
						continue;
					}
				}				
			}
		}
		
		GetComponentGroup().InvokeComponent("ComponentDestroy", null);
		
		// SetAniLock is called with false before the destroy animation and with true after it. The
		// animation's callback then calls Release.
		InvokeComponent("SetAniLock", false);
		// 에니메이션 출력후 파괴
		SetAni("destroy", this, "Release");
		InvokeComponent("SetAniLock", true);
		
		return true;
	}
	
	// 블럭 컴포넌트 호출
	public void InvokeComponent(string functionName, params object[] objects)
	{
		GetComponentGroup().InvokeComponent(functionName, objects);
	}
	
	// 블럭 릴리즈
	public virtual void Release() {
		// The object is handed back to BlockManager through AddBlockObject.
		InstanceAvatar.Get<BlockManager>().AddBlockObject(this);
	}
	
	// 블럭을 일시적으로 안보이게 처리
	public void Show(bool show) {
		// If visibility does not change, nothing is done. Otherwise every BlockAni child is
		// switched.
		if(_isShow == show)
			return;
		
		_isShow = show;
		BlockAni[] anis = GetComponentsInChildren<BlockAni>();
		foreach(BlockAni obj in anis)
			obj.Show(show);
	}
	
	// 블럭의 hp가 0이 되었을때 발동하는 함수
	public void OnDeath() {
		if(hasAttribute(eAttribute.TransferDamage)) {
			// Damage is passed to the layer below at the same cell.
			InstanceAvatar.Get<BlockManager>().TransferDamage(Layer - 1, X, Y, this, eDamageType.Normal, 1);
		}
		
		BlockComponent[] compList = GetComponentGroup().GetBlockComponents(eAttribute.Bomb);
		// With no Bomb components the block is destroyed at once. Otherwise each bomb component's
		// OnDeath handles it.
		if(0 >= compList.Length) {		
			BlockDestroy();
		} else {
			foreach(var comp in compList) {
				comp.OnDeath();
			}
		}
	}
	
	// 위젯의 깊이를 새로 갱신
	public void SetWidgetDepth(int add) {
		NGUIWidgetDepth[] obj = gameObject.GetComponentsInChildren<NGUIWidgetDepth>(true);
		foreach(var l in obj)
		{
			l.Set(0);
		}
	}
	
	// 블럭의 특정 애니메이션 호출
	public string IdleAniName { 
		get {
			return _idleAniName;
		}
		set {
			_idleAniName = value;
		}
	}
	
	// 에니메이션 호출
	protected string _lastAniName = string.Empty;
	protected string _idleAniName = "idle";
	protected int _aniNameWeight = -1;
	public int AniNameWeight {
		get {
			return _aniNameWeight;
		}
		set {
			_aniNameWeight = value;
		}
	}
	

	public void SetAni(string aniName, MonoBehaviour callBackTarget = null, string callBackFuncName = "", params object[] objects)
	{
		// A RESERVE block plays no animation, and an empty name is ignored.
		if(hasState(eState.RESERVE))
			return;
		
		if(string.IsNullOrEmpty(aniName))
			return;
		
		_lastAniName = aniName;
		
		// Before each animation the block is snapped to its grid cell and the group's offset is
		// reset, so shifts left by moves or pushes do not carry over.
		transform.localPosition = BlockManager.GetLocalPosition(X, Y);
		GetComponentGroup().transform.localPosition = Vector3.zero;
		GetComponentGroup().SetAni(aniName, callBackTarget, callBackFuncName, objects);
	}
	
	//----------------------------------------------------
	//! @brief Component
	//----------------------------------------------------
	public void AddComponent(int index, BlockComponent comp) {
		GetComponentGroup().AddComponent(index, comp); 
	}
	
	public void RemoveComponent(int index) {
		// Unlike GetComponentGroup, this does not create a group and does nothing when none
		// exists.
		BlockComponentGroup group = GetComponentInChildren<BlockComponentGroup>();
		if(null == group)
			return;
		
		group.RemoveComponent(index); 
	}
	
	public BlockComponentGroup GetComponentGroup() {
		// If no group exists, one is created under a child GameObject named after the type, so
		// later calls find it.
		BlockComponentGroup group = GetComponentInChildren<BlockComponentGroup>();
		if( null == group ) {
			GameObject obj = new GameObject(typeof(BlockComponentGroup).ToString());
			Help.SetParent(obj.transform, transform);
			group = obj.AddComponent<BlockComponentGroup>();
		}

		return group;
	}
	
	
	
	//----------------------------------------------------
	//! @brief 이펙트
	//----------------------------------------------------
	public Transform _effectTransform;
	
	
	public bool IsLockBlock() {
		return isState();
	}
	
	// 블럭 밝게
	public void Focus(params bool[] show) {
		GetComponentGroup().Focus(show);
	}
	
	//----------------------------------------------------
	//! @brief Attribute
	//----------------------------------------------------
	// 블럭 초기화시 블럭정보 리스트로부터 컴포넌트들을 생성합니다
	public void CreateBlockComponents(int index) {
		// Setting Index adds this index to StrBlock before the BlockInfo lookup.
		Index = index;
		BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo( Index );
		if( null == blockInfo ) {
			return;
		}
		
		// Attributes from the info list are added only when the component list is non-null.
		if(null != blockInfo._components) {
			foreach( var component in blockInfo._components ) {
				if(false == string.IsNullOrEmpty(component)) {
					GameObject obj = Singleton<ResourceLoader>.Instance.GetPrefab(component);
					BlockComponent comp = obj.GetComponent<BlockComponent>();
					AddComponent(Index, comp );
				}
			}
			
			foreach(var att in blockInfo._attributeLIST) {
				AddAttribute(Index, att);
			}
		}
	}
	
	//! @Attribute
	public enum eAttribute {
		/// <summary>
		/// These are plain numbered values, not bit flags.
		/// </summary>
		None			= 0,
		
		Dirt			= 1,
		Tree			= 2,
		Stone			= 3,
		Iron			= 4,
		Gold			= 5,
		Dia				= 6,
		
		Click			= 7,
		Swap			= 8,
		Match			= 9,
		
		Ani				= 10,
		DamageEnable	= 11,
		Bomb			= 12,
		Move 			= 13,
		Wagon			= 14,
		Block			= 15,	// 블럭임을 확인하고 싶을때..
		Monster			= 16,
		Obstacle		= 17,
		SlotEvent		= 18,
		Missile			= 19,
		Boss			= 20,
		SlotLink		= 21,
		Coverd			= 22,
		Capture			= 23,
		TransferDamage	= 24,
		
		BaseBlock		= 25,	// 지형지물
		
		CombineNormal	= 26,
		RandomStart		= 27,
		Mission			= 28,
		NoVisual		= 29,
		
		Max				= 30,
	}
	
	//! @ClickType
	public enum eBlockClickType {
		Drag,
		Click,
	}
	
	public void CreateEffect(string effectName) {
		EffectManager.Instance.CreateEffect(_effectTransform, effectName);
	}
	
	// 예시 : 2[3[4]]
	// 2번 레이어에 위치하고 있는 3번 들과
	// 그 안에 위치하고 있는 4번 들을 가져옴
	public static string GetFirstBlock(string str) {
		
		// Everything before the first '[' is returned. "2[3,4]" gives "2", and text without a
		// bracket comes back unchanged.
		string temp = str;
		if(temp.Contains("[")) {
			temp = temp.Remove(temp.IndexOf("["));
		}
		
		return temp;
	}
	
	// 2[3[4]] 라고 있으면, 첫번째에서 쓴 GetFirstBlock라면 [3[4]]를 가져옴
	public static string GetOptionBlock(string str) {
		string temp = GetFirstBlock(str);
		
		// Removes only the leading first part, e.g. "2[3,4]" gives "[3,4]" and "2[2,4]" gives
		// "[2,4]".
		temp = str.Substring(temp.Length);
		return temp;
	}
	
	public static string GetLastBlock(string str) {
		
		string temp = str;
		if(temp.Contains("[")) {
			// Text from the first '[' onward has its ']' removed and the first comma entry is
			// taken. "2[3,4]" gives "3", and text without a bracket comes back whole.
			temp = temp.Remove(0, temp.IndexOf("[")+1);
			temp = temp.Replace("]", string.Empty);
			string[] temps = temp.Split(',');
			temp = temps[0];
		}
		
		return temp;
	}
	
	// 2[3[4]] -> 2,3,4 로 배열로 분활
	public static string[] GetIndexArray(string str) {
		string temp;
		// Brackets become separators. "2[3,4]" becomes "2,3,4", which gives ["2","3","4"].
		temp = str.Replace("[", ",");
		temp = temp.Replace("]", string.Empty);
		return temp.Split(',');
	}
}
