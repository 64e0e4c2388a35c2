using UnityEngine;

/// <summary>
/// Takes view instances from the shared ComponentPool and gives them back. A pooled instance is
/// free again once its GameObject is inactive.
/// </summary>
public static class PoolExtentions
{
    public static T GetInstance<T>(this T prefab) where T : Component
    {
        return ComponentPool.Instance.GetClone(prefab);
    }

    public static void PutInPool(this Component instance)
    {
        instance.gameObject.SetActive(false);
    }
}
