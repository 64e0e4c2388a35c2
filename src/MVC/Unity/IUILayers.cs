/*
 * Returns the canvas layer for a given UI layer value.
 */
namespace MVC.Unity
{
    public interface IUILayers
    {
        UICanvasLayer GetLayer(UILayer layer);
    }
}
