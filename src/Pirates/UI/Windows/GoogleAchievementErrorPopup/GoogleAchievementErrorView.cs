/*
 * View for the connection error popup. It exposes a CLOSE event fed by its close button and lets a
 * mediator fill the hint texts, the close label and the icon. Any serialized reference that is not
 * assigned is skipped.
 */
using System;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows.GoogleAchievementErrorPopup
{
    public class GoogleAchievementErrorView : BaseWindowView
    {
        public event Action CLOSE
        {
            add { _closeListener.Add(value); }
            remove { _closeListener.Remove(value); }
        }
    
        [SerializeField]
        private Text _hintText1;
        [SerializeField]
        private Text _hintText2;
    
        [SerializeField]
        private Text _closeText;
    
        [SerializeField]
        private Button _closeWindowButton;
        
        [SerializeField] 
        private ImageOverride _icon;
    
        private OneListener _closeListener = new OneListener();
    
        private void Awake()
        {
            if (_closeWindowButton)
            {
                // The listener's Invoke is wired once, in Awake, so subscribers added or removed
                // later through CLOSE are still what the button reaches.
                _closeWindowButton.onClick.AddListener(_closeListener.Invoke);
            }
        }
    
        /// <summary>
        /// Each field is set only if assigned, so a layout missing an element still accepts the
        /// call.
        /// </summary>
        public void SetContent(string hint1, string hint2, string close, AsyncSprite sprite)
        {
            if (_hintText1)
                _hintText1.text = hint1;
        
            if (_hintText2)
                _hintText2.text = hint2;
        
            if (_closeText)
                _closeText.text = close;
            
            if (_icon)
                _icon.SetSprite(sprite);
        }
    }
}
