using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Greys out a control: while disabled, every graphic of the object and its children is drawn
    /// with the disabled material, and enabling gives each graphic its own material back. The
    /// control stays clickable.
    /// </summary>
    public class ShaderSwitcher : MonoBehaviour
    {
        [SerializeField]
        private Material _disabledMaterial;

        private readonly Dictionary<UI.Graphic, Material> _materials = new Dictionary<UI.Graphic, Material>();
        private bool _isDisable;

        public bool IsDisable
        {
            get { return _isDisable; }
            set { Switch(value); }
        }

        public bool IsEnable
        {
            get { return !_isDisable; }
            set { Switch(!value); }
        }

        public void Switch(bool disable)
        {
            _isDisable = disable;
            foreach (UI.Graphic graphic in GetComponentsInChildren<UI.Graphic>(true))
            {
                if (disable)
                {
                    if (!_materials.ContainsKey(graphic))
                    {
                        _materials[graphic] = graphic.material;
                    }
                    graphic.material = _disabledMaterial;
                }
                else
                {
                    Material material;
                    if (_materials.TryGetValue(graphic, out material))
                    {
                        graphic.material = material;
                        _materials.Remove(graphic);
                    }
                }
            }
        }
    }
}
