/*
 * A single craft-requirement row with an icon, a label, optional info and plus buttons, and a
 * cross/check pair showing whether a condition is met. Button clicks are forwarded as events
 * carrying the row's type; the handlers are attached in OnEnable and detached in OnDisable.
 * Condition state only takes effect while HasCondition is true. Dispose removes all event
 * subscribers.
 */
using System;
using System.Collections.Generic;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public class CraftItemCharacteristic : MonoBehaviour
    {
        [SerializeField] private              Int32                    _id;
        [SerializeField] private              Int32                    _type;
        [SerializeField] private              ImageOverride            _icon;
        [SerializeField] private              Text                     _labelName;
        [SerializeField] private              Image                    _iconCross;
        [SerializeField] private              Image                    _iconCheck;
        
        [SerializeField] private              Button                   _buttonInfo;
        [SerializeField] private              Button                   _buttonIPlus;

        /// <summary>
        /// The stored condition result; it is reported and shown only while HasCondition is true.
        /// </summary>
        private                               Boolean                  _conditionDone = false;

        /// <summary>
        /// Backing stores for OnClickInfo and OnClickPlus, invoked from the button handlers.
        /// </summary>
        private readonly                      OneListener<Int32>       _onClickInfo      = new OneListener<Int32>();
        private readonly                      OneListener<Int32>       _onClickPlus      = new OneListener<Int32>();
        
        #region EVENTS

        public event Action<Int32> OnClickInfo
        {
            add { _onClickInfo.Add(value); }
            remove { _onClickInfo.Remove(value); }
        }
        public event Action<Int32> OnClickPlus
        {
            add { _onClickPlus.Add(value); }
            remove { _onClickPlus.Remove(value); }
        }
        #endregion EVENTS
        
        #region INIT

        private void OnEnable()
        {
            if (_buttonInfo != null)
            {
                _buttonInfo.onClick.AddListener(OnClickInfoHandler);
            }
            if (_buttonIPlus != null)
            {
                _buttonIPlus.onClick.AddListener(OnClickPlusHandler);
            }
        }
        private void OnDisable()
        {
            if (_buttonInfo != null)
            {
                _buttonInfo.onClick.RemoveListener(OnClickInfoHandler);
            }
            if (_buttonIPlus != null)
            {
                _buttonIPlus.onClick.RemoveListener(OnClickPlusHandler);
            }
        }
        #endregion Init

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

        /// <summary>
        /// Write-only; the sprite is dropped when no icon is assigned.
        /// </summary>
        public AsyncSprite Image
        {
            set
            {
                if (_icon != null)
                {
                    _icon.SetSprite(value);
                }
            }
        }
        public String Label
        {
            // There is no null check here, so a missing _labelName throws.
            get { return _labelName.text; }
            set { _labelName.text = value; }
        }
        
        /// <summary>
        /// HasCondition must be set before ConditionDone. While it is false, ConditionDone writes
        /// are discarded and the icons are left untouched.
        /// </summary>
        public Boolean HasCondition { get; set; }
        public Boolean ConditionDone
        {
            // Reads false whenever there is no condition, even if an earlier value stored true.
            get { return HasCondition ? _conditionDone : false; }
            set
            {
                if (HasCondition)
                {
                    _conditionDone = value;
                    SetConditionIcon();
                }
                
            }
        }

        public Boolean AnableInfoButton
        {
            // Reads false when the button is missing; the setter shows or hides the button's
            // GameObject.
            get { return  _buttonInfo != null ?  _buttonInfo.gameObject.activeSelf : false; }
            set { if(_buttonInfo != null) _buttonInfo.gameObject.SetActive(value); }
        }
        public Boolean AnablePlusButton
        {
            get { return  _buttonIPlus != null ?  _buttonIPlus.gameObject.activeSelf : false; }
            set { if(_buttonIPlus != null) _buttonIPlus.gameObject.SetActive(value); }
        }
        #endregion PROPERTIES
        
        #region PRIVATE METHODS

        private void OnClickInfoHandler()
        {
            // Both buttons send the row's type, not its id.
            _onClickInfo.Invoke(_type);
        }
        private void OnClickPlusHandler()
        {
            _onClickPlus.Invoke(_type);
        }

        /// <summary>
        /// When both icons are assigned, exactly one is shown: check if done, cross otherwise.
        /// </summary>
        private void SetConditionIcon()
        {
            if (_iconCross != null)
            {
                _iconCross.gameObject.SetActive(!_conditionDone);
            }
            if (_iconCheck != null)
            {
                _iconCheck.gameObject.SetActive(_conditionDone);
            }
        }
        #endregion

        #region INIT

        /// <summary>
        /// Only the event subscribers are cleared; the button listeners stay until OnDisable.
        /// </summary>
        public void Dispose()
        {
            _onClickInfo.RemoveAll();
            _onClickPlus.RemoveAll();
        }
        #endregion INIT
    }
}
