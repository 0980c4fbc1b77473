/*
 * Binds one shop item's data to its prefab: Awake looks up the name and price Text, the tune
 * Image, the icon SpriteRenderer and the particle transform by child path, and each property
 * setter pushes its value straight into those components, so setters need Awake to have run first.
 * Setting Active to false dims every child, disables their colliders and clears the price. A null
 * or empty price displays "Bought" and hides the tune marker.
 */
using UnityEngine;
using UnityEngine.UI;
using Torvotor.IAP;
using Unibill;
using TouchScript.Gestures;
using Torvotor.GUI;

public class ShopListElement : MonoBehaviour {
    private static string purchased = "Bought";

    private bool isMega = false;

    protected Text name;

    protected Sprite image;
    protected Sprite buttonImage;

    protected Image tuneImage;
    private Text priceValue;
    private SpriteRenderer icon;
    private Transform particles;

    private string title;
    private string price;
    private float particlesSize;
    private float particlesLifeTime;
    private bool isActive;
    private bool tunesOn;
    private int id;

    /// <summary>
    /// This is looked up again on every read, and the first child must carry the GUIButton.
    /// </summary>
    public GUIButton objectButton
    {
        get
        {
            return transform.GetChild(0).GetComponent<GUIButton>();
        }
    }

    public virtual Sprite ButtonImage
    {
        get {
            return buttonImage;
        }
        set {
            buttonImage = value;
            objectButton.DefaultImage = buttonImage;
        }
    }
    
    public string Title {
        get { return title; }
        set { 
            title = value;
            name.text = title; 
        }
    }

    public int Id {
        get { return id; }
        set {
            id = value;
        }
    }
    
    public bool Active {
        get { return isActive; }
        set 
        { 
            isActive = value; 
            if (!isActive) {
                SetListElementDisable(true);
            }
        }
    }
    
    public string Price {
        get { return price; }
        set { 
            price = value;
            // Null or empty means the item is already owned: the text becomes "Bought" and TunesOn
            // is forced off, which hides the tune image.
            if (string.IsNullOrEmpty(price)) {
                price = purchased;
                TunesOn = false;
            }
            priceValue.text = price;
        }
    }
    
    public virtual Sprite Image {
        get { return image; }
        set { 
            image = value;
            icon.sprite = image;
        }
    }
    
    public float ParticlesSize {
        get { return particlesSize; }
        set { 
            particlesSize = value;
            particles.transform.localScale = new Vector3(particlesSize, particlesSize, 1);
        }
    }
    
    public float ParticlesLifeTime {
        get { return particlesLifeTime; }
        set { 
            particlesLifeTime = value;
            particles.GetComponent<ParticleSystem>().startLifetime = particlesLifeTime;
        }
    }

    public bool TunesOn {
        get { return tunesOn; }
        set { 
            tunesOn = value;
            tuneImage.gameObject.SetActive(value);
        }
    }

    public bool IsMega {
        get { return isMega; }
        set { isMega = value; }
    }
    
    public void SetListElementDisable(bool disableButton) {
        // The true argument includes inactive children, and the result also contains this object's
        // own transform, so the root is dimmed too.
        foreach(Transform t in GetComponentsInChildren<Transform>(true)) {
            GameObject obj = t.gameObject;
            SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
            if(spriteRenderer) {
                spriteRenderer.color = new Color(0.49019608f, 0.49019608f, 0.49019608f, 0.49019608f);
            }
            Image image = obj.GetComponent<Image>();
            if(image) {
                image.color = new Color(0.49019608f, 0.49019608f, 0.49019608f, 0.49019608f);
            }
            // Colliders are switched off only when asked, so a caller can dim an item while
            // leaving it pressable.
            if(disableButton) {
                BoxCollider2D collider = obj.GetComponent<BoxCollider2D>();
                if(collider) {
                    collider.enabled = false;
                }
            }
        }
        // Clearing the price goes through the Price setter, so every element disabled here also
        // shows "Bought" and loses its tune marker.
        Price = null;
    }

    public void Awake() {
        name = transform.Find("Canvas/Name").GetComponent<Text>();
        priceValue = transform.Find("Canvas/Price").GetComponent<Text>();
        icon = transform.Find("Folder").GetComponent<SpriteRenderer>();
        particles = transform.Find("Folder/ParticlesQuadMesh");
        tuneImage = transform.Find("Canvas/Tune").GetComponent<Image>();
        // The tune marker starts out matching tunesOn, which is false until TunesOn is set.
        tuneImage.gameObject.SetActive(tunesOn);
    }

}
