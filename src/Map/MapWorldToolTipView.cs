/*
 * Tooltip bubble that loads the "InfoArchipelagoBubble" view and fills it from the MapWorldManager
 * server whose id matches its cell. Each frame it places the bubble at the screen point of the
 * cell's island. It refills on every view update and every localization change. SetContent has to
 * run after injection, because it subscribes to the localization manager and reads from it.
 */
using Injection;
using Pirates.Managers;
using UnityEngine;
using Utilities;

namespace Map
{
    public class MapWorldToolTipView : ViewLoader
    {
        [Inject] private MapWorldManager _manager;
        [Inject] private MapWorldView _worldView;
        [Inject] private LocalizationManager _localizationManager;

        private MapWorldInfoArchipelagoView _view;
        private WorldCellView _cellView;

        public void SetContent(WorldCellView cellView)
        {
            ResetX = true;
            ResetY = true;
            ResetZ = true;
            Verbose = false;
            
            _cellView = cellView;
            VIEW_UPDATED += OnViewUpdated;
            LoadView("InfoArchipelagoBubble");
            _localizationManager.LocalizationChanged += LocalizationManagerOnLocalizationChanged;
            // This direct call fills the view if it is already available after LoadView. Otherwise
            // View is false, nothing happens, and VIEW_UPDATED fills it later.
            OnViewUpdated(this);
        }

        public override void Dispose()
        {
            // The localization handler is removed before base disposal, so a language change no
            // longer touches this tooltip.
            _localizationManager.LocalizationChanged -= LocalizationManagerOnLocalizationChanged;
            base.Dispose();
        }

        void LocalizationManagerOnLocalizationChanged()
        {
            OnViewUpdated(this);
        }

        void OnEnable()
        {
            transform.localScale = Vector3.one;
        }

        void OnDisable()
        {
            transform.localScale = Vector3.one;
        }

        void LateUpdate()
        {
            if (_view)
            {
                // GetWorldPosition returns the island's local x and z, so y here holds z. It is
                // rebuilt as (x, 0, z) and projected through the world camera. Before the island
                // loads, the position is (0,0).
                var position = _cellView.GetWorldPosition();
                _view.rectTransform.position =
                    RectTransformUtility.WorldToScreenPoint(_worldView.Camera, new Vector3(position.x, 0 ,position.y));
            }
        }

        void OnViewUpdated(ViewLoader viewLoader)
        {
            if (View)
            {
                var server = _manager.Get(_cellView.Id);
                // A server unknown to the manager leaves _view as it was.
                if (server != null)
                {
                    _view = View.GetComponent<MapWorldInfoArchipelagoView>();
                    // The name goes through localization, Level shows the server id, and IsSelf is
                    // true when the user's server is this one.
                    _view.Name = _localizationManager.Get(server.name);
                    _view.Level = server.id.ToString();
                    _view.ClanName = server.kingClanName;
                    _view.KingCount = server.count.ToString();
                    _view.KingName = server.kingName;
                    _view.IsSelf = _manager.UserServerId == server.id;
                    // Places the bubble now, instead of waiting for the next frame's LateUpdate.
                    LateUpdate();
                }
            }
        }

        public void ResetTransform()
        {
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
    }
}
