using UnityEngine;

/// <summary>
/// Parenting shorthands on GameObjects and components. As with Transform.SetParent, a child
/// keeps its world position unless worldPositionStays is false.
/// </summary>
public static class GameObjectExtensions
{
    public static void AddChild(this GameObject parent, GameObject child, bool worldPositionStays = true)
    {
        child.transform.SetParent(parent.transform, worldPositionStays);
    }

    public static void AddChild(this GameObject parent, Component child, bool worldPositionStays = true)
    {
        child.transform.SetParent(parent.transform, worldPositionStays);
    }

    public static void AddChild(this Component parent, GameObject child, bool worldPositionStays = true)
    {
        child.transform.SetParent(parent.transform, worldPositionStays);
    }

    public static void AddChild(this Component parent, Component child, bool worldPositionStays = true)
    {
        child.transform.SetParent(parent.transform, worldPositionStays);
    }

    public static void SetParent(this GameObject child, GameObject parent)
    {
        child.transform.SetParent(parent.transform);
    }

    public static void SetParent(this GameObject child, Transform parent)
    {
        child.transform.SetParent(parent);
    }

    /// <summary>
    /// Local position and rotation to zero, local scale to one.
    /// </summary>
    public static void ResetTransform(this GameObject gameObject)
    {
        Transform transform = gameObject.transform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }
}
