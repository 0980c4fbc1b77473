/*
 * Runs a step-by-step tutorial overlay. Callers register SingleTutorial steps, then StartTutorial
 * shows the step at the current index, and the Next, Previous and Skip buttons move through the
 * list or close it. Showing a step lifts the step object's sprites, and optionally its canvases,
 * onto the Tutorial sorting layer, and a DrawPointer is placed next to the object in a direction
 * picked from the screen quadrant it sits in. Only one step is lifted at a time, tracked in
 * currentObject, and it is restored before another is shown. Closing restores the step, makes
 * every registered step clickable again, empties the list and runs the after-tutorial callback, so
 * steps must be added again before the next start.
 */
using Torvotor.GUI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0626, 114, 108

public class TutorialController : MonoBehaviour
{

    #region SingleTutorial
    /// <summary>
    /// One tutorial step: the object to highlight, its text, whether its canvases are lifted too,
    /// and whether it takes input while the tutorial runs.
    /// </summary>
    public class SingleTutorial
    {

        /// <summary>
        /// Holds one renderer's original sorting layer name and order, so hide can put back what
        /// show changed.
        /// </summary>
        private class Layer
        {
            public Layer(string sortingLayerName, int sortingOrder)
            {
                SortingLayerName = sortingLayerName;
                this.sortingOrder = sortingOrder;
            }

            public string SortingLayerName
            {
                get { return sortingLayerName; }
                set { sortingLayerName = value; }
            }

            public int SortingOrder
            {
                get { return sortingOrder; }
                set { sortingOrder = value; }
            }

            private string sortingLayerName;
            private int sortingOrder;

        }

        /// <summary>
        /// Every highlighted sprite, and every canvas when showCanvas is set, is moved to this
        /// layer and order while its step is shown.
        /// </summary>
        private const string sortingLayerName = "Tutorial";
        private const int sortingOrder = 11;

        /// <summary>
        /// Because Clickable is assigned through its property, constructing a step with the default
        /// clickable = false at once disables the object's collider and gestures, not only when the
        /// step is shown. The object is stored first because the setter reads it.
        /// </summary>
        public SingleTutorial(GameObject gameobject, string description, bool showCanvas = true, bool clickable = false)
        {
            this.showCanvas = showCanvas;
            this.gameobject = gameobject;
            this.description = description;
            
            Clickable = clickable;

        }

        public bool ShowCanvas
        {
            get { return showCanvas; }
            set { showCanvas = value; }
        }

        public GameObject Gameobject
        {
            get { return gameobject; }
            set { gameobject = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public bool Clickable
        {
            get { return clickable; }
            // Toggles the root BoxCollider2D, if any, and every ReleaseGesture, PressGesture and
            // PanGesture in the object and its children to match the new value.
            set
            {
                clickable = value;
                if (gameobject.GetComponent<BoxCollider2D>())
                {
                    // currentGameObject is only assigned when the root has a BoxCollider2D, so it
                    // stays null for objects without one.
                    currentGameObject = gameobject;
                    if (!clickable)
                    {
                        gameobject.GetComponent<BoxCollider2D>().enabled = false;
                    }
                    else
                    {
                        gameobject.GetComponent<BoxCollider2D>().enabled = true;
                    }
                }

                TouchScript.Gestures.ReleaseGesture[] releaseGestures = gameobject.GetComponentsInChildren<TouchScript.Gestures.ReleaseGesture>();
                foreach (var releaseGesture in releaseGestures)
                {
                    if (!clickable)
                    {
                        releaseGesture.enabled = false;
                    }
                    else
                    {
                        releaseGesture.enabled = true;

                    }
                }

                TouchScript.Gestures.PressGesture[] pressGestures = gameobject.GetComponentsInChildren<TouchScript.Gestures.PressGesture>();

                foreach (var pressGesture in pressGestures)
                {
                    if (!clickable)
                    {
                        pressGesture.enabled = false;
                    }
                    else
                    {
                        pressGesture.enabled = true;

                    }
                }

                TouchScript.Gestures.PanGesture[] panGestures = gameobject.GetComponentsInChildren<TouchScript.Gestures.PanGesture>();

                foreach (var panGesture in panGestures)
                {
                    if (!clickable)
                    {
                        panGesture.enabled = false;
                    }
                    else
                    {
                        panGesture.enabled = true;

                    }
                }
            }
        }

        /// <summary>
        /// Called by the controller when this step becomes current; it saves the original sorting
        /// values and lifts the renderers.
        /// </summary>
        public void show()
        {
            getDefaultValues();
        }

        /// <summary>
        /// Must follow a matching show, because it dequeues exactly the entries show enqueued.
        /// </summary>
        public void hide()
        {
            setDefaultValues();
        }

        /// <summary>
        /// Re-enables input on the object if the step was made unclickable; used when the whole
        /// tutorial closes.
        /// </summary>
        public void reset()
        {
            if (!Clickable)
            {
                Clickable = true;
            }
        }

        private bool showCanvas;
        private GameObject gameobject;
        private string description;
        public GameObject currentGameObject;
        private bool clickable;
        /// <summary>
        /// First-in, first-out store of original sorting values. Sprites are enqueued before
        /// canvases, and setDefaultValues dequeues in that same order.
        /// </summary>
        private Queue<Layer> layers = new Queue<Layer>();


        /// <summary>
        /// Records each child SpriteRenderer's sorting values, then moves it to the Tutorial layer
        /// at order 11. If showCanvas is set, it does the same for every child Canvas.
        /// </summary>
        private void getDefaultValues()
        {
            SpriteRenderer[] spriteRendererers = gameobject.GetComponentsInChildren<SpriteRenderer>();

            foreach (SpriteRenderer spriteRenderer in spriteRendererers)
            {
                Layer layer = new Layer(spriteRenderer.sortingLayerName, spriteRenderer.sortingOrder);
                layers.Enqueue(layer);
                spriteRenderer.sortingLayerName = SingleTutorial.sortingLayerName;
                spriteRenderer.sortingOrder = SingleTutorial.sortingOrder;
            }

            if (showCanvas)
            {
                Canvas[] canvases = gameobject.GetComponentsInChildren<Canvas>();
                foreach (Canvas canvas in canvases)
                {
                    Layer layer = new Layer(canvas.sortingLayerName, canvas.sortingOrder);
                    layers.Enqueue(layer);
                    canvas.sortingLayerName = SingleTutorial.sortingLayerName;
                    canvas.sortingOrder = SingleTutorial.sortingOrder;
                }
            }
        }

        /// <summary>
        /// Restoring relies on GetComponentsInChildren returning the same sprites and canvases, in
        /// the same order, as during show, and on showCanvas being unchanged. Otherwise values
        /// would be paired with the wrong renderer, or the queue would run empty.
        /// </summary>
        private void setDefaultValues()
        {
            SpriteRenderer[] spriteRendererers = gameobject.GetComponentsInChildren<SpriteRenderer>();

            foreach (SpriteRenderer spriteRenderer in spriteRendererers)
            {
                setValues(spriteRenderer, layers.Dequeue());
            }

            if (showCanvas)
            {
                Canvas[] canvases = gameobject.GetComponentsInChildren<Canvas>();
                foreach (Canvas canvas in canvases)
                {
                    setValues(canvas, layers.Dequeue());
                }
            }
        }

        /// <summary>
        /// Writes a saved order and layer name back onto one sprite; the Canvas overload below does
        /// the same for a canvas.
        /// </summary>
        private void setValues(SpriteRenderer spriteRenderer, Layer layer)
        {
            if (!ReferenceEquals(spriteRenderer, null))
            {
                spriteRenderer.sortingOrder = layer.SortingOrder;
                spriteRenderer.sortingLayerName = layer.SortingLayerName;
            }
        }

        private void setValues(Canvas canvas, Layer layer)
        {
            if (!ReferenceEquals(canvas, null))
            {
                canvas.sortingOrder = layer.SortingOrder;
                canvas.sortingLayerName = layer.SortingLayerName;
            }
        }
    }
    #endregion

    #region proprerties

    private const string SKIP = "Skip";
    private const string NEXT = "Next";
    private const string PREVIOUS = "Previous";

    private GUIButton _skip;
    private GUIButton _next;
    private GUIButton _previous;

    /// <summary>
    /// The Skip, Next and Previous buttons are looked up by child path under this object on first
    /// use and then cached.
    /// </summary>
    private GUIButton skip
    {
        get
        {
            if (_skip == null)
            {
                _skip = transform.Find("Tutorial/Skip").GetComponent<GUIButton>();
            }
            return _skip;
        }

    }

    private GUIButton next
    {
        get
        {
            if (_next == null)
            {
                _next = transform.Find("Tutorial/Next").GetComponent<GUIButton>();
            }
            return _next;
        }

    }
    private GUIButton previous
    {
        get
        {
            if (_previous == null)
            {
                _previous = transform.Find("Tutorial/Previous").GetComponent<GUIButton>();
            }
            return _previous;
        }

    }

    /// <summary>
    /// Cached on first access from the first DrawPointer among this object's children.
    /// </summary>
    private DrawPointer Pointer
    {
        get
        {
            if (object.ReferenceEquals(pointer, null))
            {
                pointer = GetComponentInChildren<DrawPointer>();
            }

            return pointer;
        }
    }

    private GameObject Tutorial
    {
        get
        {
            if (object.ReferenceEquals(tutorial, null))
            {
                tutorial = transform.Find("Tutorial").gameObject;
            }
            return tutorial;
        }
    }

    /// <summary>
    /// The RectTransform of the description text's parent, found through Description on first
    /// access.
    /// </summary>
    private RectTransform DescriptionObject
    {
        get
        {
            if (object.ReferenceEquals(descriptionObject, null))
            {
                descriptionObject = Description.transform.parent.GetComponent<RectTransform>();
            }
            return descriptionObject;
        }
    }

    /// <summary>
    /// The text element that shows each step's description, found under Tutorial at
    /// Pointer/Canvas/Description.
    /// </summary>
    private Text Description
    {
        get
        {
            if (object.ReferenceEquals(description, null))
            {
                description = Tutorial.transform.Find("Pointer/Canvas/Description").GetComponent<Text>();
            }

            return description;
        }
    }

    public bool TutorialIsOpen
    {
        get
        {
            return tutorialIsOpen;
        }
    }

    /// <summary>
    /// Write-only. The callback runs at the end of every close, whether it comes from Skip, from
    /// Next on the last step, or from CloseTutorial.
    /// </summary>
    public Action AfterTutorialAction
    {
        set { afterTutorialAction = value; }
    }

    #endregion

    /// <summary>
    /// Hooks the three buttons' release events to navigation and registers for scene close, so the
    /// handlers can be removed there.
    /// </summary>
    private void Awake()
    {
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseEvent;
        skip.RealaseEvent += OnSkipClick;
        next.RealaseEvent += OnNextClick;
        previous.RealaseEvent += OnPreviousClick;
    }

    /// <summary>
    /// Removes the button handlers and then this handler itself, so it runs once per scene close.
    /// </summary>
    private void LoadingSceneController_OnCloseEvent()
    {
        skip.RealaseEvent -= OnSkipClick;
        next.RealaseEvent -= OnNextClick;
        previous.RealaseEvent -= OnPreviousClick;

        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseEvent;
    }

    /// <summary>
    /// Shows the step at the current index, which is 0 after a close. With no steps registered,
    /// showTutorial returns early, but the panel is still activated and the tutorial is marked
    /// open.
    /// </summary>
    public void StartTutorial()
    {
        Tutorial.SetActive(true);

        //Aby przy klikaniu na najście myszką nie zostawalo postawilone (żle wyświetlane)
        next.ResetScale();
        // Resets the scale of all three buttons so none keeps its hover size from the last time
        // the panel was shown.
        previous.ResetScale();
        skip.ResetScale();


        showTutorial(getTutorial(iterator));
        tutorialIsOpen = true;
    }

    /// <summary>
    /// Steps are shown in the order they are added. The list is cleared on close, so add them
    /// before each StartTutorial.
    /// </summary>
    public void addSingleTutorial(SingleTutorial tutorial)
    {
        tutorials.Add(tutorial);
    }

    public void CloseTutorial()
    {
        closeTutorial();
    }


    #region private methods
    volatile List<SingleTutorial> tutorials = new List<SingleTutorial>();
    private int iterator;
    private string defaulSortingLayerName;
    private int defaultSortingOrderd;

    bool firstStart = true;

    private SingleTutorial currentObject = null;

    private bool tutorialIsOpen = false;

    private DrawPointer pointer;

    private GameObject tutorial;

    private RectTransform descriptionObject;

    private Text description;

    System.Action afterTutorialAction;

    /// <summary>
    /// Returns null for an empty list or an index outside 0 to Count - 1; showTutorial treats null
    /// as nothing to show.
    /// </summary>
    private SingleTutorial getTutorial(int index)
    {
        if (!ReferenceEquals(tutorials, null))
        {
            if (tutorials.Count > 0 && index >= 0 && index < tutorials.Count)
            {
                return tutorials[index];
            }

        }
        return null;
    }

    /// <summary>
    /// Flips, rotates and moves the description text to match the direction the pointer was just
    /// drawn in. The top cases keep it upright with upper alignment; the bottom cases rotate it by
    /// -90 degrees with lower alignment.
    /// </summary>
    private void setDescriptionPosition()
    {
        Vector3 scale = Description.transform.localScale;
        Quaternion rotation = Description.transform.localRotation;
        Vector3 localPosition = Description.transform.localPosition;

        switch (Pointer.DrawDirection)
        {
            case DrawPointer.Direction.LEFT_TOP:

                scale.x = -Mathf.Abs(scale.x);
                scale.y = 1;
                rotation = Quaternion.Euler(0, 0, 0);
                localPosition.x = 0;
                Description.alignment = TextAnchor.UpperCenter;


                break;
            case DrawPointer.Direction.RIGHT_TOP:

                scale.x = Mathf.Abs(scale.x);
                scale.y = 1;
                rotation = Quaternion.Euler(0, 0, 0);
                localPosition.x = 0;
                Description.alignment = TextAnchor.UpperCenter;

                break;
            case DrawPointer.Direction.LEFT_BOTTOM:

                scale.x = -Mathf.Abs(scale.x);
                scale.y = 1;
                rotation = Quaternion.Euler(0, 0, -90f);
                localPosition.x = -100;
                Description.alignment = TextAnchor.LowerCenter;

                break;

            // This case sets both scale axes to -1 outright instead of keeping the magnitude, and
            // also shifts the text to (-40, -70) locally.
            case DrawPointer.Direction.RIGHT_BOTTOM:

                scale.x = -1;
                scale.y = -1;
                rotation = Quaternion.Euler(0, 0, -90f);
                localPosition.x = -40;
                localPosition.y = -70;
                Description.alignment = TextAnchor.LowerCenter;


                break;


        }
        // For a direction with no case here, such as DEFAULT, the current values are written back
        // unchanged.
        Description.transform.localScale = scale;
        Description.transform.rotation = rotation;
        Description.transform.localPosition = localPosition;

    }

    #region GUIButtons
    private void OnPreviousClick(object sender, EventArgs e)
    {
        previousTutorial();
    }
    private void OnNextClick(object sender, EventArgs e)
    {
        nextTutorial();
    }

    private void OnSkipClick(object sender, EventArgs e)
    {
        closeTutorial();

    }
    #endregion

    /// <summary>
    /// Order matters here. The current step is restored and the pointer cleared before the list is
    /// emptied, because after Clear no step could be reset. firstStart is set back so the pointer
    /// is initialised again on the next start.
    /// </summary>
    private void closeTutorial()
    {        
        hideObject();
        Pointer.clear();
        foreach (SingleTutorial tutorial in tutorials)
        {
            tutorial.reset();
        }
        tutorials.Clear();
        iterator = 0;
        firstStart = true;
        Tutorial.SetActive(false);
        tutorialIsOpen = false;
        // Runs last, after the state is fully reset, so the callback may start a new tutorial.
        if(afterTutorialAction!=null)
        {
            afterTutorialAction();
        }

    }

    /// <summary>
    /// On the last step, Next acts as close. For example, with 3 steps and iterator 2, isNext gives
    /// false and the tutorial ends.
    /// </summary>
    private void nextTutorial()
    {
        if (isNext())
        {
            Pointer.clear();
            iterator++;
            showTutorial(getTutorial(iterator));
        }
        else
        {
            closeTutorial();
        }
    }

    /// <summary>
    /// At index 0 this does nothing; there is no wrap-around.
    /// </summary>
    private void previousTutorial()
    {
        if (isPrevious())
        {
            Pointer.clear();
            iterator--;
            showTutorial(getTutorial(iterator));
        }
    }

    private void showObject(SingleTutorial singleTutorial)
    {
        singleTutorial.show();
        Description.text = singleTutorial.Description;
        currentObject = singleTutorial;
    }

    private void hideObject()
    {
        if (!ReferenceEquals(currentObject, null))
        {
            currentObject.hide();
            currentObject = null;
        }
    }


    /// <summary>
    /// Hides the previous step before showing this one, so only one step's renderers are lifted at
    /// a time.
    /// </summary>
    private void showTutorial(SingleTutorial tutorial)
    {
        if (ReferenceEquals(tutorial, null))
        {
            return;
        }

        hideObject();

        // The pointer is initialised only once per run; closeTutorial sets firstStart back to
        // true.
        if (firstStart)
        {
            Pointer.init();
            firstStart = false;
        }

        showObject(tutorial);

        DrawPointer.Direction direction;
        // The pointer's direction must be known before the description can be placed, hence draw
        // comes before setDescriptionPosition.
        Pointer.Position = getPositionFromGameobject(tutorial.Gameobject, out direction);
        Pointer.draw(direction);
        setDescriptionPosition();
    }

    /// <summary>
    /// True while another step follows the current one, that is, while iterator + 1 &lt;
    /// tutorials.Count.
    /// </summary>
    private bool isNext()
    {
        if (iterator + 1 >= tutorials.Count)
        {
            return false;
        }
        else
        {
            return true;
        }

    }

    /// <summary>
    /// True while iterator is at least 1.
    /// </summary>
    private bool isPrevious()
    {
        if (iterator - 1 < 0)
        {
            return false;
        }
        else
        {
            return true;
        }

    }

    /// <summary>
    /// Gets positon drawer position from object
    /// </summary>
    /// <param name="obj"> object to get position</param>
    /// <param name="direction"> the direction of drawing object</param>
    private Vector3 getPositionFromGameobject(GameObject obj, out DrawPointer.Direction direction)
    {


        // Prefers components on the object itself and falls back to the first one found in its
        // children.
        SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();      
        if (spriteRenderer == null)
        {
            spriteRenderer = obj.GetComponentInChildren<SpriteRenderer>();
        }

        BoxCollider2D collider = obj.GetComponent<BoxCollider2D>();
        if (collider == null)
        {
            collider = obj.GetComponentInChildren<BoxCollider2D>();
        }

        float x, y;

        float differension = 0.4f;

        if (spriteRenderer != null || collider != null)
        {
            float width;

            // Half-width is taken from whichever of the sprite bounds and the collider size is
            // wider. When only one of them exists, that one is used.
            if (spriteRenderer != null && (collider == null || spriteRenderer.bounds.size.x > collider.size.x))
            {
                width = spriteRenderer.bounds.size.x * 0.5f;
            }
            else
            {
                width = collider.size.x * 0.5f;
            }

            // The visible world width is orthographicSize * 2 * aspect, and this compares against
            // half of it. For example, with size 5 and aspect 16/9 the limit is about 8.9, so an
            // object 10 units wide gets width 0 and the pointer is not offset sideways.
            if (width * 2 > Camera.main.orthographicSize * 2 * Camera.main.aspect / 2)
            {
                width = 0f;
            }

            float height;

            if (spriteRenderer != null && (collider == null || spriteRenderer.bounds.size.y > collider.size.y))
            {
                height = spriteRenderer.bounds.size.y * 0.5f;
            }
            else
            {
                height = collider.size.y * 0.5f;
            }

            // Height uses half the visible world height, orthographicSize * 2 / 2, which is just
            // orthographicSize; taller objects get no vertical offset.
            if (height * 2 > Camera.main.orthographicSize * 2 / 2)
            {
                height = 0f;
            }

            float objX = obj.transform.position.x;
            float objY = obj.transform.position.y;



            // An object exactly at the origin gets the pointer on its centre, pointing from the
            // bottom left, with no offset.
            if (objX == 0 && objY == 0)
            {
                direction = DrawPointer.Direction.LEFT_BOTTOM;
                x = objX;
                y = objY;
            }
            else if (objX <= 0 && objY < 0)
            {
                direction = DrawPointer.Direction.LEFT_BOTTOM;
                x = objX;
                y = objY + height + differension;
            }
            else if (objX <= 0 && objY >= 0)
            {
                // In the upper-left quadrant, including x = 0, the pointer moves right by the
                // half-width, with no gap.
                direction = DrawPointer.Direction.LEFT_TOP;
                x = objX + width;
                y = objY;
            }
            else if (objX > 0 && objY < 0)
            {
                direction = DrawPointer.Direction.RIGHT_BOTTOM;
                x = objX;
                y = objY + height + differension;
            }
            else
            {
                direction = DrawPointer.Direction.RIGHT_TOP;
                // In the upper-right quadrant, the pointer moves left by the half-width plus the
                // 0.4 gap.
                x = objX - width - differension;
                y = objY;
            }

        }
        else
        {
            // With neither a sprite nor a collider, the result is Vector3.zero with direction
            // DEFAULT.
            direction = DrawPointer.Direction.DEFAULT;
            return default(Vector3);
        }

        // The pointer is placed at z = -50.
        return new Vector3(x, y, -50);
    }

    private void swap(ref float lhs, ref float rhs)
    {
        float tmp = lhs;
        lhs = rhs;
        rhs = tmp;
    }

    #endregion

}
