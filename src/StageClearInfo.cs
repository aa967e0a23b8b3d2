/*
 * Stores a player's best score on a stage and turns it into a star count by comparing it to the
 * stage's score thresholds. The thresholds come from the stage file when ID is set, or from the
 * loaded stage data when ID is 0.
 */
using UnityEngine;

public class StageClearInfo 
{
	public StageClearInfo ()
	{
		this.Updated = false;
		this.Star = 0;
	}

	public string userId { get; set; }
	public bool Updated { get; set; }
	public long ID { get; set; }
	public int BestScore { get; set; }
	public int Star { get; set; }
	public void UpdateStar ()
	{
		if (0 != ID)
		{
			Star = CalcuStar (ID, BestScore);
		}
		else
		{
			Star = CalcuStar (BestScore);
		}
		Updated = true;
	}
	static public int CalcuStar (long stageID, int bestScore)
	{
		int star = 1;

		string path = Singleton<XmlManager>.Instance.GetXml ("StageMapInfo").GetString (stageID, "Path");
		if (false == string.IsNullOrEmpty (path))
		{
			int[] scores = StageXmlData.GetScores (path);
			if (0 < scores.Length)
			{					
				// Threshold 0 is skipped, and each threshold met sets star to its index plus one;
				// e.g. thresholds 0, 100, 200, 300 with a best of 250 give 3. No path or no
				// thresholds leaves 1.
				for (int j=1 ; j<scores.Length ; ++j)
				{
					if (scores[j] <= bestScore)
					{
						star = j + 1;
					}
				}
			}
		}
		return star;
	}
	static public int CalcuStar (int bestScore)
	{
		int star = 1;
		if (null != GameInfo.Instance.SD)
		{
			int[] scores = GameInfo.Instance.SD.Scores;
			if (0 < scores.Length)
			{
				for (int j=1 ; j<scores.Length ; ++j)
				{
					if (scores[j] <= bestScore)
					{
						star = j + 1;
					}
				}
			}
		}
		return star;
	}
}
