/*
 * Base for a characteristics table row. It holds a serialized id and type, a title Text, and an
 * info-click event that subclasses raise. Dispose only clears the title text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Object = UnityEngine.Object;

namespace Pirates.UI.Views
{
    public class CharacteristicsTableBaseItemView : MonoBehaviour, IDisposable
    {
        #region FIELDS

        [SerializeField]             protected Int32              _id;
        [SerializeField]             protected Int32              _type;
        [SerializeField]             protected Text               _title;
        
        /// <summary>
        /// Backing store for OnClickInfo; subclasses invoke it with the row's type.
        /// </summary>
        protected readonly OneListener<Int32>   _onClickInfo       = new OneListener<Int32>();
        
        public event Action<Int32>               OnClickInfo
        {
            add => _onClickInfo.Add(value);
            remove => _onClickInfo.Remove(value);
        }
        
        public String Title
        {
            // Unlike Dispose, Title does not check for a missing _title, so using it without one
            // assigned throws.
            get{ return _title.text; }
            set {  _title.text =  value; }
        }
     
        
        #endregion FIELDS
        
        #region INIT
        public void Dispose()
        {

            if (_title != null)
            {
                _title.text = String.Empty;
            }
        }
        #endregion INIT
        
        #region PROPERTIES
        public Int32 Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public Int32 Type
        {
            get { return _type; }
            set { _type = value; }
        }
        #endregion PROPERTIES
        
    }
    
}
