/*
 * An add-button variant of the queue item whose image button raises ADD_CLICK. The parameterless
 * Initialize is an overload next to the base one, and only it hooks the image button. Each call
 * adds another click listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Records;

namespace Pirates.UI.Views
{

    public class GarrisonQueueEmptyItemView : GarrisonQueueItemView
    {
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Button _imageButton;
        private readonly OneListener _onAddClick = new OneListener();
        public event Action ADD_CLICK
        {
            add { _onAddClick.Add(value); }
            remove { _onAddClick.Remove(value); }
        }
        public void Initialize()
        {
            _imageButton.onClick.AddListener(OnClick);
        }
        private void OnClick()
        {
            _onAddClick.Invoke();
        }
    }
}
