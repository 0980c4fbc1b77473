/*
 * Lists the player's own results in a scrollable full-screen popup. Assigning Results starts
 * addContent, which creates one row prefab per Result and adds it to the base List. It yields one
 * frame per row and sets CanShow once all rows are in. Start sets the scroll speed, step distance
 * and jump value used by the base list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyResutlListFullScreenPopup : ListFullScreenPopup {
    private const string RESULT_ROW_PATH =  "Prefabs/Popups/Rows/MyResultCanvasRow";
    private const float SINGLE_MOVE_DISTANCE = 100f;
    private const float JUMP_VALUE = -135f;


    private List<Result> results;
    /// <summary>
    /// When nothing has been assigned, the getter returns a new empty list each time without
    /// storing it, so addContent then adds no rows.
    /// </summary>
    public List<Result> Results {
        get {
            if(results == null) {
                Debug.LogWarning ("Returned empty results list");
				return new List<Result>();
            }
            return results;
        }
        set {
            results = value;
            StartCoroutine (addContent ());
        }
    }

    private UnityEngine.Vector3 scale  {
        get {
            return new Vector3 (1, 1, 1);
        }
    }

    private Transform rows; 
    private Transform Rows {
        get {
            if(rows == null) {
                rows = FullScreenPopup.transform.Find ("List/Rows");
            }
            return rows;
        }
    }
    protected void Start () {
        // Set before base.Start runs, so the base start-up sees this speed.
        longEventMoveSpeed = 8;
        base.Start ();
        initPopup ();
    }

    private void initPopup() {
        SingleMoveDistance = SINGLE_MOVE_DISTANCE;
        jumpValue = JUMP_VALUE;
    }

    /// <summary>
    /// Rows are added one per frame; for example, 4 results take 4 frames before CanShow becomes
    /// true. Each row's scale is set to 1 after it is added to the list.
    /// </summary>
    protected override IEnumerator addContent () {
        foreach(var result in Results) {
            var go = Instantiate(Resources.Load<MyResultRowController>(RESULT_ROW_PATH));
            go.Result = result;
            List.AddElementToList (go.transform);
            go.transform.localScale = scale;
            yield return new WaitForEndOfFrame();
        }
        CanShow = true;
    }

}
