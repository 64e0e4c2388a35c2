/*
 * A Unity component that shows one row of a report unit list through three serialized Text fields
 * holding a title and two values. SetData copies those values from an entity, Dispose blanks all
 * three without destroying anything, and Destroy removes the whole GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

using Pirates.UI.Entity;

using System;

namespace Pirates.UI.Views
{
    public class ReportUnitListItemView : MonoBehaviour
        , IDisposable
    {
        #region Fields

        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _valueFirst;
        [SerializeField]
        private Text _valueSecond;

        #endregion // Fields

        #region Methods

        /// <summary>
        /// Writes through the guarded properties below, so a Text left unassigned in the inspector
        /// is skipped; a null data argument throws.
        /// </summary>
        public void SetData(ReportUnitListItemEntity data)
        {
            Title = data.Title;
            ValueFirst = data.ValueFirst;
            ValueSecond = data.ValueSecond;
        }

        public void Dispose()
        {
            Title = string.Empty;
            ValueFirst = string.Empty;
            ValueSecond = string.Empty;
        }

        public void Destroy()
        {
            // Unity's Object.Destroy is deferred to the end of the current frame, so the row still
            // exists until then.
            Destroy(gameObject);
        }

        #endregion // Methods

        #region Properties

        /// <summary>
        /// With no Text assigned, the setter does nothing and the getter returns an empty string
        /// instead of throwing.
        /// </summary>
        public string Title
        {
            get { return (_title != null) ? _title.text : string.Empty; }
            set { if (_title != null) _title.text = value; } 
        }

        public string ValueFirst
        {
            get {return (_valueFirst != null) ? _valueFirst.text : string.Empty;}
            set { if (_valueFirst != null) _valueFirst.text = value; }
        }

        public string ValueSecond
        {
            get {return (_valueSecond != null) ? _valueSecond.text : string.Empty;}
            set { if (_valueSecond != null) _valueSecond.text = value; }
        }

        #endregion // Properties
    }
}
