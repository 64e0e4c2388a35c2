/*
 * Unity view that shows one report bonus as a name and value text pair. SetData copies the
 * entity's strings into the labels, Dispose blanks them for reuse, and Destroy removes the whole
 * GameObject. The property accessors tolerate unassigned labels: reads return empty and writes are
 * ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Pirates.UI.Entity;

using Object = UnityEngine.Object;

namespace Pirates.UI.Views
{
    public class ReportBonusView : MonoBehaviour, IDisposable
    {
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _valueText;
        [SerializeField]
        private Image _iconImage;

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

        /// <summary>
        /// data must be non-null; a null argument throws on the first read.
        /// </summary>
        public void SetData(ReportBonusEntity data)
        {
            Title = data.Title;
            Description = data.Description;
        }

        public void Dispose()
        {
            Title = string.Empty;
            Description = string.Empty;
        }

        public void Destroy()
        {
            Object.DestroyObject(gameObject);
        }
    }
}
