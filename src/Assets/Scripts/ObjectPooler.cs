/*
 * Hands out reusable instances of one prefab so that callers can avoid instantiating and
 * destroying them. Awake publishes this component as the static Pooler, creates pooledAmount
 * inactive copies parented under it, and clears the static reference when the loading scene
 * controller raises its close-scene event. GetPooledObject reuses the first instance that is
 * inactive in the hierarchy, or adds a new one when CanGrow is set.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class ObjectPooler : MonoBehaviour
{
    public int pooledAmount = 20;
    public bool CanGrow = true;
    public GameObject pooledObject;

    /// <summary>
    /// Awake assigns a fresh list here, which replaces any list the PooledObjects getter created
    /// before Awake ran.
    /// </summary>
    List<GameObject> pooledObjects;

    public List<GameObject> PooledObjects
    {
        get
        {
            if (System.Object.ReferenceEquals(pooledObjects, null))
            {
                pooledObjects = new List<GameObject>();
            }
            return pooledObjects;
        }
    }

    /// <summary>
    /// Holds whichever pooler ran Awake last.
    /// </summary>
    static ObjectPooler pooler;
    public static ObjectPooler Pooler
    {
        get
        {
            return pooler;
        }
    }

    void Awake()
    {
        pooler = this;
        pooledObjects = new List<GameObject>();
        for (int i = 0; i < pooledAmount; i++)
        {
            CreateObject();

        }

        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
    }

    void LoadingSceneController_OnCloseSceneEvent()
    {
        // Unsubscribing first means the static event holds no reference to this pooler after the
        // scene closes.
        LoadingSceneController.OnCloseSceneEvent -=LoadingSceneController_OnCloseSceneEvent;
        pooler = null;
    }

    void Start()
	{
	
	}

    public List<GameObject> getAllEnableItems()
    {
        return pooledObjects.FindAll(p => p.activeInHierarchy == true);
    }

    public void DeactivePooledObjects()
    {
        foreach (var item in pooledObjects)
        {
            if (item.activeSelf)
            {
                item.SetActive(false);
            }
        }
    }

    public GameObject GetPooledObject(bool activateObject)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            // This is a linear scan, so the earliest-created free instance is always the one
            // handed out.
            if (!pooledObjects[i].activeInHierarchy)
            {
                if (activateObject)
                {
                    pooledObjects[i].SetActive(true);
                }
                return pooledObjects[i];
            }
        }
        // When every instance is in use and CanGrow is false, callers get null and must check for
        // it.
        if (CanGrow)
        {
            return CreateObject(activateObject);
        }
        return null;


    }

    GameObject CreateObject(bool activateObject = false)
    {
        GameObject obj = Instantiate(pooledObject);

        // Parenting under the pooler keeps all instances grouped under one transform.
        obj.transform.parent = transform;
        obj.gameObject.SetActive(activateObject);
        pooledObjects.Add(obj);

        return obj;
    }
}
