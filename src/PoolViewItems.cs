/*
 * Keeps a queue of spare copies of a prototype prefab under a container transform. Awake creates
 * _stratPoolItems copies in advance. GetPoolObject hands out a queued copy, or makes a new one
 * when the queue is empty. PutPoolObject returns a copy to the queue and reparents it to the
 * container.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolViewItems : MonoBehaviour
{
    [SerializeField]
    private GameObject _prototypePrefab;
    [SerializeField]
    private Transform _poolContainer;
    [SerializeField]
    private int _stratPoolItems = 20;

    private Queue<GameObject> _queue = new Queue<GameObject>();

    public void Awake()
    {
        for (int i = 0; i < _stratPoolItems; i++)
        {
            GameObject obj = CreateInstance();
            PutPoolObject(obj);
        }
    }

    public void PutPoolObject(GameObject poolObject)
    {
        _queue.Enqueue(poolObject);
        poolObject.transform.parent = _poolContainer;
    }

    public GameObject GetPoolObject()
    {
        GameObject obj;
        // Getting an object leaves it parented to the container; with the default of 20, the 21st
        // get without any put instantiates a new copy.
        if (_queue.Count > 0)
        {
            obj = _queue.Dequeue();
        }
        else
        {
            obj = CreateInstance();
        }

        return obj;
    }

    private GameObject CreateInstance()
    {
        GameObject item = Object.Instantiate(_prototypePrefab);
        item.transform.parent = _poolContainer;
        // Scale is reset after reparenting, because assigning Transform.parent keeps world scale
        // and can leave an altered local scale.
        item.transform.localScale = Vector3.one;
        return item;
    }
}
