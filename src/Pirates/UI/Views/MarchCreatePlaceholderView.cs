/*
 * Draws one unit row of the march window: add and remove buttons and a slider, each reporting the
 * row's SlotId upward through its own event. Each button tap sends a step of 1; the slider sends
 * its new value as EDIT. Writing Value in code sets a flag that mutes the slider callback, so only
 * user drags raise EDIT. Unity listeners are attached in OnEnable and removed in OnDisable, while
 * Dispose clears the outward subscribers before the parent returns the row to its pool.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class MarchCreatePlaceholderView : MonoBehaviour
    {
        [SerializeField]
        private Button _addButton;

        [SerializeField]
        private Button _removeButton;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _count;

        [SerializeField]
        private ImageOverride _icon;

        [SerializeField]
        private Slider _slider;

        [SerializeField]
        private Text _maxTitle;

        [SerializeField]
        private Text _maxValue;

        private readonly OneListener<int, float> _editListener = new OneListener<int, float>();

        private readonly OneListener<int, float> _removeListener = new OneListener<int, float>();

        private readonly OneListener<int, float> _addListener = new OneListener<int, float>();

        private readonly OneListener<int> _infoListener = new OneListener<int>();

        /// <summary>
        /// True only while the Value setter writes the slider, so OnSliderHandler ignores the
        /// change that write causes.
        /// </summary>
        private bool _stopSlider;

        public event Action<int, float> EDIT
        {
            add
            {
                _editListener.Add(value);
            }
            remove
            {
                _editListener.Remove(value);
            }
        }

        public event Action<int, float> REMOVE
        {
            add
            {
                _removeListener.Add(value);
            }
            remove
            {
                _removeListener.Remove(value);
            }
        }

        public event Action<int, float> ADD
        {
            add
            {
                _addListener.Add(value);
            }
            remove
            {
                _addListener.Remove(value);
            }
        }

        public event Action<int> INFO
        {
            add
            {
                _infoListener.Add(value);
            }
            remove
            {
                _infoListener.Remove(value);
            }
        }

        /// <summary>
        /// Set by the parent to the factory slot index; every event carries it so the parent can
        /// route the action to the right slot.
        /// </summary>
        public int SlotId
        {
            get;
            set;
        }

        public string Title
        {
            get
            {
                return _title.text;
            }
            set
            {
                _title.text = value;
            }
        }

        /// <summary>
        /// Stores the number in the slider and shows it as text. A Unity slider clamps its value to
        /// its range, so the getter can return less than was set while the label still shows the
        /// number as written.
        /// </summary>
        public int Count
        {
            get
            {
                return Value;
            }
            set
            {
                Value = value;

                _count.text = value.ToString();
            }
        }

        public AsyncSprite Icon
        {
            set
            {
                _icon.SetSprite(value);
            }
        }

        public string MaxTitle
        {
            get
            {
                return _maxTitle.text;
            }
            set
            {
                _maxTitle.text = value;
            }
        }

        public string MaxValue
        {
            get
            {
                return _maxValue.text;
            }
            set
            {
                _maxValue.text = value;
            }
        }

        /// <summary>
        /// Truncates the slider's float, so 12.7 reads as 12.
        /// </summary>
        public int Value
        {
            get
            {
                return (int)_slider.value;
            }
            set
            {
                _stopSlider = true;
                _slider.value = value;
                _stopSlider = false;
            }
        }

        public float MaxSliderValue
        {
            get
            {
                return _slider.maxValue;
            }
            set
            {
                _slider.maxValue = value;
            }
        }

        private void OnEnable()
        {
            UIUtils.AddClickListener(_addButton, OnAddHandler);
            UIUtils.AddClickListener(_removeButton, OnRemoveHandler);
            UIUtils.AddValueChangeListener(_slider, OnSliderHandler);
        }

        private void OnDisable()
        {
            UIUtils.RemoveClickListener(_addButton, OnAddHandler);
            UIUtils.RemoveClickListener(_removeButton, OnRemoveHandler);
            UIUtils.RemoveValueChangeListener(_slider, OnSliderHandler);
        }

        private void OnDestroy()
        {
            Dispose();
        }

        /// <summary>
        /// Each tap is a step of 1; the mediator adds it to the slot's current count.
        /// </summary>
        private void OnAddHandler()
        {
            _addListener.Invoke(SlotId, 1);
        }

        private void OnRemoveHandler()
        {
            _removeListener.Invoke(SlotId, 1);
        }

        /// <summary>
        /// Sends the raw float; the window view truncates it to int before passing it on.
        /// </summary>
        private void OnSliderHandler(float value)
        {
            if (_stopSlider)
            {
                return;
            }

            _editListener.Invoke(SlotId, value);
        }

        /// <summary>
        /// Called by the parent before releasing the row to the pool, so a reused row starts with
        /// no subscribers left from its earlier use.
        /// </summary>
        public void Dispose()
        {
            _editListener.RemoveAll();
            _removeListener.RemoveAll();
            _addListener.RemoveAll();
            _infoListener.RemoveAll();
        }
    }
}
