/*
 * Drives the window for adding or editing one map bookmark at the coordinates passed in
 * EditorFavouriteWindowData. ShowStart asks MapFavoriteManager whether those coordinates are
 * already a favourite, then fills the view in edit or add mode. The view's SAVE and DELETE events
 * come back here through handlers subscribed in Mediate and removed in UnMediate. Saving a new
 * bookmark looks up the map cell in MapGridManager and derives its icon, name and type from the
 * matching record map, while re-saving an existing one sends only colour and comment. Deleting
 * goes through a confirmation action, and each finished path closes the window with Close(false).
 */
using System.Linq;
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
    public class MapEditFavouriteWindowMediator : BaseWindowMediator<MapEditFavouriteWindowView>
    {
        [Inject]
        private Map.MapFavoriteManager _favoriteManager;

        [Inject]
        private LocalizationManager _localization;
        
        [Inject]
        private Map.MapServerRequest _request;

        [Inject]
        private global::Managers.ActionManager _actionManager;
        
        [Inject]
        private INotificationManager _notificationManager;
                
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
        private global::Records.MapLocationSkinsRecordMap _mapLocationSkinsRecordMap;

        /// <summary>
        /// Subscribes to the view after base.Mediate, so Target is expected to be set by then;
        /// UnMediate removes the same three handlers.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            
            Target.COLOR_INDEX_CHANGE += TargetOnColorIndexChange;
            Target.DELETE += TargetOnDelete;
            Target.SAVE += TargetOnSave;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            
            Target.COLOR_INDEX_CHANGE -= TargetOnColorIndexChange;
            Target.DELETE -= TargetOnDelete;
            Target.SAVE -= TargetOnSave;
        }
        
        /// <summary>
        /// Cast with as, so it is null when the window was opened with other data, and every
        /// handler that reads WindowData.Coords would then throw.
        /// MapFavouritesWindowMediator.TargetOnEdit opens this window with an
        /// EditorFavouriteWindowData.
        /// </summary>
        public EditorFavouriteWindowData WindowData
        {
            get { return Data as EditorFavouriteWindowData; }
        }

        public override void ShowStart()
        {
            base.ShowStart();

            var data = new MapEditFavouriteEntity();

            // Edit mode loads the stored comment and colour index. Add mode shows the localized
            // prompt as the comment and preselects colour index 0; TargetOnSave turns the prompt
            // back into an empty comment if the player leaves it unchanged.
            if (_favoriteManager.IsFavorite(WindowData.Coords))
            {
                data.Title = _localization.Get(UIText.BOOKMARK_EDIT_UP);
                data.SubTitle = _localization.Get(UIText.BOOKMARK_EDIT);
                data.Comment = _favoriteManager.GetComment(WindowData.Coords);
                data.Index = _favoriteManager.GetIndex(WindowData.Coords);
                data.IsEdit = true;
            }
            else
            {
                data.Title = _localization.Get(UIText.BOOKMARK_ADD_UP);
                data.SubTitle = _localization.Get(UIText.BOOKMARK_ADD);
                data.Comment = _localization.Get(UIText.BOOKMARK_COMMENT_YOUR);
                data.Index = 0;
                data.IsEdit = false;
            }

            data.CoordsTitle = _localization.Get(UIText.COORDINATES);
            data.Coords = WindowData.Coords;

            data.CommentTitle = _localization.Get(UIText.BOOKMARK_COMMENT);

            // The save and add buttons get the same label, and the view routes both buttons to the
            // SAVE event.
            data.SaveButtonLabel = _localization.Get("save");
            data.DeleteButtonLabel = _localization.Get(UIText.DELETE);
            data.AddButtonLabel = _localization.Get("save");

            // IsEdit decides whether the view applies its save state or its add state.
            Target.SetContent(data);
        }

        private void TargetOnSave()
        {
            // The limit blocks only new bookmarks. With Max 20 and Count 20, re-saving an existing
            // bookmark goes through, while adding a new one shows the error and leaves the window
            // open.
            var isFavorite = _favoriteManager.IsFavorite(WindowData.Coords);
            
            if (!isFavorite && _favoriteManager.Count >= _favoriteManager.Max)
            {
                _notificationManager.NotifyError(_localization.Get(UIText.ERR_BOOKMARK_LIMIT));
            }
            else
            {
                var comment = Target.Comment;

                // A comment equal to the localized prompt is saved as empty.
                if (comment == _localization.Get(UIText.BOOKMARK_COMMENT_YOUR))
                {
                    comment = string.Empty;
                }

                if (isFavorite)
                {
                    // An existing bookmark keeps its stored icon, name and type; only colour and
                    // comment are sent.
                    _favoriteManager.Save(WindowData.Coords, Target.ColorIndex, comment);  
                }
                else
                {
                    // ColorIndex is -1 when no toggle in the view is selected.
                    _favoriteManager.Save(WindowData.Coords, Target.ColorIndex, comment, GetCellIcon(WindowData.Coords),
                        GetCellName(WindowData.Coords),GetCellType(WindowData.Coords)); 
                }
                
                Close(false);
            }
        }

        private void TargetOnDelete()
        {
            // The favourite is removed only when the confirmation reports success; both outcomes
            // close the window.
            _actionManager.AddAction(new Map.ActionConfirmationDeleteFavorite(OnDeleteSuccess, OnDeleteCancel));
        }

        private void TargetOnColorIndexChange(int i)
        {
        }

        private void OnDeleteSuccess()
        {
            _favoriteManager.Remove(WindowData.Coords);
            Close(false);
        }

        private void OnDeleteCancel()
        {
            Close(false);
        }

        /// <summary>
        /// Decor cells map to Empty, the same result as a missing cell or any other type. The
        /// favourites list therefore shows them with the landmark icon and the localized ocean
        /// title, even though GetCellIcon stored the decor icon.
        /// </summary>
        private Map.MapFavoriteType GetCellType(Point coords)
        {
            var cell = _gridManager.User.Get(coords);

            if (cell != null)
            {
                switch (cell.Type)
                {
                    case Map.MapCellType.Decor:
                        return Map.MapFavoriteType.Empty;
                    case Map.MapCellType.Deposit:
                        return Map.MapFavoriteType.Deposit;
                    case Map.MapCellType.Npc:
                        return Map.MapFavoriteType.Npc;
                    case Map.MapCellType.User:
                        return Map.MapFavoriteType.User;
                }
            }
            return Map.MapFavoriteType.Empty;
        }   
        
         /// <summary>
         /// Each case reads the record for the cell's data id. For user cells the lookup takes skin
         /// id and command centre level and returns the record's prefab field. The landmark sprite
         /// name is the fallback when there is no cell or its type is not matched.
         /// </summary>
         private string GetCellIcon(Point coords)
        {
            var cell = _gridManager.User.Get(coords);

            if (cell != null)
            {
                switch (cell.Type)
                {
                    case Map.MapCellType.Decor:
                    {
                        var mapDecorRecordMap = _mapDecorRecordMap.Get(cell.GetData<Map.MapDecor>().id);
                        return mapDecorRecordMap.icon;
                    }
                    case Map.MapCellType.Deposit:
                    {
                        var depositRecord = _depositRecordMap.Get(cell.GetData<Map.MapDeposit>().id);
                        return depositRecord.icon;
                    }
                    case Map.MapCellType.Npc:
                    {
                        var npcRecord = _npcRecordMap.Get(cell.GetData<Map.MapNpc>().id);
                        return npcRecord.icon;
                    }
                    case Map.MapCellType.User:
                    {
                         var mapUserRecord =
                            _mapLocationSkinsRecordMap.Get(cell.GetData<Map.MapUser>().skinId,
                                cell.GetData<Map.MapUser>().commandCenterLevel);
                        return mapUserRecord.prefab;
                    }
                }
            }

            return "icon_landmark_red";
        }
         
        /// <summary>
        /// User cells take the name stored in the cell data, and other types take the record's
        /// name. The favourites list localizes this name when a bookmark has no comment. Returns
        /// empty when there is no cell.
        /// </summary>
        private string GetCellName(Point coords)
        {
            var cell = _gridManager.User.Get(coords);

            if (cell != null)
            {
                switch (cell.Type)
                {
                    case Map.MapCellType.Decor:
                    {
                        var mapDecorRecordMap = _mapDecorRecordMap.Get(cell.GetData<Map.MapDecor>().id);
                        return mapDecorRecordMap.name;
                    }
                    case Map.MapCellType.Deposit:
                    {
                        var depositRecord = _depositRecordMap.Get(cell.GetData<Map.MapDeposit>().id);
                        return depositRecord.name;
                    }
                    case Map.MapCellType.Npc:
                    {
                        var npcRecord = _npcRecordMap.Get(cell.GetData<Map.MapNpc>().id);
                        return npcRecord.name;
                    }
                    case Map.MapCellType.User:
                    {
                        return cell.GetData<Map.MapUser>().name;
                    }
                }
            }
            return string.Empty;
        }
    }
}
