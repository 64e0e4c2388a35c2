/*
 * Connects the dialogs tab of the post window to the post manager. It hooks the view's click and
 * check events in Mediate, but listens to the manager's dialog events only between OnShow and
 * OnHide. Rows are built from the manager's Dialogs list in its order, so a dialog's index there
 * is its row number in the view. GetRows relies on that when it updates selection or read state.
 * Selection lives in the base class's id list and is cleared on hide. Mediate must run first,
 * since nearly every other method uses View.
 */
using System;
using System.Collections.Generic;
using Pirates.Types;
using Pirates.UI.Entity;
using Managers;
using Pirates.UI.Views;
using Records;
using Utilities;
using Pirates.Records;
using Pirates.Net.Summary;
using Pirates.Managers;
using Pirates.Utilities;

namespace Pirates.UI.Mediators
{
    public class DialogsMediator : PostTabMediator
    {
        [Injection.Inject]
        protected IWindowsManager _windowsManager;
        
        [Injection.Inject]
        private ActionManager _actionManager;
        
        [Injection.Inject]
        private ItemsMap _itemsMap;
        
        [Injection.Inject]
        private ISpriteManager _spriteManager;
        
        [Injection.Inject]
        private RequirementRecordMap _requirementRecordMap;

        [Injection.Inject]
        private LocalizationManager _localizationManager;

        [Injection.Inject]
        private ITimer _timer;

        [Injection.Inject]
        private ServerTimeManager _serverTimeManager;

        [Injection.Inject]
        private TimeFormat _timeFormat;
        
        [Injection.Inject]
        private Injection.Injector _injector;
        
        [Injection.Inject]
        private PostManager _postManager;
        
        public DialogsMediator() 
        {
        }
        
        public PostTabView View
        {
            get;
            set;
        }
        
        public override void Mediate(PostTabView view)
        {
            // View is stored before the null check, so a null view still replaces the earlier one.
            // The methods that check View then log and return.
            View = view;
            
            if (View == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }
            
            View.ItemClick += ItemClick;
            View.ItemCheck += ItemCheck;
        }
        
        public override void UnMediate()
        {
            if (View == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }
            
            View.ItemClick -= ItemClick;
            View.ItemCheck -= ItemCheck;
        }
        
        public override void OnShow()
        {
            base.OnShow();
            
            // These subscriptions follow visibility rather than Mediate, so a hidden tab gets no
            // add or change events. OnHide must remove exactly these four.
            _postManager.ADD_DIALOG += OnAdd;
            _postManager.CHANGE_DIALOGS += OnChange;
            _postManager.DIALOG_CHANGED += OnChangeDialog;
            _postManager.CHANGE_UNREAD_DIALOGS += OnChangeUnread;
            
            // A full reload runs when a dialog was opened since the last show (ItemClick sets
            // Reload) or when the language differs from the stored Localization. The language is
            // recorded only after the update, so the comparison uses the previous value.
            UpdateView(Reload || ReloadByLanguage);
            Localization = _localizationManager.Language;
            Reload = false;
        }

        public override void OnHide()
        {
            base.OnHide();
            
            _postManager.ADD_DIALOG -= OnAdd;
            _postManager.CHANGE_DIALOGS -= OnChange;
            _postManager.DIALOG_CHANGED -= OnChangeDialog;
            _postManager.CHANGE_UNREAD_DIALOGS -= OnChangeUnread;
            
            // Selection does not survive hiding: the ids are cleared and their rows are redrawn as
            // unselected.
            RemoveAllSelectedIds();
        }
        
        public bool ReloadByLanguage
        {
            get
            {
                // This is false on the first show, while Localization is still null or empty, so
                // the first show never counts as a language change.
                return !string.IsNullOrEmpty(Localization) && Localization != _localizationManager.Language;
            }
        }
        
        public override int TotalCount
        {
            get
            {
                return _postManager.Dialogs.Count;
            }
        }
        
        public override int UnreadCount
        {
            get
            {
                return _postManager.UnreadDialogs;
            }
        }
        
        public override string EmptyText
        {
            get
            {
                return "mail_no_sms";
            }
        }
        
        public override int UnreadSelectedCount
        {
            get
            {
                // Counts selected ids whose dialog is still unread. For example, with dialogs 5
                // (unread), 7 (read) and 9 (unread) and selection {5, 7}, the result is 1.
                // Selected ids that are no longer in Dialogs are not counted.
                var unreadCount = 0;
                foreach (var item in _postManager.Dialogs)
                {
                    if (SelectedIds.Contains(item.id) && !item.isRead)
                    {
                        unreadCount++;
                    }
                }
                return unreadCount;
            }
        }
        
        public override void UpdateView(bool reload = false)
        {
            if (View == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }
            View.UpdateContent(Entity, reload);
            View.InvokeChekedChanged();
        }
        
        public override void AddAllSelectedIds()
        {
            // AddSelected skips ids that are already present, so selecting all twice adds no
            // duplicates. The rows are then resolved from the whole selection.
            foreach (var item in _postManager.Dialogs)
            {
                AddSelected(item.id);
            }
            
            var rows = GetRows(SelectedIds);
            View.UpdateSelected(rows, true);
        }
        
        public override void RemoveAllSelectedIds()
        {
            // The ids are copied before clearing, because SelectedIds is the same list instance
            // that RemoveAllSelected empties. Without the copy, GetRows would find no rows to
            // unselect.
            var ids = new List<long>(SelectedIds);
            RemoveAllSelected();
            var rows = GetRows(ids);
            View.UpdateSelected(rows, false);
        }
        
        public override void DeleteMessages()
        {
            if (SelectedIds != null)
            {
                // The selection goes to the manager before it is cleared. The whole list is then
                // rebuilt with reload set.
                _postManager.RemoveDialogs(SelectedIds, true);                
                RemoveAllSelected();
                UpdateView(true);
            }
        }
        
        public override void ReadMessages()
        {
            // Uses the same copy-then-clear order as RemoveAllSelectedIds. Rows are looked up
            // after ReadDialogs, so they match the Dialogs order at that point.
            var ids = new List<long>(SelectedIds);
            RemoveAllSelected();
            _postManager.ReadDialogs(ids, false);
            
            var rows = GetRows(ids);
            View.Read(rows);
        }
        
        /// <summary>
        /// Rebuilds every entry from the manager's Dialogs on each access, with a sprite and
        /// localisation lookup per dialog. The list index equals the view row.
        /// </summary>
        private List<PostItemEntity> Entity
        {
            get
            {
                var result = new List<PostItemEntity>();

                foreach (var item in _postManager.Dialogs)
                {
                    // Time uses the "HH:mm" pattern, for example 14:05, while Date goes through
                    // DateFormat2.
                    result.Add(new PostItemEntity
                    {
                        Id = item.id,
                        IconSprite = _spriteManager.GetSprite(item.talker.icon),
                        Title = _localizationManager.Get(item.talker.name),
                        Description = item.text,
                        Date = _timeFormat.DateFormat2(item.time),
                        Time = _timeFormat.DateFormat(item.time, "HH:mm"),
                        TitleReadColor = ColorConstants.LIGHT_YELLOW_TEXT,
                        TitleUnreadColor = ColorConstants.DARK_BROWN_TEXT,
                        DescriptionReadColor = ColorConstants.LIGHT_YELLOW_TEXT,
                        DescriptionUnreadColor = ColorConstants.DARK_BROWN_TEXT,
                        TimeDateReadColor = ColorConstants.LIGHT_YELLOW_TEXT,
                        TimeDateUnreadColor = ColorConstants.DARK_BROWN_TEXT,
                        UnreadEnable = !item.isRead,
                        Selected = IsSelected(item.id),
                    });
                }
                
                return result;
            }
        }
        
        /// <summary>
        /// A dialog added while there is no view is dropped here without logging, whereas Add
        /// itself would log.
        /// </summary>
        private void OnAdd(Dialogue item)
        {
            if (View == null)
            {
                return;
            }
            Add(item);
        }
        
        private void Add(Dialogue item)
        {
            if (View == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }
            
            // Unlike the Entity list, Selected is left at its default of false here, so a newly
            // added dialog appears unselected.
            View.AddItem(new PostItemEntity
            {
                Id = item.id,
                IconSprite = _spriteManager.GetSprite(item.talker.icon),
                Title = _localizationManager.Get(item.talker.name),
                Description = item.text,
                Date = _timeFormat.DateFormat2(item.time),
                Time = _timeFormat.DateFormat(item.time, "HH:mm"),
                TitleReadColor = ColorConstants.LIGHT_YELLOW_TEXT,
                TitleUnreadColor = ColorConstants.DARK_BROWN_TEXT,
                DescriptionReadColor = ColorConstants.LIGHT_YELLOW_TEXT,
                DescriptionUnreadColor = ColorConstants.DARK_BROWN_TEXT,
                TimeDateReadColor = ColorConstants.LIGHT_YELLOW_TEXT,
                TimeDateUnreadColor = ColorConstants.DARK_BROWN_TEXT,
                UnreadEnable = !item.isRead
            });
        }
        
        /// <summary>
        /// Maps ids to rows by their position in Dialogs. For example, Dialogs [id 4, id 8, id 2]
        /// with ids {2, 4} gives rows [0, 2]. Null records are skipped but still take up their
        /// index, and ids that are not found produce no row.
        /// </summary>
        private List<int> GetRows(List<long> ids)
        {
            var rows = new List<int>();
            var data = _postManager.Dialogs;
            var total = data.Count;
            for (var i = 0; i < total; i++)
            {
                var record = data[i];
                if (record == null)
                {
                    continue;
                }
                if (ids.Contains(record.id))
                {
                    rows.Add(i);
                }
            }
            return rows;
        }
        
        private void OnChangeUnread()
        {
        }
        
        /// <summary>
        /// Any bulk change rebuilds the whole list.
        /// </summary>
        private void OnChange()
        {
            UpdateView(true);
        }
        
        private void OnChangeDialog(long dialogId)
        {
            if (View == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }
            // dialogId is not used to patch a single row; a change to one dialog rebuilds the
            // whole list.
            UpdateView(true);
        }
        
        private void ItemClick(PostItemEntity data)
        {
            if (View == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }
            // Only flags Reload here; the list is rebuilt in full on the next OnShow.
            _postManager.OpenDialog(data.Id);
            Reload = true;
        }
        
        private void ItemCheck(PostItemEntity data)
        {
            if (View == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }
            
            if (data == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }
            
            // The entity's Selected flag decides the direction. Add and remove both leave ids that
            // are already in the wanted state unchanged.
            if (data.Selected)
            {
                AddSelected(data.Id);
            }
            else
            {
                RemoveSelected(data.Id);
            }
            
            View.InvokeChekedChanged();
        }
    }
}
