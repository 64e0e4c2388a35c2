using System;
using UnityEngine;

namespace MVC.Unity
{
    /// <summary>
    /// The UI layers of the scene, one per UILayer value. A layer the scene does not set is made
    /// on first use as a child object named after it.
    /// </summary>
    public class UILayers : MonoBehaviour, IUILayers
    {
        [SerializeField]
        private UICanvasLayer[] _layers;

        public UICanvasLayer GetLayer(UILayer layer)
        {
            var index = (int)layer;
            if (_layers == null || _layers.Length <= index)
            {
                Array.Resize(ref _layers, Enum.GetValues(typeof(UILayer)).Length);
            }
            if (_layers[index] == null)
            {
                var layerObject = new GameObject(layer.ToString());
                layerObject.transform.SetParent(transform, false);
                _layers[index] = layerObject.AddComponent<UICanvasLayer>();
            }
            return _layers[index];
        }
    }
}
