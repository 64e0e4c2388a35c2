/*
 * Text-labelled button that uses its serialized or found Button for all click wiring and mirrors
 * its own enable state onto that Button. Awake finds the Button and the Text on this object or its
 * children, and null text is stored as empty.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	[ExecuteInEditMode()]
	public class ButtonLabel : ButtonBehaviour
	{
		[SerializeField]
		Button _button;
		
		[SerializeField]
		Text _text;

        public Color TextColor
        {
            get
            {
                return _text.color;
            }
            internal set
            {
                _text.color = value;
            }
        }

		protected override Button Button { get { return this._button; } }

		void OnEnable()
		{
			if (null != this._button)
			{
				// Awake runs before this, so a Button found there is already available.
				this._button.enabled = true;
			}
		}

		protected override void OnDisable()
		{
			// The animation reset runs before the Button is switched off.
			base.OnDisable();

			if (null != this._button)
			{
				this._button.enabled = false;
			}
		}

		void Awake()
		{
			if (this._button == null)
				this._button = this.GetComponent<Button>();
			if (this._button == null)
				this._button = this.GetComponentInChildren<Button>(true);

			if (this._text == null)
				this._text = this.GetComponent<Text>();
			if (this._text == null)
				this._text = this.GetComponentInChildren<Text>(true);

			this._text.SetLayoutDirty();
		}

		public string text
		{
			get { return this._text.text; }
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				this._text.text = value;
			}
		}

		public Button.ButtonClickedEvent onClick
		{
			get { return this._button.onClick; }
		}
	}
}
