/*
 * Extends the object entry with three additions: a usable or not-usable state that swaps two
 * wrappers, a message text, and a shader switch on the button. It also labels the button from the
 * entity's Apply text, through the hook that ObjView calls while rendering.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.ObjectsWindow
{
    public class MyObjView : ObjView
    {
        [SerializeField] GameObject _notUsedWrapper;
        [SerializeField] GameObject _applyButtonWrapper;

        [SerializeField] Text _message;

        [SerializeField] ShaderSwitcher _shaderSwithcer;

        /// <summary>
        /// Passes the negated flag, so IsButtonEnable = false calls Switch(true).
        /// </summary>
        public bool IsButtonEnable { set
            {
                if (_shaderSwithcer)
                {
                    _shaderSwithcer.Switch(!value);
                }
            } 
        }
        public string Message
        {
            set
            {
                if (_message)
                {
                    _message.text = value;
                }
            }
        }
        /// <summary>
        /// Shows exactly one of the two wrappers: true shows the apply-button wrapper, false the
        /// not-used wrapper.
        /// </summary>
        public bool IsAbleToUse
        {
            set
            {
                if (_notUsedWrapper)
                {
                    _notUsedWrapper.SetActive(!value);
                }
                if (_applyButtonWrapper)
                {
                    _applyButtonWrapper.SetActive(value);
                }
            }
        }

        protected override void SetButtonsLabel()
        {
            if(_buttonText && ObjectWindowEntity)
            {
                _buttonText.text = ObjectWindowEntity.Apply;
            }
        }
    }
}
