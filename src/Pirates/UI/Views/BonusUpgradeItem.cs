/*
 * Shows one requirement entity as a UI row (title, main icon, optional mini icon, button label)
 * and reports button clicks that carry that entity. SetData pushes the entity's fields into the
 * child widgets through the property setters and stores the entity, which ClickHandler later hands
 * to the subscribers added via CLICK. The button handler is attached only while the component is
 * enabled. Every widget accessor skips a missing serialized reference instead of failing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class BonusUpgradeItem : MonoBehaviour, IDisposable {

        /// <summary>
        /// Subscriptions are kept in _clickListener rather than in a delegate field, so add and
        /// remove both go through that object.
        /// </summary>
        public event Action<Pirates.UI.Entity.ItemRequirementEntity> CLICK
        {
            add { _clickListener.Add(value); }
            remove { _clickListener.Remove(value); }
        }


        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private ImageOverride _iconImage;
        [SerializeField]
        private ImageOverride _iconMiniImage;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Text _buttonLabel;


        private OneListener<Pirates.UI.Entity.ItemRequirementEntity> _clickListener = new OneListener<Pirates.UI.Entity.ItemRequirementEntity>();

        internal Button Button
        {
            get { return _button; }
        }

        /// <summary>
        /// UnityEvent accepts the same handler more than once, so pairing this with the removal in
        /// OnDisable keeps one registration per enable cycle; without it a click would fire once
        /// per re-enable.
        /// </summary>
        void OnEnable()
        {
            if (_button != null)
            {
                _button.onClick.AddListener(ClickHandler);
            }
        }

        void OnDisable()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(ClickHandler);
            }
        }




        /// <summary>
        /// Entity is set last and is what clicks report; null data throws at the first line.
        /// </summary>
        public void SetData(Pirates.UI.Entity.ItemRequirementEntity data)
        {
            Title = data.Title;
            IconSprite = data.IconSprite;
            IconMiniSprite = data.IconMiniSprite;
            ShowIconMini = data.ShowIconMini;
            ButtonText = data.ButtonText;

            Entity = data;
        }

        /// <summary>
        /// Entity, ShowIconMini and TitleColor are left as they are, so a later click still reports
        /// the last entity.
        /// </summary>
        public void Dispose()
        {
            Title = string.Empty;
            IconSprite = null;
            IconMiniSprite = null;
            ButtonText = string.Empty;
        }

        public void Destroy()
        {
            // Removes the whole GameObject, not only this component.
            DestroyObject(gameObject);
        }




        public Pirates.UI.Entity.ItemRequirementEntity Entity { get; private set; }

        public AsyncSprite IconSprite
        {
            set
            {
                if (_iconImage != null)
                {
                    _iconImage.SetSprite(value);
                }
            }
        }

        public AsyncSprite IconMiniSprite
        {
            set
            {
                if (_iconMiniImage != null)
                {
                    _iconMiniImage.SetSprite(value);
                }
            }
        }

        public bool ShowIconMini
        {
            get
            {
                // Uses activeSelf, so this reads true even while a parent is inactive.
                return _iconMiniImage != null ? _iconMiniImage.gameObject.activeSelf : false;
            }
            set
            {
                if (_iconMiniImage != null)
                {
                    _iconMiniImage.gameObject.SetActive(value);
                }
            }
        }

        public string Title
        {
            get { return _nameText != null ? _nameText.text : string.Empty; }
            set { if (_nameText != null) _nameText.text = value; }
        }

        public Color TitleColor
        {
            get { return _nameText != null ? _nameText.color : Color.white; }
            set { if (_nameText != null) _nameText.color = value; }
        }

        public string ButtonText
        {
            get { return _buttonLabel != null ? _buttonLabel.text : string.Empty; }
            set { if (_buttonLabel != null) _buttonLabel.text = value; }
        }





        /// <summary>
        /// Before any SetData call, Entity is null and null is passed on.
        /// </summary>
        private void ClickHandler()
        {
            _clickListener.Invoke(Entity);
        }
    }
}
