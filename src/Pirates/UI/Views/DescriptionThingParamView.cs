/*
 * Displays one title/value row with an optional icon, used for the bonus rows of the description
 * window. Every property checks its serialized reference first, so a prefab lacking a Text or
 * ImageOverride skips that part: getters return null or false and setters do nothing.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Pirates.UI.Entity;
using Utilities;

namespace Pirates.UI.Views
{
    public class DescriptionThingParamView : MonoBehaviour, IDisposable
    {
        [SerializeField] private Text _title;
        [SerializeField] private Text _value;
        [SerializeField] private ImageOverride _validImage;

        public void SetData(DescriptionThingParamEntity data)
        {
            Title = data.Title;
            Value = data.Value;
            IconSprite = data.IconSprite;
            // The icon object is shown only when a sprite is supplied.
            ShowIcon = data.IconSprite != null;
        }

        /// <summary>
        /// Resets the row to empty text and a hidden icon with no sprite without destroying it;
        /// Destroy removes the whole game object instead.
        /// </summary>
        public void Dispose()
        {
            Title = string.Empty;
            Value = string.Empty;
            IconSprite = null;
            ShowIcon = false;
        }

        public void Destroy()
        {
            GameObject.DestroyObject(gameObject);
        }

        #region properties
        public string Title
        {
            get
            {
                if(_title != null)
                {
                    return _title.text;
                }

                return null;
            }
            set
            {
                if(_title != null)
                {
                    _title.text = value;
                }
            }
        }

        public string Value
        {
            get
            {
                if(_value != null)
                {
                    return _value.text;
                }

                return null;
            }
            set
            {
                if(_value != null)
                {
                    _value.text = value;
                }
            }
        }

        public bool ShowIcon
        {
            get
            {
                if(_validImage != null)
                {
                    return _validImage.gameObject.activeSelf;
                }

                return false;
            }
            set
            {
                if(_validImage != null)
                {
                    _validImage.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Write-only; visibility is controlled separately through ShowIcon.
        /// </summary>
        public AsyncSprite IconSprite
        {
            set
            {
                if(_validImage != null)
                {
                    _validImage.SetSprite(value);
                }
            }
        }
        #endregion
    }
}
