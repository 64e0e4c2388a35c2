/*
 * Info tab of the account window. It exposes its four upgrade-info containers and the
 * moving-new-user container and text through read-only properties, as IInfoUpgradeView asks. Its
 * enable and disable hooks are empty, so it registers no listeners of its own, and whatever fills
 * these parts works through the properties.
 */
using UnityEngine;
using Core;
using Pirates.UI.Models;
using UnityEngine.UI;
using Pirates.UI.Mediators;

namespace Pirates.UI.Views
{
	public sealed class InfoAccountTabView : AccountTabView, IInfoUpgradeView
	{
		[SerializeField]
		private InfoUpgradeTopContainerView _topContainerView;
		[SerializeField]
		private InfoUpgradeConditionalContainerView _conditionalContainerView;
		[SerializeField]
		private InfoUpgradeParametersContainerView _parametersContainerView;
		[SerializeField]
		private InfoUpgradeChangeTypeContainerView _changeTypeContainerView;
		[SerializeField]
		private GameObject _movingNewUserContainer;
		[SerializeField]
		private Text _movingNewUserText;

		public InfoUpgradeTopContainerView TopContainerView
		{
			get { return _topContainerView; }
		}

		public InfoUpgradeConditionalContainerView ConditionalContainerView
		{
			get { return _conditionalContainerView; }
		}

		public InfoUpgradeParametersContainerView ParametersContainerView
		{
			get { return _parametersContainerView; }
		}

		public InfoUpgradeChangeTypeContainerView ChangeTypeContainerView
		{
			get { return _changeTypeContainerView; }
		}

		/// <summary>
		/// The property names are spelled differently from the fields they return; callers use the
		/// property names as they stand.
		/// </summary>
		public GameObject MovinNewUserContainer
		{
			get { return _movingNewUserContainer; }
		}

		public Text MovinNewUserText
		{
			get { return _movingNewUserText; }
		}

		/// <summary>
		/// Empty overrides satisfy the abstract hooks of AccountTabView.
		/// </summary>
		protected override void OnEnable()
		{
		}

		protected override void OnDisable()
		{
		}
	}
}
