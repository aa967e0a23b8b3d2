/*
 * Shows one episode's star progress as a cube sprite and a "collected/max" label, and on selection
 * jumps the map to the episode. The stage range and star maximum come from the Episode XML.
 * SelectEpisode starts from the episode's first stage, or from the user's last stage for the
 * current episode.
 */
using UnityEngine;

public class UIEpisodeSlot : MonoBehaviour 
{
    public UILabel _uiLabelEpisode;                        //에피소드 번호
    public UILabel _uiLabelCollectStarCount;               //별 갯수
    public UISprite _uiSpriteStar;                         //별

    protected int _episode;
    protected long _startStageID;					       //시작 스테이지 ID

    public string[] spriteNames = new string[]{"Lobby_Cube00", "Lobby_Cube01", "Lobby_Cube02", "Lobby_Cube03"};

    public void Set(int episode)
    {
	    _episode = episode;
	    _uiLabelEpisode.text = "Ep " + Help.NumLabel(_episode);

	    UserInfoManager userInfo = Singleton<UserInfoManager>.Instance;

	    XmlBaseDoc xml = Singleton<XmlManager>.Instance.GetXml("Episode", "");

	    int startStageID = xml.GetInt(episode, "StartStageID");
	    int stageCount = xml.GetInt(episode, "StageCount");
	    // Example: StartStageID 101 with StageCount 10 covers stages 101 to 110 and allows 30
	    // stars.
	    int endStageID = startStageID + stageCount;
	    int maxStar = stageCount * 3;
	    int userStar = 0;

	    for(int i = startStageID; i < endStageID; ++i)
	    {
		    StageClearInfo info = userInfo.GetStageClearInfo(i);
		    // Counting stops at the first stage with no clear info, so stars after a gap are not
		    // added.
		    if(info == null) 
			    break;
		    userStar += info.Star;
	    }

	    // Tiers for 30 max stars: all 30 uses cube 3, 21 to 29 (above 30 × 0.666) uses cube 2, 1
	    // to 20 uses cube 1, and 0 uses cube 0. A StageCount of 0 gives 0 == 0 and cube 3.
	    if(maxStar == userStar)
	    {
            _uiSpriteStar.spriteName = spriteNames[3];
	    }
	    else if(maxStar * 0.666f < userStar)
	    {
		    _uiSpriteStar.spriteName = spriteNames[2];
	    }
	    else if(0 < userStar)
	    {
		    _uiSpriteStar.spriteName = spriteNames[1];
	    }
	    else
	    {
		    _uiSpriteStar.spriteName = spriteNames[0];
	    }
	    // Two-digit padding gives, for example, "07/30".
	    _uiLabelCollectStarCount.text = string.Format("{0:00}/{1:00}", userStar, maxStar);
	    _startStageID = startStageID;
    }

    public void SelectEpisode()
    {
	    long stage = _startStageID;

	    // For the episode the user is currently on, the map opens at LastStage instead of the
	    // first stage.
	    if(_episode == Singleton<UserInfoManager>.Instance.MyUser.Episode)
	    {
		    stage = Singleton<UserInfoManager>.Instance.MyUser.LastStage;
	    }
	    MapSectorManager.Instance.SelectEpisodePosition(_episode, stage);
    }
}
