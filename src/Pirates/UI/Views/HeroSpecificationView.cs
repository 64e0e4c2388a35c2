/*
 * Shows one buff row. SetData stores a HeroWindowBuffEntity, writes its actor type name and
 * formatted value to the labels, and passes its buff id through BuffId, which also updates the id
 * label. A click on the info button then raises OnInfoButtonClick with the stored entity. The
 * button listener is attached in Awake and removed in OnDestroy. Dispose blanks the name, value
 * and type but keeps the stored entity and buff id.
 */
using Pirates.UI.Entity;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class HeroSpecificationView : MonoBehaviour, IDisposable
    {
        #region Private members

        private int _buffId;
        private int _type;
                
        /// <summary>
        /// The entity an info click sends. It is null until SetData receives one that passes its
        /// check.
        /// </summary>
        private HeroWindowBuffEntity _data;

        private readonly OneListener<HeroWindowBuffEntity> _infoButtonClick = new OneListener<HeroWindowBuffEntity>();

        #endregion

        #region Editor properties

        [SerializeField]
        private int _index;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _valueText;

        [SerializeField]
        private Button _infoButton;
        
        [SerializeField]
        private Image _backGroundImage;

        [SerializeField]
        private Text _idLabel;

        #endregion

        #region Public / Outside christ(new) delegates

        public event Action<HeroWindowBuffEntity> OnInfoButtonClick
        {
            add
            {
                _infoButtonClick.Add(value);
            }
            remove
            {
                _infoButtonClick.Remove(value);
            }
        }

        #endregion

        #region Public members

        public int BuffId
        {
            get
            {
                return _buffId;
            }
            set
            {
                // Also mirrors the id into the id label when one is assigned.
                _buffId = value;

                if (_idLabel)
                {
                    _idLabel.text = value.ToString();
                }
            }
        }

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }

        public int Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public string Name
        {
            get
            {
                if (_nameText)
                {
                    return _nameText.text;
                }

                return null;
            }

            set
            {
                if (_nameText)
                {
                    _nameText.text = value;
                }
            }
        }

        public string Value
        {
            get
            {
                if (_valueText)
                {
                    return _valueText.text;
                }

                return null;
            }
            set
            {
                if (_valueText)
                {
                    _valueText.text = value;
                }
            }
        }

        public Button InfoButton
        {
            get
            {
                return _infoButton;
            }
        }

        #endregion

        #region Unity methods

        private void Awake()
        {
            if (_infoButton != null)
            {
                _infoButton.onClick.AddListener(OnClickInfoButton);
            }
        }

        private void OnDestroy()
        {
            if (_infoButton != null)
            {
                _infoButton.onClick.RemoveListener(OnClickInfoButton);
            }
        }

        #endregion

        #region Public methods

        public void SetData(HeroWindowBuffEntity data)
        {
            // An entity that tests false leaves the labels and the stored entity exactly as they
            // were.
            if (!data)
            {
                return;
            }

            _data = data;

            // Writes the labels directly rather than through Name and Value, with the same effect.
            if (_nameText)
            {
                _nameText.text = data.ActorTypeName;
            }

            BuffId = data.BuffID;

            if (_valueText)
            {
                _valueText.text = data.FormatedValue;
            }
        }

        /// <summary>
        /// _data and _buffId are left alone, so an info click after Dispose still sends the
        /// previous entity, and the id label keeps its text.
        /// </summary>
        public void Dispose()
        {
            _type = -1;
            Name = string.Empty;
            Value = string.Empty;
        }

        #endregion

        #region Private methods

        private void OnClickInfoButton()
        {
            _infoButtonClick.Invoke(_data);
        }

        #endregion
    }
}
