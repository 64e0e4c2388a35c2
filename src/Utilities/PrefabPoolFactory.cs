/*
 * Reuses GameObject instances per prefab. Instantiate pops a released instance of that prefab or
 * clones a new one and records which prefab it came from. Release looks up that prefab, pushes the
 * instance onto its stack and reparents it under the pool object. Collect destroys every pooled
 * instance. Only instances created by this factory can be released.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utilities
{
  public class PrefabPoolFactory
  {
    private readonly GameObject _poolGameObject;
    private readonly Dictionary<GameObject, Stack<GameObject>> _pool;
    private readonly Dictionary<GameObject, GameObject> _instanceByPrefab;

    public PrefabPoolFactory(GameObject poolGameObject)
    {
      this._pool = new Dictionary<GameObject, Stack<GameObject>>();
      this._instanceByPrefab = new Dictionary<GameObject, GameObject>();
      this._poolGameObject = poolGameObject;
    }

    public T Instantiate<T>(GameObject prefab) where T : Component
    {
      // GetComponent returns null when the instance has no T.
      return this.Instantiate(prefab).GetComponent<T>();
    }

    public GameObject Instantiate(GameObject prefab)
    {
      Stack<GameObject> stack;
      if (this._pool.TryGetValue(prefab, out stack) && stack.Count != 0)
        return stack.Pop();
      GameObject instance = UnityEngine.Object.Instantiate<GameObject>(prefab);
      // The mapping is recorded only on creation, and it stays valid when the instance is reused
      // later.
      this._instanceByPrefab.Add(instance, prefab);
      return instance;
    }

    public void Release(GameObject instance)
    {
      GameObject gameObject;
      // Releasing an instance this factory did not create throws ArgumentException.
      if (!this._instanceByPrefab.TryGetValue(instance, out gameObject))
        throw new ArgumentException("prefab by instance not fount, you must instantiate prefab by factory");
      Stack<GameObject> stack;
      if (!this._pool.TryGetValue(gameObject, out stack))
      {
        stack = new Stack<GameObject>(8);
        this._pool.Add(gameObject, stack);
      }
      stack.Push(instance);
      // Passing false keeps the local position, rotation and scale rather than the world pose.
      instance.transform.SetParent(this._poolGameObject.transform, false);
    }

    public void Collect()
    {
      // Only pooled instances are destroyed; instances currently handed out are left alone.
      foreach (Stack<GameObject> stack in this._pool.Values)
      {
        foreach (GameObject gameObject in stack)
          UnityEngine.Object.Destroy(gameObject);
        stack.Clear();
      }
      this._pool.Clear();
    }
  }
}
