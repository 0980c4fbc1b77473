/*
 * Fills two scrolling lists with user rank rows, one row per frame, and lets the popup be shown
 * only once both lists are populated. Assigning FirstListOfUsers or SecondListOfUsers stores the
 * list and starts the matching coroutine. Each coroutine raises its own ready flag when it ends,
 * and whichever coroutine finishes second sets CanShow. Start gives both lists the same scroll
 * settings from the constants.
 */
using UnityEngine;
using System.Collections;
using Torvotor.GUI;
using System.Collections.Generic;
using Torvotor.Games;

public class RankDoubleListFullScreenPopup : DoubleListFullScreenPopup
{

    private List<GPUser> firstListOfUsers, secondListOfUsers;
    private bool firstListReady, secondListReady;
    private const string RANK_ROW_PATH = "Prefabs/Popups/Rows/UserCanvasRow";
    private const float SINGLE_MOVE_DISTANCE = 200;
    private const float DISTANCE_MULTIPLER = 6;
    private const float ROW_DIFFERENCE = 120;
    private const float JUMP_VALUE = -120;

    private Vector3 scale { get { return new Vector3(1, 1, 1); } }

    public List<GPUser> FirstListOfUsers
    {
        get
        {
            // The getter never returns null: with no list assigned it logs a warning and returns a
            // new empty list, so adding to that result stores nothing.
            if (ReferenceEquals(firstListOfUsers, null))
            {
                Debug.LogWarning("Returned empty users list");
                return new List<GPUser>();
            }
            else
                return firstListOfUsers;
        }

        set
        {
            // The value must not be null, because the coroutine iterates this field directly
            // rather than the null-guarded getter.
            firstListOfUsers = value;
            StartCoroutine(addContentToFirstList());
        }
    }

    public List<GPUser> SecondListOfUsers
    {
        get
        {
            if (ReferenceEquals(secondListOfUsers, null))
            {
                Debug.LogWarning("Returned empty users list");
                return new List<GPUser>();
            }
            else
                return secondListOfUsers;
        }

        set
        {
            secondListOfUsers = value;
            StartCoroutine(addContentToSecondList());
        }
    }

    protected void Start()
    {
        base.Start();
        // This runs after base.Start, so these values are applied after the base popup's own
        // setup.
        initLists();
        longEventMoveSpeed = 8;
    }

    private void initLists()
    {
        jumpValue = JUMP_VALUE;
        SingleMoveDistance = SINGLE_MOVE_DISTANCE;
        // The chained assignment gives both lists the same speed and row spacing.
        FirstList.MovingSpeed
            = SecondList.MovingSpeed
            = DISTANCE_MULTIPLER;

        FirstList.RowsDifference
           = SecondList.RowsDifference
           = ROW_DIFFERENCE;
    }
    protected override IEnumerator addContentToFirstList()
    {
        foreach (GPUser user in firstListOfUsers)
        {
            RankRowController go = Instantiate(Resources.Load<RankRowController>(RANK_ROW_PATH));
            go.User = user;
            FirstList.AddElementToList(go.transform);
            go.transform.localScale = scale;
            // Waiting one frame per row spreads instantiation over frames, so a list of 30 users
            // takes about 30 frames to fill.
            yield return new WaitForEndOfFrame();
        }
        firstListReady = true;
        // CanShow is set only by the coroutine that finishes last, when both flags are true.
        if (firstListReady && secondListReady)
        {
            CanShow = true;
        }
    }
    protected override IEnumerator addContentToSecondList()
    {
        foreach (GPUser user in secondListOfUsers)
        {
            RankRowController go = Instantiate(Resources.Load<RankRowController>(RANK_ROW_PATH));
            go.User = user;
            SecondList.AddElementToList(go.transform);
            go.transform.localScale = scale;
            yield return new WaitForEndOfFrame();
        }
        secondListReady = true;
        if (firstListReady && secondListReady)
        {
            CanShow = true;
        }
    }
}
