/*
 * Runs the clan rotation window, which has incoming, sent and rotation tabs, each handled by its
 * own IClanTabMediator. Mediate builds the three tab mediators over the view's panels, injects and
 * initializes them, and listens for tab selection; UnMediate disposes them. ShowStart localizes
 * the labels and opens the tab named by the window data. It also keeps the count bubble on the
 * incoming tab in step with ClanManager's request list, and for a clan status of 1 it forces the
 * rotation tab and hides the tab strip.
 */
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;
using System.Collections.Generic;
using Pirates.Net.Summary;

namespace Pirates.UI.Windows
{
    public class ClanRotationWindowMediator : BaseWindowMediator<ClanRotationWindowView>
    {
        [Inject]
        private IInject _inject;
        [Inject]
        private LocalizationManager _localization;
        [Inject]
        private PlayerInfo _playerInfo;
        [Inject]
        private ClanManager _clanManager;

        /// <summary>
        /// One mediator per tab id; SetTab indexes the map directly, so every id passed in must be
        /// one of the three keys added in Mediate.
        /// </summary>
        private Dictionary<ClanRotationTabId, IClanTabMediator> _containers = new Dictionary<ClanRotationTabId, IClanTabMediator>();
        private ClanRotationTabId _currentTab = ClanRotationTabId.INBOX;

        public ClanRotationWindowMediator() { }

        public override void Mediate(object value)
        {
            _containers.Add(ClanRotationTabId.INBOX, new ClanRotationInboxMediator(Target.InboxView));
            _containers.Add(ClanRotationTabId.SENDED, new ClanRotationSendedMediator(Target.SendedView));
            _containers.Add(ClanRotationTabId.ROTATION, new ClanRotationTabMediator(Target.RotationsView));

            foreach (KeyValuePair<ClanRotationTabId, IClanTabMediator> pair in _containers)
            {
                _inject.Inject(pair.Value);
                pair.Value.Initialize();
            }

            Target.SELECT_TAB += SelectTabHandler;

            base.Mediate(value);
        }

        public override void UnMediate()
        {
            Target.SELECT_TAB -= SelectTabHandler;

            foreach (KeyValuePair<ClanRotationTabId, IClanTabMediator> pair in _containers)
            {
                pair.Value.Dispose();
            }

            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();

            Target.TitleLabel = _localization.Get("clan_rotation");

            string inboxText = _localization.Get("post_in");
            string sendedText = _localization.Get("post_out");
            string rotationText = _localization.Get("rotation");
            Target.SetLocalizations(inboxText, sendedText, rotationText);

            // The data's tab is opened first, and with status 1 the rotation tab then replaces it,
            // so that status always ends on ROTATION.
            bool onlyRotation = _playerInfo.ClanStatus == 1;
            ClanRotationWindowData data = Data as ClanRotationWindowData;
            if (data != null)
            {
                SetActiveTab(data.TabId);
            }
            else
            {
                SetActiveTab(_currentTab);
            }

            if (onlyRotation)
            {
                SetActiveTab(ClanRotationTabId.ROTATION);
            }

            Target.SetOnlyRotation(onlyRotation);

            _clanManager.CLANS_REQUESTS += OnUpdateRotationInboxBubble;
            _clanManager.CLAN_REQUEST += OnUpdateRotationInboxBubble;
            _clanManager.REMOVE_REQUEST += OnUpdateRotationInboxBubble;

            UpdateRotationInboxBubble();
        }

        public override void HideStart()
        {
            base.HideStart();

            _clanManager.CLANS_REQUESTS -= OnUpdateRotationInboxBubble;
            _clanManager.CLAN_REQUEST -= OnUpdateRotationInboxBubble;
            _clanManager.REMOVE_REQUEST -= OnUpdateRotationInboxBubble;
        }

        /// <summary>
        /// Hides the old tab only when it differs, then shows the new one. Going from INBOX to
        /// SENDED calls inbox Hide and sent Show and sets _currentTab to SENDED; choosing INBOX
        /// while on INBOX calls Show without a Hide.
        /// </summary>
        public void SetTab(ClanRotationTabId id)
        {
            if (id != _currentTab)
            {
                _containers[_currentTab].Hide();
            }

            _containers[id].Show();

            _currentTab = id;
        }

        /// <summary>
        /// When the view switches a toggle on, the toggle's change event raises SELECT_TAB and
        /// SelectTabHandler calls SetTab. When the toggle is missing or already on, SetTabId
        /// returns false and SetTab is called directly, so the tab is shown in both cases.
        /// </summary>
        public void SetActiveTab(ClanRotationTabId id)
        {
            if (!Target.SetTabId(id))
            {
                SetTab(id);
            }
        }

        private void UpdateRotationInboxBubble()
        {
            Target.UpdateRotationInboxBubble(_clanManager.ClanRequests.Count);
        }

        private void OnUpdateRotationInboxBubble()
        {
            UpdateRotationInboxBubble();
        }

        /// <summary>
        /// The overloads match the differing event signatures; each ignores its argument and
        /// recounts the requests.
        /// </summary>
        private void OnUpdateRotationInboxBubble(ClanRequestSummary request)
        {
            UpdateRotationInboxBubble();
        }

        private void OnUpdateRotationInboxBubble(int index)
        {
            UpdateRotationInboxBubble();
        }

        private void SelectTabHandler(ClanRotationTabId tabId)
        {
            SetTab(tabId);
        }
    }
}
