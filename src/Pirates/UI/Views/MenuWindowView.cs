/*
 * Defines the MenuActionType values and a menu view with one serialized button per value. On
 * enable, each button gets a closure that captures its action type and raises ACTION_BUTTON_CLICK
 * with it, so subscribers such as MenuWindowMediator receive a single event that carries which
 * button was pressed. On disable, every button's runtime listeners are cleared.
 */
using System;
using Common;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
	/// <summary>
	/// Each value is bound to one button in OnEnable and looked up in MenuWindowMediator's handler
	/// map. A value added here without both of these never fires or only logs a not-implemented
	/// error.
	/// </summary>
	public enum MenuActionType
	{
		HowToPlay,
		Help,
		News,
		Settings,

		Profile,
		TopRating,

		Marches,
		Researches,
		Forge,
		Hero,
		Marks,
		Navigator,
		Troops,
		Healing,
		Quests,

		Account,
		Statistic,
		GooglePlay,
	}

	public class MenuWindowView : BaseWindowView
	{

		/// <summary>
		/// Every button below must be assigned in the inspector, because OnEnable and OnDisable
		/// dereference each one without a null check.
		/// </summary>
		[SerializeField]
		private Button _howToPlayButton;

		[SerializeField]
		private Button _helpButton;

		[SerializeField]
		private Button _newsButton;

		[SerializeField]
		private Button _settingsButton;

		[SerializeField]
		private Button _profileButton;

		[SerializeField]
		private Button _topRatingsButton;



		[SerializeField]
		private Button _marchesButton;

		[SerializeField]
		private Button _researchesButton;

		[SerializeField]
		private Button _forgeButton;

		[SerializeField]
		private Button _heroButton;

		[SerializeField]
		private Button _marksButton;

		[SerializeField]
		private Button _navigatorButton;

		[SerializeField]
		private Button _troopsButton;

		[SerializeField]
		private Button _healingButton;

		[SerializeField]
		private Button _questsButton;



		[SerializeField]
		private Button _accountButton;

		[SerializeField]
		private Button _statisticButton;
		
		[SerializeField]
		private Button _googlePlayButton;


		public event Action<MenuActionType> ACTION_BUTTON_CLICK;

		/// <summary>
		/// Returns a new delegate on each call, capturing type; for example, the closure built for
		/// Forge always raises Forge, whatever later calls pass.
		/// </summary>
		private UnityAction ActionButtonClickBinder(MenuActionType type)
		{
			UnityAction a = delegate
			{
				this.ActionButtonClickHandler(type);
			};
			return a;
		}

		private void ActionButtonClickHandler(MenuActionType type)
		{
			this.ACTION_BUTTON_CLICK.SafeInvoke(type);
		}



		protected override void OnEnable()
		{
			base.OnEnable();
			// Each enable adds exactly one closure per button and each disable clears them, so
			// every press raises the event once across enable cycles.
			this._howToPlayButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.HowToPlay));
			this._helpButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Help));
			this._newsButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.News));
			this._settingsButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Settings));
			this._profileButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Profile));
			this._topRatingsButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.TopRating));
			this._marchesButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Marches));
			this._researchesButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Researches));
			this._forgeButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Forge));
			this._heroButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Hero));
			this._marksButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Marks));
			this._navigatorButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Navigator));
			this._troopsButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Troops));
			this._healingButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Healing));
			this._questsButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Quests));
			this._accountButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Account));
			this._statisticButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.Statistic));
			this._googlePlayButton.onClick.AddListener(this.ActionButtonClickBinder(MenuActionType.GooglePlay));
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// Closures from ActionButtonClickBinder cannot be removed one by one, because a
			// freshly built closure never equals the one that was added, so clearing all runtime
			// listeners is how they are detached. Persistent listeners set in the inspector are
			// not affected.
			this._howToPlayButton.onClick.RemoveAllListeners();
			this._helpButton.onClick.RemoveAllListeners();
			this._newsButton.onClick.RemoveAllListeners();
			this._settingsButton.onClick.RemoveAllListeners();
			this._profileButton.onClick.RemoveAllListeners();
			this._topRatingsButton.onClick.RemoveAllListeners();
			this._marchesButton.onClick.RemoveAllListeners();
			this._researchesButton.onClick.RemoveAllListeners();
			this._forgeButton.onClick.RemoveAllListeners();
			this._heroButton.onClick.RemoveAllListeners();
			this._marksButton.onClick.RemoveAllListeners();
			this._navigatorButton.onClick.RemoveAllListeners();
			this._troopsButton.onClick.RemoveAllListeners();
			this._healingButton.onClick.RemoveAllListeners();
			this._questsButton.onClick.RemoveAllListeners();
			this._accountButton.onClick.RemoveAllListeners();
			this._statisticButton.onClick.RemoveAllListeners();
			this._googlePlayButton.onClick.RemoveAllListeners();
		}
	}
}
