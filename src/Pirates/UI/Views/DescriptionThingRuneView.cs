/*
 * Displays one rune cell and reports clicks on its main button and its icon button, each carrying
 * the entity last passed to SetData. Listeners on the two Unity buttons are added in OnEnable and
 * removed in OnDisable, so clicks are forwarded only while the object is active. Subscribers
 * attach through the OnClick and OnInfoClick events, which are backed by OneListener instances.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Pirates.UI.Components;
using Pirates.UI.Entity;

using Utilities;

namespace Pirates.UI.Views
{
    public class DescriptionThingRuneView : MonoBehaviour
    {
        [SerializeField] private Text _title;
        [SerializeField] private ImageOverride _image;
        [SerializeField] private Image _background;
        [SerializeField] private Button _button;
        [SerializeField] private Button _btnIcon;
        [SerializeField] private Text _buttonLabel;
        [SerializeField] private GameObject _lockIcon;
        [SerializeField] private GameObject _addIcon;

        [SerializeField] private ShaderSwitcher _shaderSwitcher;
        [SerializeField] private DescriptionThingRuneEntity _data;

        private readonly OneListener<DescriptionThingRuneEntity> _onClick = new OneListener<DescriptionThingRuneEntity>();
        private readonly OneListener<DescriptionThingRuneEntity> _onInfoClickListener = new OneListener<DescriptionThingRuneEntity>();

        public event Action<DescriptionThingRuneEntity> OnClick
        {
            add { _onClick.Add(value); }
            remove { _onClick.Remove(value); }
        }

        public event Action<DescriptionThingRuneEntity> OnInfoClick
        {
            add { _onInfoClickListener.Add(value); }
            remove { _onInfoClickListener.Remove(value); }
        }

        protected void OnEnable()
        {
            _button.onClick.AddListener(OnClickHandler);
            _btnIcon.onClick.AddListener(OnInfoClickHandler);
        }

        protected void OnDisable()
        {
            _button.onClick.RemoveListener(OnClickHandler);
            _btnIcon.onClick.RemoveListener(OnInfoClickHandler);
        }

        public void SetData(DescriptionThingRuneEntity data)
        {
            // Stored so both click handlers pass back the entity this view was last given.
            _data = data;
            _title.text = data.Title;
            _button.gameObject.SetActive(data.ButtonEnabled);
            _btnIcon.enabled = data.ButtonEnabled;
            _buttonLabel.text = data.ButtonText;
            // The rune image shows only for an unlocked cell that holds a rune with a sprite; the
            // add icon shows only for an empty unlocked cell.
            _image.enabled = !data.Locked && data.HasRune && data.IconSprite != null;
            _image.SetSprite(data.IconSprite);
            _background.SetSprite(data.BackgroundSprite);
            _background.GetComponent<ShaderSwitcher>().Switch(data.Locked);
            _title.color = data.TitleColor;
            _lockIcon.SetActive(data.Locked);
            _addIcon.SetActive(!data.HasRune && !data.Locked);
            // Closed cells hide the whole object, which also runs OnDisable and removes the button
            // listeners.
            gameObject.SetActive(data.CellState != CellState.Closed);
        }

        private void OnClickHandler()
        {
            _onClick.Invoke(_data);
        }

        private void OnInfoClickHandler()
        {
            _onInfoClickListener.Invoke(_data);
        }
    }
}
