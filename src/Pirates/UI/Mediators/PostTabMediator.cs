/*
 * Base for one tab of the post window. Derived tabs override the count properties and message
 * actions, while this class owns the selected-id list and the Active flag that OnShow and OnHide
 * set. The selected-id list is one instance for the mediator's whole lifetime. SelectedIds hands
 * out that same list, so callers see later changes and must copy it before clearing if they still
 * need the ids.
 */
using System.Collections.Generic;
using Pirates.Managers;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
    public class PostTabMediator
    {
        private readonly List<long> _selectedIds = new List<long>();
        
        public PostTabMediator()
        {
        }
        
        public int Index
        {
            get;
            protected set;
        }

        public bool Active
        {
            get;
            private set;
        }
        
        public bool Reload
        {
            get;
            set;
        }

        public string Localization
        {
            get;
            set;
        }
        
        public virtual int TotalCount
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// Compares counts only. For example, 3 items with 3 selected ids gives true; it does not
        /// check that those ids belong to the current items.
        /// </summary>
        public virtual bool AllItemsSelected
        {
            get
            {
                return TotalCount == SelectedIds.Count;
            }
        }
        
        public virtual int UnreadCount
        {
            get;
            protected set;
        }

        public virtual string EmptyText
        {
            get;
            protected set;
        }

        public virtual int UnreadSelectedCount
        {
            get;
            protected set;
        }

        public WindowData Data
        {
            get;
            set;
        }

        public List<long> SelectedIds
        {
            get
            {
                return _selectedIds;
            }
        }

        public virtual void Mediate(Views.PostTabView view)
        {
        }
        
        public virtual void UnMediate()
        {
        }
        
        /// <summary>
        /// DialogsMediator calls this base first, so Active is set before its own work.
        /// </summary>
        public virtual void OnShow()
        {
            Active = true;
        }

        public virtual void OnHide()
        {
            Active = false;
        }

        /// <summary>
        /// Keeps the list free of duplicates, which the count comparison in AllItemsSelected
        /// depends on.
        /// </summary>
        protected void AddSelected(long id)
        {
            if (!_selectedIds.Contains(id))
            {
                _selectedIds.Add(id);
            }
        }

        protected void RemoveSelected(long id)
        {
            if (_selectedIds.Contains(id))
            {
                _selectedIds.Remove(id);
            }
        }

        protected void RemoveAllSelected()
        {
            _selectedIds.Clear();
        }

        protected bool IsSelected(long id)
        {
            return _selectedIds != null && _selectedIds.Contains(id);
        }
        
        public virtual void UpdateView(bool reload = false)
        {
        }
        
        public virtual void AddAllSelectedIds()
        {
        }
        
        public virtual void RemoveAllSelectedIds()
        {
        }

        public virtual void DeleteMessages()
        {
        }

        public virtual void ReadMessages()
        {
        }
    }
}
