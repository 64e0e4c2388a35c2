/*
 * Window view for Google Play services. Its three buttons raise DISCONNECT, CONNECT and
 * ACHIEVEMENT, and it renders a GoogleAchievementEntity. Button wiring happens once, in Awake, by
 * passing each OneListener's Invoke, so later subscribers are reached. SetContent writes the
 * labels and uses the Connected flag to choose between showing the connect wrapper and showing the
 * disconnect, achievement and glow objects. Every serialized reference is checked first and
 * skipped if unassigned.
 */
using System;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class GoogleAchievementView : BaseWindowView
    {
        public event Action DISCONNECT
        {
            add { _disconnectListener.Add(value); }
            remove { _disconnectListener.Remove(value); }
        }
        
        public event Action CONNECT
        {
            add { _connectListener.Add(value); }
            remove { _connectListener.Remove(value); }
        }

        public event Action ACHIEVEMENT
        {
            add { _achievementListener.Add(value); }
            remove { _achievementListener.Remove(value); }
        }

        [SerializeField]
        private Text _hintText;
        
        [SerializeField]
        private Text _disconnectText;
        [SerializeField]
        private Text _connectText;
        [SerializeField]
        private Text _achievementText;
        
        [SerializeField]
        private Button _disconnectButton;
        [SerializeField]
        private Button _connectButton;
        [SerializeField]
        private Button _achievementButton;
    
        [SerializeField]
        private ImageOverride _achievementImage;
        
        [SerializeField]
        private GameObject _disconnectWrapper;
        [SerializeField]
        private GameObject _connectWrapper;
        [SerializeField]
        private GameObject _achievementWrapper;
        [SerializeField]
        private GameObject _connectedGlow;
        
        private OneListener _disconnectListener = new OneListener();
        private OneListener _connectListener = new OneListener();
        private OneListener _achievementListener = new OneListener();
        
    
        private void Awake()
        {
            // Each button is optional; if one is missing, its event is simply never raised.
            if (_disconnectButton)
            {
                _disconnectButton.onClick.AddListener(_disconnectListener.Invoke);
            }
            if (_connectButton)
            {
                _connectButton.onClick.AddListener(_connectListener.Invoke);
            }
            if (_achievementButton)
            {
                _achievementButton.onClick.AddListener(_achievementListener.Invoke);
            }
        }

        /// <summary>
        /// The entity must be non-null, since its fields are read whenever the matching view
        /// element exists.
        /// </summary>
        public void SetContent(GoogleAchievementEntity entity)
        {
            if (_hintText)
                _hintText.text = entity.Hint;
            
            if (_disconnectText)
                _disconnectText.text = entity.Disconnect;
            
            if (_connectText)
                _connectText.text = entity.Connect;
            
            if (_achievementText)
                _achievementText.text = entity.Achievement;
            
            // With Connected true, the disconnect, achievement and glow objects show and connect
            // hides; false gives the reverse, so exactly one of connect or disconnect shows when
            // both wrappers exist.
            if (_disconnectWrapper)
                _disconnectWrapper.SetActive(entity.Connected);
            
            if (_connectWrapper)
                _connectWrapper.SetActive(!entity.Connected);
            
            if (_achievementWrapper)
                _achievementWrapper.SetActive(entity.Connected);
            
            if (_connectedGlow)
                _connectedGlow.SetActive(entity.Connected);

            if (_achievementImage)
            {
                // The icon is set whether or not the account is connected.
                _achievementImage.SetSprite(entity.AchievementIcon);
            }
        }
    }
}
