/*
 * Window data type with no members beyond those of WindowData.
 */
namespace Pirates.UI
{
    using Map;
    using Managers;
    using UnityEngine;

    public class MoveCoordinatesWindowData : WindowData
    {
    }
}
