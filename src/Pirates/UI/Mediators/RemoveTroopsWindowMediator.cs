/*
 * Runs a dialog in which the player picks how many units of one type and level to remove. Mediate
 * initializes the view and subscribes to the slider, the plus/minus counter buttons and the
 * confirm/refuse buttons. ShowEnd then reads the window data and fills texts and the unit panel,
 * starting the selection at the maximum. The slider and the buttons all update _removeCount, which
 * stays between 0 and _maxCount and is mirrored into the slider, the count text and the button
 * shaders. Confirm passes the chosen count to the caller's callback, and UnMediate removes every
 * subscription.
 */
using Injection;
using Pirates.UI.Views;
using UnityEngine.UI;
using UI.Windows;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
    public class RemoveTroopsWindowMediator : Managers.BaseWindowMediator<RemoveTroopsWindowView>
    {
        [Inject]
        private Managers.LocalizationManager _localizationManager;

        [Inject]
        private Records.UnitRecordMap _unitRecordMap;

        [Inject]
        private global::Utilities.ISpriteManager _spriteManager;

        /// <summary>
        /// Assigned only in ShowEnd, so handlers that read it assume the window has already reached
        /// ShowEnd.
        /// </summary>
        private RemoveTroopsWindowData _data;
        /// <summary>
        /// Current selection. The buttons keep it in [0, _maxCount], and the slider is bounded by
        /// its own maxValue.
        /// </summary>
        private int _removeCount;
        private int _maxCount;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            // Sets up the slider's value-changed hook, which is the source of the SLIDER_CHANGE
            // event subscribed next.
            Target.Initialize();
            AddCallBacks();
        }

        public override void UnMediate()
        {
            base.UnMediate();
            RemoveCallBacks();
        }

        public override void ShowEnd()
        {
            base.ShowEnd();
            // A direct cast, so data of any other type throws InvalidCastException here.
            _data = (RemoveTroopsWindowData) Data;
            SetLocalizationValues();
            SetUnitData();
        }

        private void SetUnitData()
        {
            Records.UnitRecord unitRecord = _unitRecordMap.GetById(_data.Id);
            Records.UnitLevelRecord levelRecord = unitRecord.GetLevelInfo(_data.Level);
            Target.PBView.SetUnitName(_localizationManager.Get(levelRecord.name));
            Target.PBView.SetIcon(_spriteManager.GetSprite(levelRecord.prefabInfo));
            // The maximum is set before the value so the slider can take the full count. For
            // MaxCount 5: maxValue 5, slider 5, text "5", _removeCount 5.
            Target.PBView.SetMaxTroopsCount(_data.MaxCount);
            Target.PBView.SetSliderValue(_data.MaxCount);
            Target.PBView.SetSelectTroopsCount(_data.MaxCount);
            _removeCount = _data.MaxCount;
            _maxCount = _data.MaxCount;
        }

        //SliderEvents
        private void OnSliderChange(int count)
        {
            // Skips reports that carry the count already held, such as the forced event after
            // SetMaxTroopsCount.
            if (count != _removeCount)
            {
                _removeCount = count;
                SetSelectUnitCount(_removeCount);
                ValidatePBButtons();
            }
        }

        /// <summary>
        /// Wired to both the END and COUNT events. The count argument is ignored, so each call
        /// moves by exactly one; at 4 of 5 it becomes 5.
        /// </summary>
        private void OnAddButtonClick(int count)
        {
            if (_removeCount < _maxCount)
            {
                _removeCount++;
                SetSelectUnitCount(_removeCount);
                // SetSliderValue stores the value before moving the slider, so the slider's
                // callback sees no change and does not echo SLIDER_CHANGE back.
                Target.PBView.SetSliderValue(_removeCount);
                ValidatePBButtons();
            }
        }
        
        private void OnRemoveButtonClick(int count)
        {
            if (_removeCount > 0)
            {
                _removeCount--;
                SetSelectUnitCount(_removeCount);
                Target.PBView.SetSliderValue(_removeCount);
                ValidatePBButtons();                
            }
        }


        //ButtonEvents
        private void OnConfirmButtonClick()
        {
            // A zero selection closes the window without invoking the callback.
            if (_removeCount > 0)
            {
                _data.RemoveCallback.Invoke(new Common.Data.ItemLevelCount(_data.Id, _data.Level,
                    _removeCount));
            }
            Close(false);
        }
        
        private void OnRefuseButtonClick()
        {
            Close(false);
        }
        
        
        //Setters
        private void SetSelectUnitCount(int count)
        {
            Target.PBView.SetSelectTroopsCount(count);
        }
        
        private void SetLocalizationValues()
        {
            Target.TitleLabel = _localizationManager.Get("unit_heal_delete_up");
            Target.SetDescriptionText(_localizationManager.Get("unit_heal_delete_1"));
            Target.SetWarningText(_localizationManager.Get("unit_heal_delete_2"));
            Target.SetConfirmButtonText(_localizationManager.Get(UIText.OK));
            Target.SetRefuseButtonText(_localizationManager.Get(UIText.NO));
            Target.PBView.SetMaxTroopsText(_localizationManager.Get("max"));
        }
        
        private void AddCallBacks()
        {
            Target.PBView.SLIDER_CHANGE += OnSliderChange;
            Target.PBView.AddButton.END += OnAddButtonClick;
            Target.PBView.AddButton.COUNT += OnAddButtonClick;
            Target.PBView.RemoveButton.END += OnRemoveButtonClick;
            Target.PBView.RemoveButton.COUNT += OnRemoveButtonClick;
            Target.ConfirmButton.onClick.AddListener(OnConfirmButtonClick);
            Target.RefuseButton.onClick.AddListener(OnRefuseButtonClick);
        }
        
        private void RemoveCallBacks()
        {
            Target.PBView.SLIDER_CHANGE -= OnSliderChange;
            Target.PBView.AddButton.END -= OnAddButtonClick;
            Target.PBView.AddButton.COUNT -= OnAddButtonClick;
            Target.PBView.RemoveButton.END -= OnRemoveButtonClick;
            Target.PBView.RemoveButton.COUNT -= OnRemoveButtonClick;
            Target.ConfirmButton.onClick.RemoveListener(OnConfirmButtonClick);
            Target.RefuseButton.onClick.RemoveListener(OnRefuseButtonClick);
        }

        /// <summary>
        /// Passes true to the add switcher when the count is at the maximum and to the remove
        /// switcher when it is at zero. If _maxCount is 0, the first branch wins, so only the add
        /// switcher gets true.
        /// </summary>
        private void ValidatePBButtons()
        {
            if (_removeCount >= _maxCount)
            {
                Target.PBView.AddButtonShaderSwitcher.Switch(true);
                Target.PBView.RemoveButtonShaderSwitcher.Switch(false);
            }
            else if (_removeCount <= 0)
            {
                Target.PBView.AddButtonShaderSwitcher.Switch(false);
                Target.PBView.RemoveButtonShaderSwitcher.Switch(true);
            }
            else
            {
                Target.PBView.AddButtonShaderSwitcher.Switch(false);
                Target.PBView.RemoveButtonShaderSwitcher.Switch(false);
            }
        }
    }
}
