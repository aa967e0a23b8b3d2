/*
 * Plays a mission-goal animation. ShowDirectMissionBlock clones a target block and flies it along
 * a Bezier curve toward either the mission UI entry or this object. BlockMove then calls
 * EndShowDirectMissionBlock by name, which registers the clone, bumps DirectMissionCount, fires
 * CallBackEndDirect and advances the mission counter display.
 */
using UnityEngine;

public class MoveBlockDirect : MonoBehaviour {
	public enum eRefPosType
	{
		MISSION_BLOCK,
		MINE,
	}
	public int DirectMissionCount{get;set;}
	public Static.function CallBackEndDirect{get;set;}

	public eRefPosType _refPosType;
	public float _directBlockMoveTimeMin = 0.3f;
	public float _directBlockMoveTimeMax = 1f;
	public float _directBlockWaitTimeMin = 0.05f;
	public float _directBlockWaitTimeMax = 0.05f;
	public float _directBlockPushLength = 30;

	void Awake () {
		DirectMissionCount = 0;
	}

	public void ShowDirectMissionBlock( Block targetBlock )
	{
		// Nothing is shown without a StageManager, in tool mode, when the block's index has no
		// mission UI entry, or when that mission's count is already complete.
		if( InstanceAvatar.Get<StageManager>() == null || InstanceAvatar.Get<StageManager>()._playWork == ePlayWork.Tool ){
			return;
		}
		GameObject missionObj = InstanceAvatar.Get<StageManager>()._missionTopUI.getMissionObject( targetBlock.Index );
		if( missionObj == null ){
			return;
		}
		if( InstanceAvatar.Get<MissionManager>().IsCompleteCount(targetBlock.Index) ){
			return;
		}
		
		BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
		Block block = blockMgr.CreateBlock( 0,0 , targetBlock.StrBlock , false ) as Block;
		// Any monster, obstacle and boss components found on the clone are detached through
		// RemoveMgr.
		Block.eAttribute[] removeAttributes = {
			Block.eAttribute.Monster,
			Block.eAttribute.Obstacle,
			Block.eAttribute.Boss,};
		foreach( Block.eAttribute attr in removeAttributes)
		{
			BlockComponent bc = block.GetBlockComponent(attr);
			if( bc != null )
			{
				bc.RemoveMgr();
			}
		}
		Help.SetParent( block.transform , InstanceAvatar.Get<BlockProductionPosition>().transform , Help.eSetAttachType.INIT );
		NGUITools.MarkParentAsChanged( block.gameObject );
		block.transform.position = targetBlock.transform.position;

		// The offset is (1,1,1) scaled by _directBlockPushLength and rotated a random angle about
		// z, so x and y point in a random direction while z stays at the push length.
		Vector3 pushPos = Quaternion.Euler(0,0,Random.Range(-180,180)) * new Vector3(1,1,1) * _directBlockPushLength;
		block.transform.localPosition += pushPos;

		BlockMove bm = block.GetComponent<BlockMove>();
		bm.Delay = Random.Range( _directBlockWaitTimeMin , _directBlockWaitTimeMax );
		bm.IsLocal = false;

		Vector3 refPos = (_refPosType == eRefPosType.MISSION_BLOCK) ? missionObj.transform.position : this.transform.position;

		Vector3 pos = (block.transform.position - refPos);
		// The curve handle is the start offset times 3, mirrored in x, then scaled by 0.3 in the
		// call, so an offset of (100,50,0) gives a handle of (-90,45,0).
		Vector3 handlePos = pos*3;
		handlePos.x *= -1;
		block.GetComponent<BlockMove>().BezierMove( block.transform.position , refPos  , handlePos*0.3f , this.gameObject , "EndShowDirectMissionBlock" , block , 1 );
		bm._moveTime = Random.Range( _directBlockMoveTimeMin , _directBlockMoveTimeMax );
		
		InstanceAvatar.Get<EffectManager>().CreateEffect(block._effectTransform , "trail1");
	}
	
	public void EndShowDirectMissionBlock( object obj )
	{
		
		Block block = obj as Block;
		InstanceAvatar.Get<EffectManager>().DestroyEffect(block.gameObject);

		InstanceAvatar.Get<BlockManager>().AddBlockObject(block);
		NGUITools.MarkParentAsChanged( block.gameObject );
		GameObject missionObj = InstanceAvatar.Get<StageManager>()._missionTopUI.getMissionObject(block.Index);
		
		DirectMissionCount++;
		if( CallBackEndDirect != null ){
			CallBackEndDirect();
		}
		
		MissionCountUI muc = missionObj.GetComponent<MissionCountUI>();
		if(muc != null)
		{
			// The pre-increment stores the raised direction count on the UI before passing it
			// along with the unchanged target.
			muc.SetCountAndDirect(++muc.MissionDirectionCount , muc.TargetCount ); 
		}
		
	}
}
