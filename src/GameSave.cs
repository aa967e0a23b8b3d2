using UnityEngine;
using System.Collections.Generic;

public class GameSave {
	public stUserBaseData baseData;
	public stPrivateUserData privateData;
	public stUserStage [] userStages;
	public List<string> removedMailLIST = new List<string>();
	public string userStagePlay;
	public string userStageLike;

	// 상대방이 요청한 목록에서 삭제했는지 확인하기 위해..
	public List<string> sendedEpisodeReqUserLIST = new List<string>();
	// 그 중에서 새로 얻은 에피소드가 있는 친구 목록
	public List<string> currSendedEpisodeReqUserLIST = new List<string>();

	// save file version은 0부터 시작
	public string saveVer = "0";

	// 에피소드 요청시간
	public long nextReqEpisodeTime = 0;

	// 무료 광고를 위한 정보
	public long[] freeAdsTimes;

	// 구글 업적
	public int[] googleAchievements;

	public GameSave () {
		baseData = new stUserBaseData();
		privateData = new stPrivateUserData();
		// Slot count comes from the MaxUserStageSlot setting.
		userStages = new stUserStage[Singleton<StringData>.Instance.GetInt("MaxUserStageSlot")];
		userStagePlay = string.Empty;
		userStageLike = string.Empty;

		User.SetInit(baseData);
		User.SetInit(privateData);
		User.SetInit(userStages);

		// Clear empties the lists. It also replaces freeAdsTimes with 5 zeros and
		// googleAchievements with 3, dropping earlier values.
		Clear();
	}

	public void Clear () {
		userStagePlay = string.Empty;
		userStageLike = string.Empty;
		removedMailLIST.Clear();
		sendedEpisodeReqUserLIST.Clear();
		currSendedEpisodeReqUserLIST.Clear();
		nextReqEpisodeTime = 0;
		freeAdsTimes = new long[5];
		googleAchievements = new int[3];
	}
}
