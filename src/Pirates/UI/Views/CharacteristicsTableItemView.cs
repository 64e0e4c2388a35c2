/*
 * Three row variants built on the base table row. The info row has indexed text cells and an info
 * button that raises the base click event with the row's type. The title row adds a second title.
 * The plain row fills indexed text cells, one at a time or from a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    #region  CharacteristicsTableItemInfoView
    public class CharacteristicsTableItemInfoView : CharacteristicsTableBaseItemView
    {
        #region FIELDS
        [SerializeField] private Text[] _textValues;
        [SerializeField] private Button _buttonInfo;
        #endregion FIELDS
        
        #region INIT

        private void OnEnable()
        {
            // The button is wired on enable and unwired on disable, so clicks only reach listeners
            // while the row is active.
            UIUtils.AddClickListener(_buttonInfo, OnClickInfoHandler);
        }

        private void OnDisable()
        {
            UIUtils.RemoveClickListener(_buttonInfo, OnClickInfoHandler);
        }
        #endregion Init
        
        #region PROPERTIES
        public void SetTextValue(Int32 id,String text)
        {
            // Indices outside either end of the array, and empty cells, are ignored without error.
            if (id < _textValues.Length&&id>=0)
            {
                var textValue = _textValues[id];
                if (textValue != null)
                {
                    textValue.text = text;
                }
            }
        }

        public Boolean EnableInfo
        {
            get { return _buttonInfo != null ? _buttonInfo.gameObject.activeSelf: false; }
            set { if(_buttonInfo != null) _buttonInfo.gameObject.SetActive(value); }
        }
        #endregion PROPERTIES
        
        #region PRIVATE METHODS
        private void OnClickInfoHandler()
        {
            // Sends the row's type, not its id.
            _onClickInfo.Invoke(_type);
        }
        #endregion
    }
    #endregion CharacteristicsTableItemInfoView

    #region  CharacteristicsTableItemTitleView
    public class CharacteristicsTableItemTitleView : CharacteristicsTableBaseItemView
    {
        #region FIELDS
        [SerializeField]             protected Text _secondTitle;
        #endregion FIELDS
        #region PROPERTIES
        public String SecondTitle
        {
            get{ return _secondTitle.text; }
            set {  _secondTitle.text =  value; }
        }
        #endregion PROPERTIES
        
        #region INIT
        /// <summary>
        /// This hides the base Dispose rather than overriding it. It runs only when called through
        /// a CharacteristicsTableItemTitleView reference; calls through the base type or
        /// IDisposable clear just the title.
        /// </summary>
        public void Dispose()
        {
            base.Dispose();
            if (_secondTitle != null)
            {
                _secondTitle.text = String.Empty;
            }
        }
        #endregion INIT
    }
    #endregion CharacteristicsTableItemTitleView

    #region  CharacteristicsTableItemView
    public class CharacteristicsTableItemView : CharacteristicsTableBaseItemView
    {
        #region FIELDS
        [SerializeField] private Text[] _textValues;
        #endregion FIELDS

        #region PROPERTIES
        public void SetTextValue(Int32 id,String text)
        {
            // A negative id passes this check, but ElementAtOrDefault then returns null, so
            // nothing is written.
            if (id < _textValues.Length)
            {
                var textValue = _textValues.ElementAtOrDefault(id);
                if (textValue != null)
                {
                    textValue.text = text;
                }
            }
        }
        
        /// <summary>
        /// For each key k that has a cell, the cell receives the value stored under k+1. When k+1
        /// is absent, TryGetValue resets value to null. For example, {0:"a", 1:"b"} gives cell 0
        /// "b" and cell 1 null.
        /// </summary>
        public void SetValues(Dictionary<Int32,String> values )
        {
            foreach (var pair in values)
            {
                var textValue = _textValues.ElementAtOrDefault(pair.Key);
                if (textValue != null)
                {
                    var value = String.Empty;
                    values.TryGetValue(pair.Key+1, out value);
                    textValue.text = value;
                }
            }
        }

        #endregion PROPERTIES
    }
    #endregion CharacteristicsTableItemView

}
