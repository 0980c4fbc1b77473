/*
 * Draws an animated pointer made of three child LineRenderers: one long curved main stroke and two
 * short curves that form an arrowhead. draw() empties the renderers and point lists, rotates or
 * mirrors this object's transform to face one of four diagonal directions, fills the lists with
 * points from fixed parabolas, then starts a coroutine that shows one vertex per frame. The
 * renderers are found by child name, either in Start or on the first clear().
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrawPointer : MonoBehaviour {

    private List<Vector3> _mainLine = new List<Vector3>();
    private List<Vector3> _leftLine = new List<Vector3>();
    private List<Vector3> _rightLine = new List<Vector3>();

    private LineRenderer mainLine;
    private LineRenderer leftLine;
    private LineRenderer rightLine;

    /// <summary>
    /// X range of the main stroke. The start is fixed at -3; the end is read by initLine as the
    /// loop bound.
    /// </summary>
    private float startLineSection = -3f;

    private float endLineSection;

    /// <summary>
    /// X range shared by both arrowhead curves, walked from the end down to the start.
    /// </summary>
    private float startShortLineSection = -0.75f;
    private float endShortLineSection = 0.25f;

    /// <summary>
    /// Lets clear() look up the renderers itself when draw() runs before Start.
    /// </summary>
    private bool foundLines = false;

    private Direction drawDirection;

    public enum Direction
    {
        RIGHT_TOP,
        LEFT_TOP,
        LEFT_BOTTOM,
        RIGHT_BOTTOM,
        DEFAULT
    }

    public Vector3 Position
    {
        get { return this.transform.position; }
        set { this.transform.position = value; }
    }

    public Direction DrawDirection
    {
        get { return drawDirection; }
        set { drawDirection = value; }
    }

    // Use this for initialization
    void Start () {
        findLines();
    }
	
	public void init()
    {
        initVectors();
    }

    /// <summary>
    /// With DEFAULT, the direction is chosen from the world position; otherwise the given direction
    /// is applied and stored.
    /// </summary>
    public void draw(Direction direction = Direction.DEFAULT)
    {
        clear();

        if (direction == Direction.DEFAULT)
        {
            checkPositions();
        }
        else
        {
            checkPositions(direction);
        }

        initLines();

        StartCoroutine(startDrawing());
    }

    public void clear()
    {
        if(!foundLines)
        { 
            // Without this, SetVertexCount below would run on null renderers if draw() is called
            // before Start.
            findLines();
        }

        this.mainLine.SetVertexCount(0);
        this.leftLine.SetVertexCount(0);
        this.rightLine.SetVertexCount(0);

        _mainLine.Clear();
        _leftLine.Clear();
        _rightLine.Clear();
    }

    private void findLines()
    {
        // Expects children named exactly "MainLine", "Left" and "Right", each with a LineRenderer.
        this.mainLine = this.transform.Find("MainLine").GetComponent<LineRenderer>();
        this.leftLine = this.transform.Find("Left").GetComponent<LineRenderer>();
        this.rightLine = this.transform.Find("Right").GetComponent<LineRenderer>();

        setupSortingLayer(this.mainLine);
        setupSortingLayer(this.leftLine);
        setupSortingLayer(this.rightLine);

        foundLines = true;
    }

    private void setupSortingLayer(LineRenderer lineRenderer)
    {
        lineRenderer.sortingLayerName = "Tutorial";
        lineRenderer.sortingOrder = 15;
    }

    private void leftTop()
    {
        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        // A negative x scale mirrors the shape horizontally, so the right-facing curves point
        // left.
        this.transform.localScale = new Vector3(-1, 1, 1);
    }

    private void leftBottom()
    {
        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
        this.transform.localScale = new Vector3(-1, 1, 1);
    }

    private void rightBottom()
    {
        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 270));
        this.transform.localScale = new Vector3(1, 1, 1);
    }

    private void rightTop()
    {
        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        this.transform.localScale = new Vector3(1, 1, 1);
    }

    private void checkPositions(Direction direction)
    {
        // Only this overload records the direction; the position-based overload leaves
        // DrawDirection unchanged.
        DrawDirection = direction;

        switch (direction)
        {
            case Direction.LEFT_TOP:
                leftTop();
                break;

            case Direction.LEFT_BOTTOM:
                leftBottom();
                break;

            case Direction.RIGHT_BOTTOM:
                rightBottom();
                break;

            case Direction.RIGHT_TOP:
                rightTop();
                break;

            default:
                break;
        }


    }

    private void checkPositions()
    {
        // Picks a quadrant from the world position. Points on an axis but off the origin fall
        // through to rightTop. For example, (-2, 0) matches none of the strict tests.
        Vector2 pos = this.transform.position;

        Debug.Log("Checking positions");

        if(pos.x == 0 && pos.y == 0)
        {
            leftTop();
        }
        else if(pos.x < 0 && pos.y < 0)
        {
            leftBottom();
        }
        else if(pos.x < 0 && pos.y > 0)
        {
            leftTop();
        }
        else if(pos.x > 0 && pos.y < 0)
        {
            rightBottom();
        }
        else
        {
            rightTop();
        }
    }

    private void initVectors()
    {
        _mainLine = new List<Vector3>();
        _leftLine = new List<Vector3>();
        _rightLine = new List<Vector3>();
    }

    private void initLines()
    {
        initLine();
        initLeftLine();
        initRightLine();
    }

    /// <summary>
    /// Main-stroke points lie on y = -0.25x², stepping by 0.25 from x = -3. For example, x = -3
    /// gives y = -2.25 and x = -1 gives y = -0.25.
    /// </summary>
    private void initLine()
    {
        for (float i = startLineSection; i < endLineSection; i += 0.25f)
        {
            float yPosition = getLinePosition(i);
            setValue(_mainLine, i, yPosition);
        }
    }

    private void initLeftLine()
    {
        // Steps by 0.2 from 0.25 down to about -0.75. Whether a point near -0.75 is added depends
        // on float rounding in the repeated subtraction.
        for (float i = endShortLineSection; i > startShortLineSection; i -= 0.2f)
        {
            float yPosition = getLeftLinePosition(i);
            setValue(_leftLine, i, yPosition);
        }
    }

    private void initRightLine()
    {
        for (float i = endShortLineSection; i > startShortLineSection; i -= 0.2f)
        {
            // Same x values as the left curve, but with y negated. Both curves start at their
            // shared vertex (0.25, 0).
            float yPosition = getRightLinePosition(i);
            setValue(_rightLine, i, yPosition);
        }
    }

    private void setValue(List<Vector3> vec, float x, float y)
    {
        // Every point gets z = -25.
        vec.Add(new Vector3(x, y, -25));
    }

    private float getLinePosition(float x)
    {
        return -0.25f * Mathf.Pow(x, 2);
    }

    private float getLeftLinePosition(float x)
    {
        // For example, x = -0.55 gives 0.75 × 0.64 = 0.48.
        return 0.75f * Mathf.Pow(x-0.25f, 2);
    }

    private float getRightLinePosition(float x)
    {
        return -0.75f * Mathf.Pow(x - 0.25f, 2);
    }

    /// <summary>
    /// Reveals one vertex per frame: first the whole main stroke, then the left curve, then the
    /// right. Each renderer grows by one vertex before its newest position is set.
    /// </summary>
    IEnumerator startDrawing()
    {
        for (int i = 0; i < _mainLine.Count; i++)
        {
            yield return 0;
            this.mainLine.SetVertexCount(i + 1);
            this.mainLine.SetPosition(i, _mainLine[i]);
        }

        for (int i = 0; i < _leftLine.Count; i++)
        {
            yield return 0;
            this.leftLine.SetVertexCount(i + 1);
            this.leftLine.SetPosition(i, _leftLine[i]);
        }

        for (int i = 0; i < _rightLine.Count; i++)
        {
            yield return 0;
            this.rightLine.SetVertexCount(i + 1);
            this.rightLine.SetPosition(i, _rightLine[i]);
        }
    }
}
