/*
 * Builds one row per rank step from the points table, each showing the points filled against that
 * rank's threshold. With maximum points every row is full. Otherwise ranks below the current one
 * are full and ranks above it are empty. The current rank shows the points left after subtracting
 * the earlier table entries. All rows are created synchronously in Start, so CanShow is set at
 * once and addContent has nothing to do.
 */
using UnityEngine;
using System.Collections;
using System;
using Torvotor.GUI;
using System.Collections.Generic;
using Torvotor.Games;

public class RankListFullScreenPopup : ListFullScreenPopup
{

    private const string PREFAB_PATH = "Prefabs/Popups/Rows/MyRankRow";
    private const int JUMP_VALUE = -120;

    public Sprite[] Icons;

    /// <summary>
    /// CurrentRank is one-based, so rank 1 maps to row index 0.
    /// </summary>
    private int currentRank { get { return (int)GameManager.Instance.GameState.CurrentRank - 1; }
    }

    private void Start()
  {
        base.Start();
        init();
  }

  private void init()
    {
        jumpValue = JUMP_VALUE;
        CanShow = true;
        int[] ranks = Constants.PointsTuUnlockRank.POINTS_TABLE;
        if (GameManager.Instance.GameState.RankPoints >= Constants.PointsTuUnlockRank.MAX_POINTS)
        {
            // Row i reads the threshold ranks[i + 1], so a table of 5 entries gives 4 rows (i =
            // 0..3), and Icons needs at least that many sprites.
            for (int i = 0; i <= ranks.Length - 2; i++)
            {
                MyRankRowController.RankHelper rank = null;
                // Only the final row gets the true flag in this branch.
                if (i == ranks.Length - 2)
                {
                    rank = new MyRankRowController.RankHelper(Icons[i], ranks[i + 1], ranks[i + 1], true);
                }
                else
                {
                    rank = new MyRankRowController.RankHelper(Icons[i], ranks[i + 1], ranks[i + 1], false);
                }

                MyRankRowController rankRow = Instantiate(Resources.Load<MyRankRowController>(PREFAB_PATH));
                List.AddElementToList(rankRow.transform);
                rankRow.Rank = rank;
            }
        }
        else
        {
            for (int i = 0; i <= ranks.Length - 2; i++)
            {
                MyRankRowController.RankHelper rank = null;
                // Compares the row index with the zero-based current rank to choose an empty, full
                // or partial row.
                if (currentRank < i)
                {
                    rank = new MyRankRowController.RankHelper(Icons[i], 0, ranks[i + 1], false);
                }
                else if (currentRank > i)
                {
                    rank = new MyRankRowController.RankHelper(Icons[i], ranks[i + 1], ranks[i + 1], false);
                }
                else
                {
                    // For example, with a table {0, 100, 200}, 250 points and currentRank 1, this
                    // gives 250 - 100 - 0 = 150, shown against ranks[2] = 200.
                    int allPoints = GameManager.Instance.GameState.RankPoints;
                    for (int j = i; j >= 0; j--)
                    {
                        allPoints -= ranks[j];
                    }
                    try
                    {
                        rank = new MyRankRowController.RankHelper(Icons[i], allPoints, ranks[i + 1], true);
                    }
                    catch (IndexOutOfRangeException)
                    {
                        rank = new MyRankRowController.RankHelper(Icons[i], allPoints, ranks[i], true);
                    }

                }

                MyRankRowController rankRow = Instantiate(Resources.Load<MyRankRowController>(PREFAB_PATH));
                // The row is added to the list before its Rank is assigned.
                List.AddElementToList(rankRow.transform);
                rankRow.Rank = rank;
            }
        }

    }
    protected override IEnumerator addContent()
    {
        yield break;
    }
}
