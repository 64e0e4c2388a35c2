/*
 * Exposes the top section's building image, render texture, count, level and description
 * components, plus the wall count background. Callers set these widgets directly through the
 * getters.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoUpgradeTopContainerView : MonoBehaviour
    {
        [SerializeField] private RawImage _buildingRenderTexture;
        [SerializeField] private ImageOverride _buildingImage;
        [SerializeField] private Text _buildingsCount;
        [SerializeField] private Text _buildingLevel;
        [SerializeField] private Text _buildingDescription;
        [SerializeField] private GameObject _wallCountBackground;

        /// <summary>
        /// Returns the component itself, so callers change what is shown on screen directly.
        /// </summary>
        public RawImage BuildingRenderTexture => _buildingRenderTexture;
        
        public ImageOverride BuildingImage => _buildingImage;
        
        public Text BuildingsCount => _buildingsCount;
        
        public GameObject WallBuildingCountBackground => _wallCountBackground;
        
        public Text BuildingLevel => _buildingLevel;
        
        public Text BuildingDescription => _buildingDescription;
    }
}
