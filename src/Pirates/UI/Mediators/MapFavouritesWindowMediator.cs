/*
 * Lists the player's map bookmarks filtered by colour index and handles the actions on each entry.
 * The view reports the selected colour indexes. When they differ from the last set, the mediator
 * asks MapFavoriteManager for the matching favourites and turns each one into a placeholder entity
 * with icon, title, server name and button labels. Edit opens the bookmark edit window for the
 * entry's coordinates. Move and move-to close this window and open the archipelago there, move-to
 * only after a confirmation. Delete, once confirmed, removes the bookmark from the manager and its
 * entry from the view.
 */
using System.Linq;
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class MapFavouritesWindowMediator : BaseWindowMediator<MapFavouritesWindowView>
    {
        [Inject]
        private Map.MapFavoriteManager _favoriteManager;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private Map.MapManager _mapManager;

        [Inject]
        private global::Managers.ActionManager _actionManager;
        
        [Inject]
        private Map.MapGridManager _gridManager;
        
        [Inject]
        private global::Records.MapDepositRecordMap _depositRecordMap;
      
        [Inject]
        private global::Records.MapNpcRecordMap _npcRecordMap;
        
        [Inject]
        private global::Records.MapDecorRecordMap _mapDecorRecordMap;
        
        [Inject]
        private global::Records.MapUserRecordMap _mapUserRecordMap;
        
        [Inject]
        private Map.MapWorldManager _worldManager;
        
        [Inject]
        private ISpriteManager _spriteManager;

        /// <summary>
        /// Subscribes all five view events; UnMediate removes the same set.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.INDEX += TargetOnIndex;
            Target.MOVE += TargetOnMove;
            Target.EDIT += TargetOnEdit;
            Target.DELETE += TargetOnDelete;
            Target.MOVE_TO += TargetOnMoveTo;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.INDEX -= TargetOnIndex;
            Target.MOVE -= TargetOnMove;
            Target.EDIT -= TargetOnEdit;
            Target.DELETE -= TargetOnDelete;
            Target.MOVE_TO -= TargetOnMoveTo;
        }

        /// <summary>
        /// The colour indexes currently shown, all five at first; TargetOnIndex compares new
        /// selections against it and replaces it.
        /// </summary>
        private int[] _indexes = {0, 1, 2, 3, 4};

        public override void ShowStart()
        {
            base.ShowStart();

            // These handlers were already added in Mediate; each event keeps one copy of a handler,
            // so adding them again leaves one subscription.
            Target.INDEX += TargetOnIndex;
            Target.MOVE += TargetOnMove;
            Target.EDIT += TargetOnEdit;
            Target.DELETE += TargetOnDelete;
            
            Target.TitleLabel = _localizationManager.Get(UIText.BOOKMARK);
            Target.AllTitle = _localizationManager.Get(UIText.All);
            Target.WarinigTitle = _localizationManager.Get(UIText.BOOKMARK_EMPTY);
            SetPlaceholders(_indexes);
        }
        
        /// <summary>
        /// The favourites are enumerated twice, once to size the array and once to fill it, so both
        /// passes must see the same items. The entity Index is the bookmark's colour index, which
        /// the placeholder view uses to pick a frame sprite.
        /// </summary>
        private void SetPlaceholders(int[] indexs)
        {
            var favorites = _favoriteManager.GetByIndex(indexs);

            var entities = new MapFavouritePlaceholderEntity[favorites.Count()];

            var i = 0;

            foreach (var item in favorites)
            {
                // Empty-type bookmarks are titled with the localized ocean text; others show their
                // comment, or their localized name when the comment is empty.
                entities[i] = new MapFavouritePlaceholderEntity
                {
                    Coords = item.coords,
                    Icon = GetCellIcon(item),
                    Index = item.index,
                    Title = item.type == Map.MapFavoriteType.Empty ? _localizationManager.Get("ocean") : GetCellComment(item),
                    Name = GetServerName(),
                    ServerId = "#" + _mapManager.UserServerId,
                    CoordsTitle = _localizationManager.Get(UIText.COORDINATES),
                    MoveButton = _localizationManager.Get(UIText.Move),
                    EditButton = _localizationManager.Get(UIText.Edit),
                    DeleteButton = _localizationManager.Get(UIText.DELETE)
                };

                i++;
            }

            Target.SetPlaceholders(entities);
        }

        /// <summary>
        /// Empty-type bookmarks always get the landmark sprite, whatever icon was stored with them.
        /// </summary>
        private UnityEngine.AsyncSprite GetCellIcon(Map.MapFavorite item)
        {
            if (item.type == Map.MapFavoriteType.Empty)
            {
                return _spriteManager.GetSprite("icon_landmark_red");
            }

            return _spriteManager.GetSprite(item.icon);
        }

        /// <summary>
        /// The world record for the player's server supplies a name key, which is localized; every
        /// entry gets the same server name and id.
        /// </summary>
        private string GetServerName()
        {
            return _localizationManager.Get(_worldManager.Get(_mapManager.UserServerId).name);
        }

        private string GetCellComment(Map.MapFavorite favorite)
        {
            var comment = favorite.comment;

            if (string.IsNullOrEmpty(comment))
            {
                return _localizationManager.Get(favorite.name);
            }

            return comment;
        }

        /// <summary>
        /// Unlike TargetOnMove, this jump waits for the player to confirm.
        /// </summary>
        private void TargetOnMoveTo(Point point)
        {
            _actionManager.AddAction(new Map.ActionConfirmationMoveToCoords(() => OnMoveToSuccess(point), OnMoveToCancel));
        }

        private void TargetOnDelete(Point point)
        {
            _actionManager.AddAction(new Map.ActionConfirmationDeleteFavorite(
                () => OnDeleteSuccess(point), OnDeleteCancel));
        }

        /// <summary>
        /// The view entry is removed directly instead of reloading through SetPlaceholders, so the
        /// other entries and the current filter stay as they are.
        /// </summary>
        private void OnDeleteSuccess(Point point)
        {
            _favoriteManager.Remove(point);
            Target.Remove(point);
        }

        private void OnDeleteCancel()
        {
        }
        
        private void OnMoveToCancel()
        {
        }
        
        private void OnMoveToSuccess(Point point)
        {
            Close(true);
            _mapManager.OpenArchipelago(point);
        }

        /// <summary>
        /// Passes the player's server id along with the coordinates, and this mediator as the third
        /// argument.
        /// </summary>
        private void TargetOnEdit(Point point)
        {
            _windowManager.Open(WindowId.MAP_EDIT_FAVOURITE, new EditorFavouriteWindowData(point, _mapManager.UserServerId), this);
        }

        private void TargetOnMove(Point point)
        {
            Close(true);
            _mapManager.OpenArchipelago(point);
        }

        /// <summary>
        /// Reloads only when the selection has changed. With [0,1,2,3,4] stored and [0,2] received,
        /// the lengths differ, so the list is rebuilt for indexes 0 and 2.
        /// </summary>
        private void TargetOnIndex(int[] indexes)
        {
            if (!EqualsArray(_indexes, indexes))
            {
                _indexes = indexes;
                SetPlaceholders(indexes);
            }
        }

        /// <summary>
        /// Element order matters, so the same indexes in another order count as different. The view
        /// always lists selected indexes in toggle order, so equal selections compare as equal.
        /// </summary>
        private bool EqualsArray(int[] arr1, int[] arr2)
        {
            if (arr1.Length == arr2.Length)
            {
                for (var i = 0; i < arr1.Length; i++)
                {
                    if (arr1[i] != arr2[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }
    }
}
