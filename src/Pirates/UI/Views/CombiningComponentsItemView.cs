/*
 * One entry in the combine window's item list: SetData copies a CombiningItemEntity onto the
 * serialized UI parts and Dispose resets them to blank values. The entry keeps Id and Level so a
 * button click can report them to OnItemClik subscribers. Every property setter skips a missing UI
 * reference, and getters fall back to empty text or white.
 */
using Pirates.UI.Entity;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class CombiningComponentsItemView : MonoBehaviour, IDisposable
    {
        [SerializeField]
        private ImageOverride _icon;

        [SerializeField]
        private Image _background;

        [SerializeField]
        private Button _button;

        [SerializeField]
        private Image _glow;

        [SerializeField]
        private Image _glowTop;

        [SerializeField]
        private Text _count;

        [SerializeField]
        private Text _name;

        /// <summary>
        /// Subscribers of OnItemClik; invoked with the stored Id and Level.
        /// </summary>
        private readonly OneListener<int, int> _onItemClik = new OneListener<int, int>();

        public event Action<int, int> OnItemClik
        {
            add { _onItemClik.Add(value); }
            remove { _onItemClik.Remove(value); }
        }

        #region MonoBehaviour

        /// <summary>
        /// The click listener is attached only while enabled, matching its removal in OnDisable.
        /// </summary>
        protected void OnEnable()
        {
            if (_button != null)
                _button.onClick.AddListener(OnItemClick);
        }

        protected void OnDisable()
        {
            if (_button != null)
                _button.onClick.RemoveListener(OnItemClick);
        }

        #endregion

        public void SetData(CombiningItemEntity data)
        {
            Id = data.Id;
            Level = data.Level;
            Count = data.Count;
            Name = data.Name;
            IconSprite = data.IconSprite;
            BackgroundSprite = data.BackgroundSprite;
            Glow = data.Glow;
            // Both glow images take the same color from the entity.
            GlowTop = data.Glow;
        }

        public void Dispose()
        {
            // -1 for Id and Level marks an entry that holds no item.
            Id = -1;
            Level = -1;
            Count = string.Empty;
            Name = string.Empty;
            IconSprite = null;
            BackgroundSprite = null;
            Glow = Color.white;
            GlowTop = Color.white;
        }

        #region properties

        public int Id { get; set; }

        public int Level { get; set; }

        public string Count
        {
            get { return _count != null ? _count.text : string.Empty; }
            set
            {
                if(_count != null)
                    _count.text = value;
            }
        }

        public string Name
        {
            get { return _name != null ? _name.text : string.Empty; }
            set
            {
                if (_name != null)
                    _name.text = value;
            }
        }

        /// <summary>
        /// Write-only; the sprite is handed to the image's SetSprite.
        /// </summary>
        public AsyncSprite IconSprite
        {
            set
            {
                if (_icon != null)
                    _icon.SetSprite(value);
            }
        }

        public AsyncSprite BackgroundSprite
        {
            set
            {
                if(_background != null)
                    _background.SetSprite(value);
            }
        }

        public Color Glow
        {
            get { return _glow != null ? _glow.color : Color.white; }
            set
            {
                if(_glow != null)
                    _glow.color = value;
            }
        }

        public Color GlowTop
        {
            get { return _glowTop != null ? _glowTop.color : Color.white; }
            set
            {
                if (_glowTop != null)
                    _glowTop.color = value;
            }
        }

        #endregion

        #region handlers

        private void OnItemClick()
        {
            _onItemClik.Invoke(Id, Level);
        }

        #endregion
    }
}
