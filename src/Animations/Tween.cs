/*
 * Animates float fields or properties of one target object by reflection, easing each from its
 * value at the first update to a given end value. Reset sets the target and duration and empties
 * the per-member lists, and Animate then adds one member at a time, so Reset must run before any
 * Animate. AdvanceTime adds elapsed time, computes an eased progress, and writes interpolated
 * values back through the cached FieldInfo or PropertyInfo. It also handles start, update, repeat
 * and completion callbacks, reverse phases and repeat delays, then replays any time that overshot
 * the end. A negative current time means a repeat delay is still running.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = System.Object;

namespace Animations
{
    public class Tween : IAnimatable
    {
        /// <summary>
        /// For a non-null member name, Animate appends one entry to each of these lists, and
        /// AdvanceTime reads entry i of each together.
        /// </summary>
        private List<String> _properties;
        private List<FieldInfo> _fieldsInfo;
        private List<PropertyInfo> _propertiesInfo;
        private List<float> _startValues;
        private List<float> _endValues;
        private object _target;

        /// <summary>
        /// Goes from -_repeatDelay or 0 up to _totalTime and is clamped there; values at or below
        /// zero mean waiting.
        /// </summary>
        private float _currentTime;
        private float _totalTime;
        private float _progress;
        private float _delay;
        private float _repeatDelay;

        /// <summary>
        /// 1 plays once, 0 repeats forever, and a value above 1 is decremented at each repeat until
        /// it reaches 1.
        /// </summary>
        private int _repeatCount;
        /// <summary>
        /// Stays -1 until the first positive time, then counts cycles; when _reverse is set, odd
        /// cycles play backwards.
        /// </summary>
        private int _currentCycle;

        private bool _reverse;
        private bool _roundToInt;

        private string _transitionName;
        private TransitionFunction _transitionFunction;

        private Type _type;
        private Action _onStart;
        private Action _onUpdate;
        private Action _onRepeat;
        private Action _onComplete;

        /// <summary>
        /// Reset runs only when both a target and a time are given; otherwise it must be called
        /// before Animate, because the lists are still null.
        /// </summary>
        public Tween(object target = null, float time = float.NaN, string transition = null)
        {
            if (target != null && float.IsNaN(time) == false) Reset(target, time, transition);
        }

        public Tween Reset(object target, float time, string transition = null)
        {
            _target = target;
            _currentTime = 0;
            // The floor keeps the ratio in AdvanceTime from dividing by zero; a time of 0 becomes
            // 0.0001.
            _totalTime = Mathf.Max(0.0001f, time);
            _progress = 0;
            _delay = _repeatDelay = 0;
            _repeatCount = 1;
            _currentCycle = -1;
            _type = _target.GetType();
            Transition = transition;

            // Clearing instead of reallocating lets a reused Tween keep its lists.
            if (_properties != null)
                _properties.Clear();
            else _properties = new List<String>();

            if (_startValues != null)
                _startValues.Clear();
            else
                _startValues = new List<float>();

            if (_endValues != null)
                _endValues.Clear();
            else
                _endValues = new List<float>();

            if (_fieldsInfo != null)
                _fieldsInfo.Clear();
            else
                _fieldsInfo = new List<FieldInfo>();

            if (_propertiesInfo != null)
                _propertiesInfo.Clear();
            else
                _propertiesInfo = new List<PropertyInfo>();

            return this;
        }

        /// <summary>
        /// A field takes precedence over a property of the same name, and the result is NaN when
        /// neither was found; the unboxing cast needs the member to hold a float.
        /// </summary>
        private float GetMemberValue(int index)
        {
            float result = float.NaN;

            FieldInfo field = _fieldsInfo[index];
            if (field != null)
            {
                result = (float)field.GetValue(_target);
            }
            else
            {
                PropertyInfo property = _propertiesInfo[index];
                if (property != null)
                {
                    result = (float)property.GetValue(_target, null);
                }
            }

            return result;
        }

        private void SetMemeberValue(int index, float value)
        {
            FieldInfo field = _fieldsInfo[index];
            if (field != null)
            {
                field.SetValue(_target, value);
                return;
            }

            PropertyInfo property = _propertiesInfo[index];
            if (property != null)
            {
                property.SetValue(_target, value, null);
            }
        }

        public void AdvanceTime(float time)
        {
            // Stops on a zero step or on a single-play tween that has already reached its end.
            if (time == 0 || (_repeatCount == 1 && _currentTime == _totalTime)) return;

            int i;
            float previousTime = _currentTime;
            float restTime      = _totalTime - _currentTime;
            // Example: total 1, current 0.8, step 0.5 gives rest 0.2 and carry 0.3, which is
            // replayed at the end after a repeat has reset the time.
            float carryOverTime = time > restTime ? time - restTime : 0f;
            _currentTime += time;

            if (_currentTime <= 0) return; // the delay is not over yet

            if (_currentTime > _totalTime) _currentTime = _totalTime;

            // onStart fires once, on the first call that moves the time above zero.
            if (_currentCycle < 0 && previousTime <= 0 && _currentTime > 0)
            {
                _currentCycle++;
                if (_onStart != null) _onStart();
            }

            float ratio = _currentTime / _totalTime;
            // On a reverse phase the eased value is taken at 1 - ratio, so the members go back
            // from the end value to the start value.
            bool isReversePhase = _reverse && (_currentCycle % 2 == 1);
            int numProperties = _startValues.Count;
            _progress = isReversePhase ? _transitionFunction(1.0f - ratio) : _transitionFunction(ratio);

            for (i = 0; i < numProperties; ++i)
            {
                // Start values are captured at the first update, not in Animate, so they reflect
                // the member's value when the motion begins.
                if (Single.IsNaN(_startValues[i]) && _properties != null)
                    _startValues[i] = GetMemberValue(i);

                float startValue = _startValues[i];
                float endValue = _endValues[i];
                float delta = endValue - startValue;
                float newValue   = startValue + _progress * delta;

                if (_roundToInt) newValue = Mathf.Round(newValue);
                SetMemeberValue(i, newValue);
            }

            if (_onUpdate != null) _onUpdate();

            // Reaching the end in this call either starts the next cycle after the repeat delay
            // or, on the final cycle, reports completion.
            if (previousTime < _totalTime && _currentTime >= _totalTime)
            {
                if (_repeatCount == 0 || _repeatCount > 1)
                {
                    _currentTime  = -_repeatDelay;
                    _currentCycle++;
                    if (_repeatCount > 1) _repeatCount--;
                    if (_onRepeat != null) _onRepeat();
                }
                else if (_onComplete != null)
                {
                    _onComplete();
                }
            }

            // For a single play that just finished, the recursive call returns at once through the
            // first check.
            if (carryOverTime != 0) AdvanceTime(carryOverTime);
        }

        public void Animate(string property, float endValue)
        {
            if (_target == null) return; // don't animate null object

            _properties.Add(property);
            _startValues.Add(float.NaN);
            _endValues.Add(endValue);
            if (property != null) _fieldsInfo.Add(_type.GetField(property, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance));
            if (property != null) _propertiesInfo.Add(_type.GetProperty(property, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance));
        }

        public string Transition
        {
            get { return _transitionName; }
            set
            {
                _transitionName = value;
                // A null or unknown name falls back to the linear transition.
                _transitionFunction = Transitions.GetTransition(value) ?? Transitions.GetTransition("linear");
            }
        }

        public TransitionFunction  TransitionFunction
        {
            get { return _transitionFunction; }

            set
            {
                _transitionFunction = value;
                _transitionName = "custom";
            }
        }

        public float TotalTime
        {
            get { return _totalTime; }
        }

        public float CurrentTime
        {
            get { return _currentTime; }
        }

        public bool IsComplete
        {
            // A tween with repeat count 0 never reports complete.
            get { return _currentTime >= _totalTime && _repeatCount == 1; }
        }

        public float Progress
        {
            get { return _progress; }
        }

        public int RepeatCount
        {
            get { return _repeatCount; }
            set { _repeatCount = value; }
        }

        public float RepeatDelay
        {
            get { return _repeatDelay; }
            set { _repeatDelay = value; }
        }

        public bool Reverse
        {
            get { return _reverse; }
            set { _reverse = value; }
        }

        public bool RoundToInt
        {
            get { return _roundToInt; }
            set { _roundToInt = value; }
        }
    }
}
