using System.Collections;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

/*
 Class is component for Buttons scrollbar in Main menu Scene.
 */



[RequireComponent(typeof(PanGesture))]
[RequireComponent(typeof(PressGesture))]
[RequireComponent(typeof(BoxCollider2D))]
public class ButtonsBehaviour : MonoBehaviour
{
    //Enumerator for direction choice. Needed in component.
    public enum MoveDirection : int
    {
        LEFT,
        RIGHT,
        UNKNOWN
    }

    //Spacing between icons - Circle -> (Left -> Right)
    private const float spaceBetweenIcon = 7.0f;

    //Current bar Direction
    private MoveDirection currentDirection;


    //Instances of TouchScript Guesters&other components. Pan-> Dragging / Press -> Pushing
    private PanGesture panGesture;
    private PressGesture pressGesture;
    private ReleaseGesture releaseGesture;
    private BoxCollider2D boxCollider2D;

    //MenuButtons declaration for Direction switching.
    private MenuButton last, first, game, scores, multiplayer, settings, shop, moreApps, tracks;

    private Vector3 lastDeltaPosition;
    private bool isMovingList;


    //Getter && setter for Last && First. Used for switching order in Loop.
    public MenuButton Last
    {
        set
        {
            // Accepts only the button directly before the current last and places it 7 units left
            // of the old last, at z -10. Any other value is ignored. first then becomes the new
            // last's PreviousButton.
            if (object.ReferenceEquals(value.NextButton, last))
            {
                float posX = last.transform.localPosition.x;
                last = value;
                last.transform.localPosition = new Vector3(posX - spaceBetweenIcon, 0, -10);

                first = last.PreviousButton;
            }
        }
    }

    public MenuButton First
    {
        set
        {
            // Accepts only the button directly after the current first and places it 7 units right
            // of the old first. last then advances one step along NextButton. Any other value is
            // ignored.
            if (object.ReferenceEquals(value.PreviousButton, first))
            {
                float posX = first.transform.localPosition.x;
                first = value;
                first.transform.localPosition = new Vector3(posX + spaceBetweenIcon, 0, -10);

                last = last.NextButton;
            }
        }
    }

    //Getter for actual moving Direction
    public MoveDirection CurrentDirection
    {
        get
        {
            return currentDirection;
        }
    }

    private BoxCollider2D BoxCollider2D
    {
        get
        {
            // ReferenceEquals skips Unity's overloaded ==, so the collider is loaded only when the
            // field was never set, not when the component was destroyed.
            if (object.ReferenceEquals(boxCollider2D, null))
            {
                boxCollider2D = GetComponent<BoxCollider2D>();
            }
            return boxCollider2D;
        }
    }

    //Getters for all MenuButtons Components. Needed for easier Direction switching
    public MenuButton Game
    {
        get
        {
            if (object.ReferenceEquals(game, null))
            {
                // The field is assigned before the neighbours are linked. The neighbour getters
                // call back into this one, and the already-set field stops the chain from
                // recursing forever. The first read builds the whole ring: Game, Scores,
                // Multiplayer, Settings, Shop, MoreApps, Tracks, then back to Game.
                game = transform.Find("Game").GetComponent<MenuButton>();
                game.NextButton = Scores;
                game.PreviousButton = Tracks;
            }
            return game;
        }
    }

    public MenuButton Scores
    {
        get
        {
            if (object.ReferenceEquals(scores, null))
            {
                scores = transform.Find("Scores").GetComponent<MenuButton>();
                scores.NextButton = Multiplayer;
                scores.PreviousButton = Game;
            }
            return scores;
        }
    }

    public MenuButton Multiplayer
    {
        get
        {
            if (object.ReferenceEquals(multiplayer, null))
            {
                multiplayer = transform.Find("Multiplayer").GetComponent<MenuButton>();
                multiplayer.NextButton = Settings;
                multiplayer.PreviousButton = Scores;
            }
            return multiplayer;
        }
    }

    public MenuButton Settings
    {
        get
        {
            if (object.ReferenceEquals(settings, null))
            {
                settings = transform.Find("Settings").GetComponent<MenuButton>();
                settings.NextButton = Shop;
                settings.PreviousButton = Multiplayer;
            }
            return settings;
        }
    }

    public MenuButton Shop
    {
        get
        {
            if (object.ReferenceEquals(shop, null))
            {
                shop = transform.Find("Shop").GetComponent<MenuButton>();
                shop.NextButton = MoreApps;
                shop.PreviousButton = Settings;
            }
            return shop;
        }
    }

    public MenuButton MoreApps
    {
        get
        {
            if (object.ReferenceEquals(moreApps, null))
            {
                moreApps = transform.Find("MoreApps").GetComponent<MenuButton>();
                moreApps.NextButton = Tracks;
                moreApps.PreviousButton = Shop;
            }
            return moreApps;
        }
    }

    public MenuButton Tracks
    {
        get
        {
            if (object.ReferenceEquals(tracks, null))
            {
                tracks = transform.Find("Tracks").GetComponent<MenuButton>();
                tracks.NextButton = Game;
                tracks.PreviousButton = MoreApps;
            }
            return tracks;
        }
    }


    //BuildIn unity method
    private void Awake()
    {
        //Sets bar to start Position - for better Performing. Only if scene restart to not play animation.
        setPosition();
    }

    //BuildIn unity method. Initialization of our values after Unity initialize.
    private void Start()
    {
        panGesture = GetComponent<PanGesture>();
        pressGesture = GetComponent<PressGesture>();

        initFirstLast();

        pressGesture.Pressed += Press;
        panGesture.Panned += (sender, e) =>
        {
            // The first pan frame after a press or a stop switches lerping back on.
            if (!isMovingList)
            {
                moveList();
            }
            PanGesture gesture = (PanGesture)sender;

            transform.position += new Vector3(gesture.LocalDeltaPosition.x, 0, 0);

            checkDirection(gesture);
            changeColliderOffset(gesture.LocalDeltaPosition.x);
            lastDeltaPosition = (sender as PanGesture).LocalDeltaPosition;
        };

        panGesture.PanStarted += (sender, e) =>
        {
            currentDirection = MoveDirection.UNKNOWN;
        };

        panGesture.PanCompleted += (sender, e) =>
        {
            PanGesture gesture = (PanGesture)sender;
            lastDeltaPosition = gesture.LocalDeltaPosition;
            StartCoroutine("DumpOnEnd");
        };

        checkButtonPositions();
    }

    //BuildIn unity method, call every frame, when scene run. Not needed.
    private void Update()
    {

    }

    //Method sets start position for all Game components. Used if scene need new instance of MenuController (after change scene).
    //Sets Circle for selected MenuButton +  circle is built by scroller.
    private void setPosition()
    {
        moveList();

        //Push button in circle based by LastScenee.
        switch (LoadingSceneController.LastScene)
        {
            case "ScoresScene":
                setOnCenter(Scores);
                break;

            case "MoreAppsScene":
                setOnCenter(MoreApps);
                break;

            case "MultiplayerScene":
                setOnCenter(Multiplayer);
                break;

            case "SettingsScene":
                setOnCenter(Settings);
                break;

            case "ShopScene":
                setOnCenter(Shop);
                break;

            case "TracksScene":
                setOnCenter(Tracks);
                break;


            default:
                break;
        }

        stopMoving();
    }

    //Method sets bar on pushed MenuButton by ScreenController. Change his colliderOffset and position
    private void setOnCenter(MenuButton button)
    {
        changeColliderOffset(-button.transform.position.x);
        transform.position = new Vector3(-button.transform.position.x, 0, 0);
    }

    //Start lerping MenuButtons
    private void moveList()
    {
        Game.Move = true;
        Scores.Move = true;
        Multiplayer.Move = true;
        Settings.Move = true;
        Shop.Move = true;
        MoreApps.Move = true;
        Tracks.Move = true;

        isMovingList = true;
    }

    //Stop Lerping MenuButtons
    private void stopMoving()
    {
        Game.Move = false;
        Scores.Move = false;
        Multiplayer.Move = false;
        Settings.Move = false;
        Shop.Move = false;
        MoreApps.Move = false;
        Tracks.Move = false;

        isMovingList = false;
    }

    //Set First elem and last elem in Circle CycleList.
    private void initFirstLast()
    {
        // The ring ends start at Shop (last) and Settings (first). The Last and First setters only
        // accept the buttons next to these.
        last = Shop;
        first = Settings;
    }

    //Method checks by moving direction if button need to be switched on different position
    private void checkDirection(PanGesture gesture)
    {
        // A positive x delta sets LEFT and a negative one sets RIGHT. A zero delta leaves the
        // direction unchanged, which is still UNKNOWN right after PanStarted.
        if (gesture.LocalDeltaPosition.x > 0 && currentDirection != MoveDirection.LEFT)
        {
            currentDirection = MoveDirection.LEFT;
        }
        else if (gesture.LocalDeltaPosition.x < 0 && currentDirection != MoveDirection.RIGHT)
        {
            currentDirection = MoveDirection.RIGHT;
        }
    }

    //Method dump bar onPause release by algorithm. Move bar, if his distance implicit is higher then predefined distance on with algorithm drop.
    private void checkButtonPositions()
    {
        List<MenuButton> list = new List<MenuButton>
        {
            Game,
            Scores,
            Multiplayer,
            Settings,
            Shop,
            MoreApps,
            Tracks
        };
        
        // The start value of 100 means only a button closer than 100 units can be picked. If none
        // is, Game is used.
        float posX = 100.0f;
        MenuButton nearestButton = Game;

        foreach (var button in list)
        {
            float tempPosX = Mathf.Abs(button.PosX);

            if (posX > tempPosX)
            {
                posX = tempPosX;
                nearestButton = button;
            }
        }

        float destPosX;

        // Both branches give -PosX. For example, PosX 2.5 makes MoveAt shift the bar by -2.5.
        if (nearestButton.PosX <= 0)
        {
            destPosX = Mathf.Abs(nearestButton.PosX);
        }
        else
        {

            destPosX = -Mathf.Abs(nearestButton.PosX);
        }

        StartCoroutine("MoveAt", destPosX);
    }


    //Method change CollideOffset to implicit position. Algoritm need right Collider(Colliders) -> (Left, Right, None, All);
    private void changeColliderOffset(float positionX)
    {

        float oldX = BoxCollider2D.offset.x;

        // This uses the field after the property on the line above has loaded it. The offset moves
        // opposite to the bar by the same amount, so with unit scale the collider stays put while
        // the bar slides: bar +2 means offset -2.
        boxCollider2D.offset = new Vector2(oldX - positionX, 0);
    }


    //Method check by direction, that current Position is at Destination. Used for Exit condition by While Loop -> In DumpOnEnd + lowRange;
    private bool chceckPositionInCoroutine(float currentPosition, float destinationPosition)
    {

        currentPosition = (float)Math.Round(currentPosition, 2);
        destinationPosition = (float)Math.Round(destinationPosition, 2);
        // A Lerp by Time.deltaTime only approaches its target, so the check stops 0.4 short
        // instead of waiting for equality. Both values are first rounded to two decimals.
        float lowRange = 0.4f;

        // LEFT keeps looping while the bar is more than 0.4 below the destination, and RIGHT while
        // it is more than 0.4 above. UNKNOWN always returns false, so the fling loop does not run
        // at all.
        switch (currentDirection)
        {
            case MoveDirection.RIGHT:
                if (currentPosition > (destinationPosition + lowRange))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            case MoveDirection.LEFT:
                if (currentPosition < (destinationPosition - lowRange))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            default:
                return false;
        }
    }

    //EventHandler. When bar press, stop all animations && move, from other methods && unlocked bar for draging by user
    private void Press(object sender, EventArgs e)
    {
        // This cancels both the fling and MoveAt. Clearing isMovingList makes the next pan frame
        // call moveList again.
        StopAllCoroutines();
        stopMoving();
    }

    //Help while cycle that is running for stoping bar.
    private IEnumerator DumpOnEnd()
    {
        float posY = transform.localPosition.y;
        // The destination extrapolates ten times the last frame's delta: x 3 with delta 0.5 aims
        // at 8. If that lies within 0.4, the loop ends at once.
        float destinationPosX = transform.localPosition.x + lastDeltaPosition.x * 10;

        while (chceckPositionInCoroutine(transform.position.x, destinationPosX))
        {

            float posX = Mathf.Lerp(transform.position.x, destinationPosX, Time.deltaTime);

            changeColliderOffset(posX - transform.localPosition.x);

            transform.localPosition = new Vector2(posX, posY);
            yield return null;
        }

        // Stopping comes before checkButtonPositions, so the MoveAt it starts is not cancelled
        // along with the rest.
        StopAllCoroutines();
        checkButtonPositions();
    }

    //Help method that move with bar after pause/stop to better positions
    private IEnumerator MoveAt(float distance)
    {
        float t = 2f;
        float tt = 0;
        Vector2 sp = transform.localPosition,
                ep = new Vector2(transform.localPosition.x + distance,
                                 transform.localPosition.y);
        moveList();

        while (tt < t)
        {
            // The offset change is computed before the move because it needs the old
            // localPosition.
            changeColliderOffset(Vector2.Lerp(sp, ep, tt / t).x - transform.localPosition.x);
            transform.localPosition = Vector2.Lerp(sp, ep, tt / t);

            tt += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }
        yield return 0;
        stopMoving();
    }
}
