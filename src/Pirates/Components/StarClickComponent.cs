/*
 * A single clickable star. Initialize hooks the button so that each click raises STAR_CLICK with
 * this star's Id, and StarImage exposes the image that StarsComponent shows or hides. Until
 * Initialize is called, clicks raise nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Components
{
    public class StarClickComponent : MonoBehaviour
    {
        [SerializeField] private Button _starButton;
        [SerializeField] private Image _starImage;
        
        /// <summary>
        /// Id is the value sent with every click, and StarsComponent treats it as the number of
        /// stars to light.
        /// </summary>
        public int Id;
		
        private readonly OneListener<int> _onStarClick = new OneListener<int>();
        
        public event Action<int> STAR_CLICK
        {
            add { _onStarClick.Add(value); }
            remove { _onStarClick.Remove(value); }
        }
        
        public void Initialize()
        {
            if (_starButton != null)
                _starButton.onClick.AddListener(OnStarClick);
        }

        public Image StarImage
        {
            get { return _starImage; }
        }

        private void OnStarClick()
        {
            _onStarClick.Invoke(Id);
        }
    }
}
