/*
 * Connects the open-chests popup view to the OpenChestData it is shown with. It subscribes to the
 * view's two button events while mediating and fills the view's text on show. Each button closes
 * the window and then runs the matching callback from the data.
 */
using Injection;
using Pirates.Managers;
using Net;
using UnityEngine.UI;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators {

	public class OpenChestsPopUpMediator : BaseWindowMediator<OpenChestsPopUpView> {

		#region Inject
		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private ThingsManager _thingsManager;
		[Inject]
		private ServerRequest _serverRequest;
		#endregion

		private OpenChestData _data;

		#region Mediator

		/// <summary>
		/// Events are subscribed only when a target view exists, and UnMediate removes them the
		/// same way.
		/// </summary>
		public override void Mediate (object value) {
			base.Mediate (value);
			if (Target == null) {
				return;
			}
			Target.OnOneItemClick += OnOneItemClick;
			Target.OnAllItemClick += OnAllItemClick;
		}

		public override void UnMediate () {
			base.UnMediate ();
			if (Target == null) {
				return;
			}
			Target.OnOneItemClick -= OnOneItemClick;
			Target.OnAllItemClick -= OnAllItemClick;
		}

        #endregion

        #region BaseWindowMediator
        public override void ShowStart()
        {
            base.ShowStart();
            // Data of any other type leaves the view's text untouched.
            _data = Data as OpenChestData;
            if(_data == null)
            {
                return;
            }
            if (Target != null)
            {
                Target.LocalizationManager = _localizationManager;
                Target.SetContent(_data.Quantity);
            }
        }

        public override void HideEnd()
        {
            base.HideEnd();
        }
        #endregion

        #region Listener

        /// <summary>
        /// The window is closed before the callback runs, and a missing callback is skipped.
        /// </summary>
        private void OnAllItemClick () {
			Close (false);
			if (_data != null && _data.OnUseAllItem != null) {
				_data.OnUseAllItem ();
			}
		}

		private void OnOneItemClick () {
			Close (false);
			if (_data != null && _data.OnUseOneItem != null) {
				_data.OnUseOneItem ();
			}
		}
		#endregion
	}
}
