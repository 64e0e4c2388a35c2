/*
 * Shows a GerbEntity on its images, skipping any image left unassigned and ignoring a null entity.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class GerbView : MonoBehaviour
    {
        [SerializeField]
        private Image _rodBackImage;

        [SerializeField]
        private Image _backgroundImage;
        
        [SerializeField]
        private Image _rodIconImage;

         [SerializeField]
        private Image _frameImage;

        [SerializeField]
        private Image _symbolImage;

        /// <summary>
        /// Only the background and symbol images are tinted from the entity; the two rod images get
        /// sprites only.
        /// </summary>
        public void SetContent( GerbEntity entity )
        {
            if ( entity == null ) return;
            if ( _rodBackImage )
            {
                _rodBackImage.SetSprite( entity.RodBackSprite );
            }
            if ( _backgroundImage )
            {
                _backgroundImage.SetSprite( entity.BackgroundSprite );
                _backgroundImage.color = entity.BackgroundColor;
            }
            if ( _rodIconImage )
            {
                _rodIconImage.SetSprite( entity.RodIconSprite );
            }
            if ( _symbolImage )
            {
                _symbolImage.SetSprite( entity.IconSprite );
                _symbolImage.color = entity.IconColor;
            }
        }
    }
}
