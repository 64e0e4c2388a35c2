namespace UnityEngine
{
    /// <summary>
    /// Greys out a control: while disabled, every graphic of the object and its children is drawn
    /// with the disabled material. The control stays clickable.
    /// </summary>
    public class ShaderSwitcher : MonoBehaviour
    {
        [SerializeField]
        private Material _disabledMaterial;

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
                graphic.material = disable ? _disabledMaterial : null;
            }
        }
    }
}
