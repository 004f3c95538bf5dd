using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPoolItem
{
    public GameObject objectToPool;
    public int amountToPool;
    public bool shouldExpand;
}

/// <summary>
/// Keeps inactive copies of prefabs and hands them out by tag. Awake sets the shared instance.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    public static ObjectPooler SharedInstance;

    [SerializeField]
    List<ObjectPoolItem> itemsToPool = new List<ObjectPoolItem>();
    List<GameObject> pooledObjects = new List<GameObject>();

    void Awake()
    {
        SharedInstance = this;
    }

    void Start()
    {
        foreach (ObjectPoolItem item in itemsToPool)
        {
            for (int i = 0; i < item.amountToPool; i++)
            {
                AddPooledObject(item);
            }
        }
    }

    /// <summary>
    /// Returns an inactive pooled object with the tag, a new one if its pool may grow, else null.
    /// </summary>
    public GameObject GetPooledObject(string tag)
    {
        foreach (GameObject obj in pooledObjects)
        {
            if (!obj.activeInHierarchy && obj.tag == tag)
                return obj;
        }
        foreach (ObjectPoolItem item in itemsToPool)
        {
            if (item.objectToPool.tag == tag && item.shouldExpand)
                return AddPooledObject(item);
        }
        return null;
    }

    GameObject AddPooledObject(ObjectPoolItem item)
    {
        GameObject obj = Instantiate(item.objectToPool);
        obj.SetActive(false);
        pooledObjects.Add(obj);
        return obj;
    }
}
