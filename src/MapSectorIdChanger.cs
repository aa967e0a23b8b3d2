/*
 * Editor-side counterpart of MapSector.ChangeID. It renames the sector and numbers the stages in
 * the serialized _stages array one after another from the episode's StartStageID. It does not
 * touch the stage table or _lastStageID, and it stops early when the episode has no start stage.
 */
using UnityEngine;

public class MapSectorIdChanger : MonoBehaviour
{
    [HideInInspector] public int _episode = 0;

    // 에피소드 정보로 스테이지 아이디 바꾸기
    public void ChangeID(int episodeID)
    {
        XmlBaseDoc xmlEpisode = Singleton<XmlManager>.Instance.GetXml("Episode");
        MapSector mapSector = GetComponent<MapSector>();

        int currStageID = xmlEpisode.GetInt(episodeID, "StartStageID");
        if( 0 == currStageID )
        {
            return;
        }

        _episode = episodeID;
        mapSector._sectorID = episodeID;

        gameObject.name = string.Format("map {0:0000}", mapSector._sectorID);

        int stageCount = xmlEpisode.GetInt(episodeID, "StageCount");

        // Each stage is named with its new ID before SetNumber runs, so the parse in SetNumber
        // keeps that ID.
        for( int i = 0; i < mapSector._stages.Length; ++i )
        {
            mapSector._stages[i].gameObject.name = currStageID.ToString();
            mapSector._stages[i]._stageID = currStageID;
            mapSector._stages[i].SetNumber();
            ++currStageID;
        }
    }
}
