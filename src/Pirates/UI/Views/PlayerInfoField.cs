/*
 * One labelled value row of the player info window. Its key comes from its localized label, and
 * the mediator's data map is looked up by that key. Setting Value to null hides the row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    [ExecuteInEditMode]
    public sealed class PlayerInfoField : MonoBehaviour
    {
        #region Editor

        [SerializeField]
        private LocalizedField _txtLocalizedField;

        [SerializeField]
        private Text _txtValue;

        #endregion

        #region Public Members

        public string Key
        {
            get { return _txtLocalizedField.Key; }
        }

        public object Value
        {
            set
            {
                // Null hides the whole row and anything else shows it; the text is only written
                // for non-null values, so a hidden row keeps its old text.
                gameObject.SetActive(null != value);

                if (null == value) return;

                _txtValue.text = value.ToString();
            }
        }

        #endregion

        #region Unity

        /// <summary>
        /// Because of ExecuteInEditMode this also runs in the editor. References left empty are
        /// found from children: the first LocalizedField, and the first direct child named "Text -
        /// Percent" or "Text - Count".
        /// </summary>
        private void Awake()
        {
            if (null == _txtLocalizedField)
                _txtLocalizedField = GetComponentInChildren<LocalizedField>();

            if (null == _txtValue)
            {
                foreach (Transform child in transform)
                {
                    if (child.name.Equals("Text - Percent") || child.name.Equals("Text - Count"))
                    {
                        _txtValue = child.GetComponent<Text>();
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
