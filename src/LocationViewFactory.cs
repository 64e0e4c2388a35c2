/*
 * Sends finished location views back to a pool: each object is put under the pool object, then
 * released to the prefab manager. Null views and null objects are ignored.
 */
using UnityEngine;
using MVC.Unity;
public class LocationViewFactory
{
    private readonly GameObject _poolGameObject;
    private readonly IPrefabManager _prefabManager;

    public LocationViewFactory(GameObject poolGameObject, IPrefabManager prefabManager)
    {
        _poolGameObject = poolGameObject;
        _prefabManager = prefabManager;
    }

    public void Dispose(GameObject gameObject)
    {
        if (gameObject != null)
        {
            _poolGameObject.AddChild(gameObject, true);
            _prefabManager.Release(gameObject);
        }
    }

    public void Dispose(Locations.LocationObjectView objectView)
    {
        if (objectView != null && objectView.gameObject != null)
            Dispose(objectView.gameObject);
    }
}
