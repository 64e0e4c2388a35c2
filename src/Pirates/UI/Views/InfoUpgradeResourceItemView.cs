/*
 * Shows one resource count whose text turns red when the resource is unavailable and returns to
 * its starting color otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoUpgradeResourceItemView : MonoBehaviour
    {
        [SerializeField]
        private Text _resourceCount;
        private Color _default;

        /// <summary>
        /// Captures the text's inspector color for Available(true) to restore. Until this runs,
        /// Available(true) would apply the default Color value instead.
        /// </summary>
        public void Initialize()
        {
            _default = _resourceCount.color;
        }

        public void SetResourceValue(int count)
        {
            _resourceCount.text = count.ToString();
        }

        public void SetResourceValue(string count)
        {
            _resourceCount.text = count;
        }

        public void Available(bool value)
        {
            _resourceCount.color = value ? _default : Color.red;
        }
    }
}
