/*
 * Auth windows for linking the game base to an external account and for recovering it from one.
 * AuthBaseWindowView is shared by three mediators and shows a hint, a title and a pooled list of
 * clickable rows. Rows are either plain link rows (AuthItemView) or service rows
 * (AuthItemServiceView) that also show a service name, a status hint and a link button hidden once
 * authorized. Each row reports a click with its entity id through CLICK, and the view re-raises it
 * as LINK. Each mediator builds its entity list with fixed ids and maps those ids back to an
 * action in its LINK handler. AuthSelectServiceMediator also rebuilds its list whenever
 * LinkedPlatformManager reports a link change while the window is shown.
 */
using Integration;
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.Types;
using Pirates.UI.Views;
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Windows
{
    /// <summary>
    /// The view keeps two separate row pools under the same container, one per SetContent overload,
    /// so plain link rows and service rows are never mixed in one pool.
    /// </summary>
    public class AuthBaseWindowView : BaseWindowView
    {
        [SerializeField]
        UnityEngine.UI.Text _hintText;
        [SerializeField]
        UnityEngine.UI.Text _linkTitleText;
        [SerializeField]
        Transform _containerTransform;
        [SerializeField]
        GameObject _linkPrefab;
        [SerializeField]
        GameObject _servicePrefab;

        /// <summary>
        /// Collects LINK subscribers; every pooled row's CLICK feeds into it through ClickHandler.
        /// </summary>
        OneListener<int> _linkListener = new OneListener<int>();
        /// <summary>
        /// Rows are created on demand and kept for reuse. _list holds plain link rows and
        /// _listSelect holds service rows.
        /// </summary>
        List<AuthItemView> _list = new List<AuthItemView>();
        List<AuthItemServiceView> _listSelect = new List<AuthItemServiceView>();

        public event Action<int> LINK
        {
            add
            {
                _linkListener.Add(value);
            }
            remove
            {
                _linkListener.Remove(value);
            }
        }

        public void SetContent(AuthWindowEntity entity)
        {
            if (_hintText)
            {
                _hintText.text = entity.Hint;
            }

            if (_linkTitleText)
            {
                _linkTitleText.text = entity.LinkTitle;
            }

            // Rows beyond the new entry count are hidden, not destroyed. With five pooled rows and
            // three entries, rows 3 and 4 are deactivated and rows 0 to 2 are reused.
            for (int i = entity.List.Count; i < _list.Count; i++)
            {
                _list[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < entity.List.Count; i++)
            {
                // A row is instantiated only when the pool is shorter than the entry list, and
                // ClickHandler is attached at creation only, so reused rows are never subscribed
                // twice.
                if (_list.Count <= i)
                {
                    GameObject item = GameObject.Instantiate(_linkPrefab);
                    // Passing false as the second argument keeps the prefab's local transform
                    // values under the container instead of preserving its world position.
                    item.transform.SetParent(_containerTransform, false);
                    _list.Add(item.GetComponent<AuthItemView>());
                    _list[i].CLICK += ClickHandler;
                }

                _list[i].gameObject.SetActive(true);
                _list[i].SetContent(entity.List[i]);
            }
        }

        public void SetContent(AuthSelectWindowEntity entity)
        {
            if (_hintText)
            {
                _hintText.text = entity.Hint;
            }

            if (_linkTitleText)
            {
                _linkTitleText.text = entity.LinkTitle;
            }

            for (int i = entity.List.Count; i < _listSelect.Count; i++)
            {
                _listSelect[i].gameObject.SetActive(false);
            }

            // Same pooling as the link overload, but with the service prefab. Because both the row
            // and the entry have service types here, the SetContent call resolves to
            // AuthItemServiceView's own overload.
            for (int i = 0; i < entity.List.Count; i++)
            {
                if (_listSelect.Count <= i)
                {
                    GameObject item = GameObject.Instantiate(_servicePrefab);
                    item.transform.SetParent(_containerTransform, false);
                    _listSelect.Add(item.GetComponent<AuthItemServiceView>());
                    _listSelect[i].CLICK += ClickHandler;
                }

                _listSelect[i].gameObject.SetActive(true);
                _listSelect[i].SetContent(entity.List[i]);
            }
        }

        /// <summary>
        /// Forwards the clicked row's id unchanged, so mediators see the same ids they placed in
        /// their entities.
        /// </summary>
        void ClickHandler(int id)
        {
            _linkListener.Invoke(id);
        }
    }

    /// <summary>
    /// One row's data. Id is what the row sends back on click and is the key the mediators switch
    /// on.
    /// </summary>
    public class AuthItemEnity
    {
        public int Id;
        public string LinkText;
        public AsyncSprite Icon;

        public AuthItemEnity()
        { 

        }

        public AuthItemEnity(int id, string linkText, AsyncSprite icon)
        {
            this.Id = id;
            this.LinkText = linkText;
            this.Icon = icon;
        }

    }

    /// <summary>
    /// Extends the row data for service rows: Authorized hides the link button, and StatusHint and
    /// ServiceName fill extra labels.
    /// </summary>
    public class AuthItemServiceEntity : AuthItemEnity
    {
        public bool Authorized;
        public string StatusHint;
        public string ServiceName;

        public AuthItemServiceEntity() {
            
        }
    }

    /// <summary>
    /// Adds the service name, status hint and link-button visibility on top of the base row
    /// content.
    /// </summary>
    public class AuthItemServiceView : AuthItemView
    {
        [SerializeField]
        UnityEngine.UI.Text _serviceNameText;
        [SerializeField]
        UnityEngine.UI.Text _statusHintText;
        [SerializeField]
        GameObject _statusHintObject;
        [SerializeField]
        GameObject _linkButtonObject;

        /// <summary>
        /// This is an overload rather than an override: the id, icon and link text are set through
        /// the base method first, then the service fields are applied.
        /// </summary>
        public void SetContent(AuthItemServiceEntity entity) {
            base.SetContent(entity);
            if (_serviceNameText) {
                _serviceNameText.text = entity.ServiceName;
            }
            if (_statusHintText)
            {
                _statusHintText.text = entity.StatusHint;
            }

            // An authorized service hides its link button; an unauthorized one shows it.
            if (_linkButtonObject) {
                _linkButtonObject.SetActive(!entity.Authorized);
            }
        }
    }

    /// <summary>
    /// Base row view. It stores the entity id on SetContent and raises CLICK with that id when its
    /// button is pressed.
    /// </summary>
    public class AuthItemView : MonoBehaviour
    {
        [SerializeField]
        protected UnityEngine.UI.ImageOverride _iconImage;
        [SerializeField]
        protected UnityEngine.UI.Text _linkText;
        [SerializeField]
        protected UnityEngine.UI.Button _linkButton;
        /// <summary>
        /// Set by SetContent. A click before any content is assigned reports the default of 0.
        /// </summary>
        protected int _id;

        OneListener<int> _clickListener = new OneListener<int>();

        public event Action<int> CLICK
        {
            add
            {
                _clickListener.Add(value);
            }
            remove
            {
                _clickListener.Remove(value);
            }
        }

        /// <summary>
        /// The button is wired once per row instance in Awake. Rows without a button never raise
        /// CLICK.
        /// </summary>
        protected virtual void Awake()
        {
            if (_linkButton) {
                _linkButton.onClick.AddListener(ClickHandler);
            }
        }

        public virtual void SetContent(AuthItemEnity entity)
        {
            _id = entity.Id;
            if (_iconImage)
            {
                _iconImage.SetSprite(entity.Icon);
            }

            if (_linkText) {
                _linkText.text = entity.LinkText;
            }
        }

        protected virtual void ClickHandler() {
            _clickListener.Invoke(_id);
        }
    }

    /// <summary>
    /// Entry window that offers save, recover and Google Play actions. Each action opens another
    /// window when its row is clicked.
    /// </summary>
    public class AuthLinkRecoveryWindowMediator : BaseWindowMediator<AuthBaseWindowView> {
        [global::Injection.Inject]
        LocalizationManager _localization;
        [global::Injection.Inject]
        global::Utilities.ISpriteManager _spriteManager;

        /// <summary>
        /// These ids are placed on the row entities in ShowStart and matched in LinkHandler, so
        /// both must use the same constants.
        /// </summary>
        const int SAVE = 1;
        const int RECOVERY = 2;
        const int GOOGLEPLAY = 3;

        public AuthLinkRecoveryWindowMediator() : base() {
        
        }

        /// <summary>
        /// LINK is subscribed for the whole mediation and removed in UnMediate before the base
        /// teardown.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.LINK += LinkHandler;
        }

        public override void UnMediate()
        {
            Target.LINK -= LinkHandler;
            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();
            Target.TitleLabel = _localization.Get("recovery_save");
            AuthWindowEntity entity = new AuthWindowEntity();
            entity.Hint = _localization.Get("link_base_hint");
            entity.LinkTitle = _localization.Get("link_base_action");

            List<AuthItemEnity> listEntity = new List<AuthItemEnity>();
            entity.List = listEntity;
            // Rows appear in this order: save, recovery, then Google Play.
            listEntity.Add(new AuthItemEnity(SAVE, _localization.Get("save_base"), _spriteManager.GetSprite("snap_base")));
            listEntity.Add(new AuthItemEnity(RECOVERY, _localization.Get("recovery_base"), _spriteManager.GetSprite("snap_recovery_base")));
            listEntity.Add(new AuthItemEnity(GOOGLEPLAY, _localization.Get("google_play"), _spriteManager.GetSprite("snap_google_play")));

            Target.SetContent(entity);
        }

        /// <summary>
        /// Any id other than the three constants is ignored.
        /// </summary>
        void LinkHandler(int id) {
            if (id == SAVE)
            {
                // The save and recovery windows are opened with a PathWindow that names
                // AUTH_LINK_RECOVERY, while the Google achievements window gets this mediator as
                // its third argument.
                _windowManager.Open(WindowId.AUTH_SELECT_SERVICE, null, new PathWindow(WindowId.AUTH_LINK_RECOVERY, null));
            }
            else if (id == RECOVERY)
            {
                _windowManager.Open(WindowId.AUTH_RECOVERY_SELECT_SERVICE, null, new PathWindow(WindowId.AUTH_LINK_RECOVERY, null));
            }
            else if (id == GOOGLEPLAY)
            {
                _windowManager.Open(WindowId.GOOGLE_ACHIEVEMENT, null, this);
            }
        }
    }

    /// <summary>
    /// Lists Facebook and the platform game service for recovering an existing base. A click starts
    /// authentication with the RECOVERY target.
    /// </summary>
    public class AuthRecoverySelectServiceMediator : BaseWindowMediator<AuthBaseWindowView>
    {
        [global::Injection.Inject]
        LocalizationManager _localization;
        [global::Injection.Inject]
        global::Utilities.ISpriteManager _spriteManager;
        [global::Injection.Inject]
        FacebookServiceManager _facebookServiceManager;
        [global::Injection.Inject]
        PlayServiceManager _playServiceManager;

        const int FACEBOOK = 1;
        const int PLAY_SERVICE = 2;

        public AuthRecoverySelectServiceMediator() : base() {

        }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.LINK += RecoveryHandler;
        }

        public override void UnMediate()
        {
            Target.LINK -= RecoveryHandler;
            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();
            SetContent();
        }

        void SetContent() {
            Target.TitleLabel = _localization.Get("recovery");
            AuthSelectWindowEntity entity = new AuthSelectWindowEntity();
            entity.Hint = _localization.Get("recovery_base_hint");
            entity.LinkTitle = _localization.Get("recovery_base_services");

            List<AuthItemServiceEntity> listEntity = new List<AuthItemServiceEntity>();
            entity.List = listEntity;

            AuthItemServiceEntity itemFacebook = new AuthItemServiceEntity();
            itemFacebook.Id = FACEBOOK;
            // Recovery rows are never marked authorized, so their link buttons stay visible, and
            // no StatusHint is set for them.
            itemFacebook.Authorized = false;
            itemFacebook.ServiceName = _localization.Get("facebook");
            itemFacebook.LinkText = _localization.Get("service_recover");
            itemFacebook.Icon = _spriteManager.GetSprite("snap_facebook");
            listEntity.Add(itemFacebook);

            AuthItemServiceEntity itemPlayService = new AuthItemServiceEntity();
            itemPlayService.Id = PLAY_SERVICE;
            itemPlayService.Authorized = false;
            // The service row depends on the running platform: Google Play on Android and Game
            // Center on iPhone. Any other platform gets the "unknown" name and no icon.
            if (Application.platform == RuntimePlatform.Android)
            {
                itemPlayService.ServiceName = _localization.Get("google_play");
                itemPlayService.Icon = _spriteManager.GetSprite("snap_google_play");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                itemPlayService.ServiceName = _localization.Get("game_center");
                itemPlayService.Icon = _spriteManager.GetSprite("snap_game_center");
            }
            else
            {
                itemPlayService.ServiceName = _localization.Get("unknown");
            }
            itemPlayService.LinkText = _localization.Get("service_recover");
            listEntity.Add(itemPlayService);

            Target.SetContent(entity);
        }

        /// <summary>
        /// The row id chooses which service manager to authenticate with; unknown ids do nothing.
        /// </summary>
        void RecoveryHandler(int id)
        {
            if (id == FACEBOOK)
            {
                _facebookServiceManager.Authenticate(AuthTargetType.RECOVERY);
            }
            else if (id == PLAY_SERVICE)
            {
                _playServiceManager.Authenticate(AuthTargetType.RECOVERY);
            }
        }
    }
    /// <summary>
    /// Lists Facebook and the platform game service for saving the base by linking an account. It
    /// shows the current link status of each service and starts authentication with the SAVE target
    /// on click.
    /// </summary>
    public class AuthSelectServiceMediator : BaseWindowMediator<AuthBaseWindowView>
    {
        [global::Injection.Inject]
        LocalizationManager _localization;
        [global::Injection.Inject]
        global::Utilities.ISpriteManager _spriteManager;
        [global::Injection.Inject]
        PlayServiceManager _playServiceManager;
        [global::Injection.Inject]
        FacebookServiceManager _facebookServiceManager;
        [global::Injection.Inject]
        LinkedPlatformManager _linkedManager;

        const int FACEBOOK = 1;
        const int PLAY_SERVICE = 2;

        public AuthSelectServiceMediator() : base()
        { 
        
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.LINK += LinkHandler;
        }

        public override void UnMediate()
        {
            Target.LINK -= LinkHandler;
            base.UnMediate();
        }

        /// <summary>
        /// The link-change events are subscribed only while the window is shown and removed in
        /// HideStart. The list therefore refreshes live when a link completes during display.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();
            SetContent();
            _linkedManager.FACEBOOK += LinkChangeHandler;
            _linkedManager.PLAY_SERVICE += LinkChangeHandler;
        }

        public override void HideStart()
        {
            base.HideStart();
            _linkedManager.FACEBOOK -= LinkChangeHandler;
            _linkedManager.PLAY_SERVICE -= LinkChangeHandler;
        }

        void SetContent() {
            Target.TitleLabel = _localization.Get("link_to_service");
            AuthSelectWindowEntity entity = new AuthSelectWindowEntity();
            entity.Hint = _localization.Get("save_base_hint");
            entity.LinkTitle = _localization.Get("link_base_services");

            List<AuthItemServiceEntity> listEntity = new List<AuthItemServiceEntity>();
            entity.List = listEntity;

            AuthItemServiceEntity itemFacebook = new AuthItemServiceEntity();
            itemFacebook.Id = FACEBOOK;
            // Authorized comes from LinkedPlatformManager, so a linked service hides its link
            // button and shows the saved hint.
            itemFacebook.Authorized = _linkedManager.FacebookLinked;
            itemFacebook.ServiceName = _localization.Get("facebook");
            if (itemFacebook.Authorized)
            {
                // ServiceName is set before this point because it is formatted into the hint text,
                // for example the localized saved hint with "Facebook" inserted.
                itemFacebook.StatusHint = string.Format(_localization.Get("base_saved_hint"), itemFacebook.ServiceName);
            }
            else {
                itemFacebook.StatusHint = string.Format(_localization.Get("base_unsaved_hint"), itemFacebook.ServiceName);
            }
            itemFacebook.LinkText = _localization.Get("service_link");
            itemFacebook.Icon = _spriteManager.GetSprite("snap_facebook");
            listEntity.Add(itemFacebook);

            AuthItemServiceEntity itemPlayService = new AuthItemServiceEntity();
            itemPlayService.Id = PLAY_SERVICE;
            itemPlayService.Authorized = _linkedManager.PlayServiceLinked;
            // Same platform choice as the recovery window. On other platforms the name is
            // "unknown", the icon stays unset and the hint is formatted with that name.
            if (Application.platform == RuntimePlatform.Android)
            {
                itemPlayService.ServiceName = _localization.Get("google_play");
                itemPlayService.Icon = _spriteManager.GetSprite("snap_google_play");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                itemPlayService.Icon = _spriteManager.GetSprite("snap_game_center");
                itemPlayService.ServiceName = _localization.Get("game_center");
            }
            else
            {
                itemPlayService.ServiceName = _localization.Get("unknown");
            }
            if (itemPlayService.Authorized)
            {
                itemPlayService.StatusHint = string.Format(_localization.Get("base_saved_hint"), itemPlayService.ServiceName);
            }
            else
            {
                itemPlayService.StatusHint = string.Format(_localization.Get("base_unsaved_hint"), itemPlayService.ServiceName);
            }
            itemPlayService.LinkText = _localization.Get("service_link");
            listEntity.Add(itemPlayService);

            Target.SetContent(entity);
        }

        void LinkHandler(int id) {
            if (id == FACEBOOK)
            {
                _facebookServiceManager.Authenticate(AuthTargetType.SAVE);
            }
            else if (id == PLAY_SERVICE)
            {
                _playServiceManager.Authenticate(AuthTargetType.SAVE);
            }
        }

        /// <summary>
        /// Rebuilds the whole list from current link state; the view reuses its pooled rows, so no
        /// rows are created again.
        /// </summary>
        void LinkChangeHandler() {
            SetContent();
        }
    }

    /// <summary>
    /// Content for the service-row overload of AuthBaseWindowView.SetContent.
    /// </summary>
    public class AuthSelectWindowEntity
    {
        public string Hint;
        public string LinkTitle;
        public List<AuthItemServiceEntity> List;
    }

    /// <summary>
    /// Content for the plain link-row overload of AuthBaseWindowView.SetContent.
    /// </summary>
    public class AuthWindowEntity
    {
        public string Hint;
        public string LinkTitle;
        public List<AuthItemEnity> List;
    }
}
