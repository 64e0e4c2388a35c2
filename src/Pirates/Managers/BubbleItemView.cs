/*
 * One button in the bubble menu: it shows a label and reports its stored id through CLICK when
 * pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Managers
{
    public class BubbleItemView : MonoBehaviour
    {
        [SerializeField] private Button _buttonComponent;
        [SerializeField] private Text _buttonText;
        private string _id;
        private string _text;

        private RectTransform _buttonRectTransform;
        private readonly OneListener<string> _onClick = new OneListener<string>();

        public event Action<string> CLICK
        {
            add { _onClick.Add(value); }
            remove { _onClick.Remove(value); }
        }

        /// <summary>
        /// Each call adds another listener to the button, and BubbleComponentView calls this only
        /// for newly created copies.
        /// </summary>
        public void Initialize()
        {
            _buttonComponent.onClick.AddListener(OnClick);
            _buttonRectTransform = _buttonComponent.GetComponent<RectTransform>();
        }

        public void SetData(string id, string text)
        {
            _id = id;
            _buttonText.text = text;
        }

        private void OnClick()
        {
            _onClick.Invoke(_id);
            // The button's scale is reset to one after each click.
            _buttonRectTransform.localScale = Vector3.one;
        }
    }
}
