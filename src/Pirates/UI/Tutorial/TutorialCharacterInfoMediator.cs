/*
 * Reveals a tutorial character's message one letter at a time, like a typewriter. ShowText resets
 * the reveal state and calls Show, which subscribes TimerOnTick to the injected timer. Each tick
 * that comes at least kFrequency seconds after the last one reveals one more character. Once the
 * whole message is visible, the handler unsubscribes itself and raises TEXT_SHOWED through the
 * one-shot listener. ForceShowText and Hide also stop the ticking, but neither raises the event.
 */
using System;
using Injection;
using Managers;
using MVC.Unity;
using Pirates.Managers;
using UnityEngine;

namespace Pirates.UI.Tutorial
{
    /// <summary>
    /// Медиатор кастомного окна.
    /// Все взаимодействие с ним лучше проводить из кода туториала.
    /// </summary>
    public sealed class TutorialCharacterInfoMediator : TutorialMediator<TutorialCharacterInfoView>
    {
        #region Text process part

        [Inject]
        private TimerManager _timer;

        /// <summary>
        /// {0} is the visible prefix and {1} is the rest of the message in a fully transparent
        /// colour, so hidden letters still take up space and line wrapping does not shift as
        /// letters appear.
        /// </summary>
        private const string kFormat = "{0}<color=#00000000>{1}</color>";
        /// <summary>
        /// Minimum gap in seconds between reveal steps; at most one character is revealed per timer
        /// tick, so slow ticks slow the reveal.
        /// </summary>
        private const float kFrequency = 0.015f;

        private string _message;
        /// <summary>
        /// Count of characters already revealed.
        /// </summary>
        private int _index;
        /// <summary>
        /// Earliest Time.time at which the next character may appear; resetting it to 0 makes the
        /// first tick act at once.
        /// </summary>
        private float _endTime;
        private readonly OneListener _textShowedListener = new OneListener();

        public event Action TEXT_SHOWED
        {
            add { _textShowedListener.Add(value); }
            remove { _textShowedListener.Remove(value); }
        }

        public TutorialCharacterInfoMediator()
            : base(false)
        {
        }

        public void ShowText(string message, string btnLabel, int direction, int index)
        {
            // CharacterIndex is 1-based and also selects which Text TxtDescription returns below,
            // so it must be set before that property is read.
            Target.CharacterIndex = index;
            // A direction of -1 mirrors the window horizontally; the description gets the same x
            // scale on the next lines.
            Target.transform.localScale = new Vector3(direction, 1.0f, 1.0f);
            Target.TxtDescription.rectTransform.pivot = new Vector2(0.5f, 1);
            Target.TxtDescription.transform.localScale = new Vector3(direction, 1.0f, 1.0f);

            _index = 0;
            _endTime = 0.0f;

            // The action button is shown only when a label is given.
            Target.BtnAction.gameObject.SetActive(!string.IsNullOrEmpty(btnLabel));
            Target.BtnAction.text = btnLabel;

            _message = message;
            Target.TxtDescription.text = string.Empty;
            Show();
        }
		public override void Mediate(object value)
		{
			base.Mediate(value);
			// Registers the button under its link key; the base UnMediate unlinks it again.
			LinkUIKey(UILinkKey.TutorialCharacterInfoView_BtnAction, Target.BtnAction);
		}
        public override void Show()
        {
            base.Show();
            _timer.TICK += TimerOnTick;
        }

        public override void Hide()
        {
            base.Hide();
            _timer.TICK -= TimerOnTick;
        }

        private void TimerOnTick()
        {
            if (Time.time < _endTime)
                return;

            _endTime = Time.time + kFrequency;

            // The comparison uses the value before the increment. For "abc", ticks show 1, 2 and 3
            // letters, and the fourth tick sees 3 >= 3 and finishes.
            if (_index++ >= _message.Length)
            {
                _timer.TICK -= TimerOnTick;
                _textShowedListener.SafeInvoke();
                return;
            }

            // Math.Max keeps the remainder length from going negative.
            Target.TxtDescription.text = string.Format(kFormat, _message.Substring(0, _index), _message.Substring(_index, Math.Max(_message.Length - _index, 0)));
        }

        /// <summary>
        /// Stops the reveal and replaces the text at once without raising TEXT_SHOWED.
        /// </summary>
        public void ForceShowText(string description)
        {
            _timer.TICK -= TimerOnTick;
            Target.TxtDescription.text = description;
        }

        #endregion
    }
}
