/*
 * Serializable data shapes for tournament standing rows and rank rewards, plus the singleton that
 * holds the reward table.
 */
using UnityEngine;

[System.Serializable]
public class LineData
{
	public string  Username;
	public int Stage = 0;
	public bool IsMine =false;
	public int Position =0;

	public void SetData(string name, int stage)
	{
		Stage = stage;
		Username = name;
	}

}; 

[System.Serializable]
public class TournomentRank 
{
    public string TitleName = string.Empty;
	public int GemReward = 0;
	public int TounomentReward = 0;
	public int PerestigePotion = 0;
};


public class TournomentData : Singleton<TournomentData> {

	public TournomentRank [] RankReward;

    /// <summary>
    /// Maps a rank to a RankReward index. Ranks 1–5 give 0–4, 6–10 give 5, 11–20 give 6, 21–50 give
    /// 7, 51–100 give 8, 101–160 give 9. Ranks 161–200, and any other value such as 0 or 250, give
    /// 10, so the table needs 11 rows.
    /// </summary>
    public static int GetPrizeIndex(int rank)
    {
       
        if (160 < rank && rank <= 200)
            return 10;
        if (100 < rank && rank < 161)
            return 9;
        if (50 < rank && rank < 101)
            return 8;
        if (20 < rank && rank < 51)
            return 7;
        if (10 < rank && rank < 21)
            return 6;
        if(5  < rank && rank < 11)
            return 5;
        if(rank == 5)
            return 4;
        if(rank == 4)
            return 3;
        if(rank == 3)
            return 2;
        if(rank == 2)
            return 1;
        if (rank == 1)
            return 0;
        return 10;
    }
};
