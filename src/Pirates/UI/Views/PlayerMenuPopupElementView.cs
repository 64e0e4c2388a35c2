/*
 * Renders one popup menu entry from its model and reports button clicks with that model.
 * OnModelChanged copies the icon and name and switches the shader when the entry is inactive. The
 * button listener is added in OnEnable and removed in OnDisable, so clicks only arrive while the
 * object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Core;

using Pirates.UI.Model;

namespace Pirates.UI.Views
{
    public sealed class PlayerMenuPopupElementView : BehaviourWithModel<PlayerMenuPopupElementModel>
    {
        #region SERIALIZED_MEMBERS

        [SerializeField]
        private ButtonLabel _btnInfo;

        [SerializeField]
        private ImageOverride _imgIcon;
        
        [SerializeField]
        private Image _imgGlow;

        [SerializeField]
        private ShaderSwitcher _shaderSwitcher;

        #endregion

        private readonly OneListener<PlayerMenuPopupElementModel> _clickEventListener = new OneListener<PlayerMenuPopupElementModel>();

        public event System.Action<PlayerMenuPopupElementModel> ClickEvent
        {
            add
            {
                _clickEventListener.Add(value);
            }
            remove 
            {
                _clickEventListener.Remove(value);
            }
        }

        #region BehaviourModelView

        protected override void OnEnable()
        {
            base.OnEnable();

            _btnInfo.onClick.AddListener(OnBtnInfoClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Removes every listener on the button, not only the one added in OnEnable.
            _btnInfo.onClick.RemoveAllListeners();
        }

        protected override void OnModelChanged(PlayerMenuPopupElementModel model)
        {
            UnityEngine.AsyncImageUtils.SetSprite(_imgIcon, model.Icon);
            _btnInfo.text = model.Name;
            // Inactive entries stay clickable; this only changes how they look, and the mediator
            // decides what an inactive click does.
            _shaderSwitcher.Switch(!model.IsActive);
        }

        #endregion

        private void OnBtnInfoClicked()
        {
            _clickEventListener.Invoke(Model);
        }
    }
}
