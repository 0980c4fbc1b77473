/*
 * Shows a tappable icon when the game platform reports no connected player at start, and releasing
 * a tap on the icon asks the platform to connect.
 */
using UnityEngine;
using System;
using Torvotor.Games;
using TouchScript.Gestures;

public class GPSIcon : MonoBehaviour
{
    
    /// <summary>
    /// These getters call GetComponent on every access instead of caching the result.
    /// </summary>
    private SpriteRenderer icon { get { return GetComponent<SpriteRenderer>(); } }
    private BoxCollider2D collider { 
        get 
        { 
            return GetComponent<BoxCollider2D>(); 
        } 
    }
    private ReleaseGesture releaseGesture { get { return GetComponent<ReleaseGesture>(); } }

    private bool isEnabled;

    /// <summary>
    /// Compares against isEnabled, not against the renderer's actual state, so setting false does
    /// nothing before enableIcon has run.
    /// </summary>
    public bool Enable
    {
        set
        {
            if (value != isEnabled)
            {
                if (value) enableIcon();
                else disableIcon();
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // If a player is already connected, the icon keeps its scene state and no release handler
        // is added.
        if (!GamePlatform.Instance.IsPlayerConnected)
        {
            enableIcon();
            releaseGesture.Released += new EventHandler<EventArgs>(releaseGesture_Released);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void enableIcon()
    {
        icon.enabled = true;
        collider.enabled = true;
        isEnabled = true;
    }

    private void disableIcon()
    {
        icon.enabled = false;
        collider.enabled = false;
        isEnabled = false;
    }
    void releaseGesture_Released(object sender, EventArgs e)
    {
        GamePlatform.Instance.Connect();
    }
}
