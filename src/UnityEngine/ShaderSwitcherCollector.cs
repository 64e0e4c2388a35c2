namespace UnityEngine
{
    /// <summary>
    /// Enables or greys out every ShaderSwitcher under its object at once.
    /// </summary>
    public class ShaderSwitcherCollector : MonoBehaviour
    {
        public void Set(bool enable)
        {
            foreach (ShaderSwitcher switcher in GetComponentsInChildren<ShaderSwitcher>(true))
            {
                switcher.IsEnable = enable;
            }
        }

        public void SetEnable()
        {
            Set(true);
        }

        public void SetDisable()
        {
            Set(false);
        }
    }
}
