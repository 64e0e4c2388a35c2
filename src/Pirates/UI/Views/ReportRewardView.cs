/*
 * Unity view for one reward row in a report: icon and optional background sprites, name and value
 * text, and cross and check markers. SetData applies a ReportRewardEntity field by field, and
 * Dispose clears the same fields so a pooled row shows nothing stale. Destroy removes the
 * GameObject. Each accessor does nothing when its serialized reference is unassigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Pirates.UI.Entity;

using Object = UnityEngine.Object;

namespace Pirates.UI.Views
{
    public class ReportRewardView : MonoBehaviour, IDisposable
    {
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _valueText;
        [SerializeField]
        private ImageOverride _iconImage;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private GameObject _iconCross;
        [SerializeField]
        private GameObject _iconCheck;


        public AsyncSprite IconSprite
        {
            set { if (_iconImage != null) AsyncImageUtils.SetSprite(_iconImage, value); }
        }

        /// <summary>
        /// Write-only; the sprite is loaded through AsyncImageUtils, while ShowBackground
        /// separately controls whether the image object is active.
        /// </summary>
        public AsyncSprite Background
        {
            set { if (_background != null) AsyncImageUtils.SetSprite(_background, value); }
        }

        public string Title
        {
            get { return _nameText == null ? string.Empty : _nameText.text; }
            set { if (_nameText != null) _nameText.text = value; }
        }

        public string Description
        {
            get { return _valueText == null ? string.Empty : _valueText.text; }
            set { if (_valueText != null) _valueText.text = value; }
        }

        public bool ShowBackground
        {
            get { return _background != null && _background.gameObject.activeSelf; }
            set { if (_background != null) _background.gameObject.SetActive(value); }
        }

        /// <summary>
        /// ShowCross and ShowCheck are independent GameObject toggles; nothing here stops both or
        /// neither from showing, which depends on the entity.
        /// </summary>
        public bool ShowCross
        {
            get { return _iconCross != null && _iconCross.activeSelf; }
            set { if (_iconCross != null) _iconCross.SetActive(value); }
        }

        public bool ShowCheck
        {
            get { return _iconCheck != null && _iconCheck.activeSelf; }
            set { if (_iconCheck != null) _iconCheck.SetActive(value); }
        }

        /// <summary>
        /// The background sprite is assigned before its visibility is toggled, so a hidden
        /// background still receives the new sprite. data must be non-null.
        /// </summary>
        public void SetData(ReportRewardEntity data)
        {
            IconSprite = data.IconSprite;
            Background = data.Background;
            ShowBackground = data.ShowBackground;
            Title = data.Title;
            Description = data.Description;
            ShowCross = data.ShowCross;
            ShowCheck = data.ShowCheck;
        }


        public void Dispose()
        {
            IconSprite = null;
            Background = null;
            ShowBackground = false;
            Title = string.Empty;
            Description = string.Empty;
            ShowCross = false;
            ShowCheck = false;
        }

        public void Destroy()
        {
            Object.DestroyObject(gameObject);
        }
    }
}
