/*
 * View for the materials popup with three buttons: chests, quests and a bottom close button. Each
 * button forwards its clicks to a OneListener exposed as ON_CHESTS_CLICK, ON_QUESTS_CLICK or
 * ON_CLOSE_CLICK. String and Boolean properties write straight into serialized Text components or
 * toggle game objects, and every accessor tolerates an unassigned reference by returning
 * String.Empty or false and ignoring writes. Button handlers are attached in OnEnable and detached
 * in OnDisable, so clicks reach subscribers only while the view is enabled.
 */
namespace Pirates.UI.Views
{
	using System;
	using Common;
	using Pirates.UI.WindowsData;
	using UnityEngine;
	using UnityEngine.UI;

	public class MaterialsPopupView : BaseWindowView
	{
		[SerializeField]
		private Text _firstText;

		[SerializeField]
		private Text _secondText;

		[SerializeField]
		private Button _chestsButton;

		[SerializeField]
		private Text _chestsButtonText;

		[SerializeField]
		private Button _questsButton;

		[SerializeField]
		private Text _questsButtonText;

		[SerializeField]
		private Button _bottomCloseButton;

		[SerializeField]
		private Text _closeButtonText;

		private ConfirmationWindowData _data;

		/// <summary>
		/// Subscribers are stored here rather than on the buttons, so a mediator can subscribe
		/// before the view is enabled and stays subscribed across enable cycles.
		/// </summary>
		private readonly OneListener _onChestsClick = new OneListener();
		private readonly OneListener _onQuestsClick = new OneListener();
		private readonly OneListener _onCloseClick = new OneListener();

		public event Action ON_CHESTS_CLICK
		{
			add
			{
				this._onChestsClick.Add(value);
			}
			remove
			{
				this._onChestsClick.Remove(value);
			}
		}

		public event Action ON_QUESTS_CLICK
		{
			add
			{
				this._onQuestsClick.Add(value);
			}
			remove
			{
				this._onQuestsClick.Remove(value);
			}
		}

		public event Action ON_CLOSE_CLICK
		{
			add
			{
				this._onCloseClick.Add(value);
			}
			remove
			{
				this._onCloseClick.Remove(value);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (this._chestsButton != null)
			{
				this._chestsButton.onClick.AddListener(this.OnChestsHandler);
			}
			if (this._questsButton != null)
			{
				this._questsButton.onClick.AddListener(this.OnQuestsHandler);
			}
			if (this._bottomCloseButton != null)
			{
				this._bottomCloseButton.onClick.AddListener(this.OnCloseHandler);
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (this._chestsButton != null)
			{
				// RemoveListener finds the handler added in OnEnable because delegates built from
				// the same instance method on the same object compare equal.
				this._chestsButton.onClick.RemoveListener(this.OnChestsHandler);
			}
			if (this._questsButton != null)
			{
				this._questsButton.onClick.RemoveListener(this.OnQuestsHandler);
			}
			if (this._bottomCloseButton != null)
			{
				this._bottomCloseButton.onClick.RemoveListener(this.OnCloseHandler);
			}
		}

		public String ChestsButtonText
		{
			get
			{
				if (this._chestsButtonText != null)
				{
					return this._chestsButtonText.text;
				}
				return String.Empty;
			}
			set
			{
				if (this._chestsButtonText != null)
				{
					this._chestsButtonText.text = value;
				}
			}
		}

		public String QuestsButtonText
		{
			get
			{
				if (this._questsButtonText != null)
				{
					return this._questsButtonText.text;
				}
				return String.Empty;
			}
			set
			{
				if (this._questsButtonText != null)
				{
					this._questsButtonText.text = value;
				}
			}
		}

		public String CloseButtonText
		{
			get
			{
				if (this._closeButtonText != null)
				{
					return this._closeButtonText.text;
				}
				return String.Empty;
			}
			set
			{
				if (this._closeButtonText != null)
				{
					this._closeButtonText.text = value;
				}
			}
		}

		/// <summary>
		/// The chests description lives in _firstText and the quests description in _secondText.
		/// </summary>
		public String ChestsDescription
		{
			get
			{
				if (this._firstText != null)
				{
					return this._firstText.text;
				}
				return String.Empty;
			}
			set
			{
				if (this._firstText != null)
				{
					this._firstText.text = value;
				}
			}
		}

		public String QuestsDescription
		{
			get
			{
				if (this._secondText != null)
				{
					return this._secondText.text;
				}
				return String.Empty;
			}
			set
			{
				if (this._secondText != null)
				{
					this._secondText.text = value;
				}
			}
		}

		/// <summary>
		/// Description visibility uses the Text's parent object, so the whole description block
		/// hides, not only the label; activeSelf ignores whether ancestors are active.
		/// </summary>
		public Boolean ShowQuestsDescription
		{
			get
			{
				if (this._secondText != null)
				{
					return this._secondText.transform.parent.gameObject.activeSelf;
				}
				return false;
			}
			set
			{
				if (this._secondText != null)
				{
					this._secondText.transform.parent.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// This property is set-only; unlike ShowQuestsDescription it has no getter.
		/// </summary>
		public Boolean ShowChestsDescription
		{
			set
			{
				if (this._firstText != null)
				{
					this._firstText.transform.parent.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// Button visibility toggles the Button's own game object; for example, after setting
		/// ShowQuestsButton to false its getter returns false through activeSelf.
		/// </summary>
		public Boolean ShowQuestsButton
		{
			get
			{
				if (this._questsButton != null)
				{
					return this._questsButton.gameObject.activeSelf;
				}
				return false;
			}
			set
			{
				if (this._questsButton != null)
				{
					this._questsButton.gameObject.SetActive(value);
				}
			}
		}

		public Boolean ShowChestsButton
		{
			get
			{
				if (this._chestsButton != null)
				{
					return this._chestsButton.gameObject.activeSelf;
				}
				return false;
			}
			set
			{
				if (this._chestsButton != null)
				{
					this._chestsButton.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// Each handler fires its own OneListener, which reaches whatever the mediator subscribed.
		/// </summary>
		private void OnCloseHandler()
		{
			this._onCloseClick.Invoke();
		}

		private void OnQuestsHandler()
		{
			this._onQuestsClick.Invoke();
		}

		private void OnChestsHandler()
		{
			this._onChestsClick.Invoke();
		}
	}
}
