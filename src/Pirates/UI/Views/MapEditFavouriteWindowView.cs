/*
 * Shows the add or edit bookmark form and reports the player's actions as events. SetContent fills
 * the texts, selects the colour toggle that matches the given index and applies the save or add
 * state. The mediator later reads Comment and ColorIndex when SAVE fires. Button and toggle
 * handlers are attached in OnEnable and detached in OnDisable, and the save and add buttons both
 * feed the same SAVE listener.
 */
using System;
using System.Linq;
using MVC.Unity;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class MapEditFavouriteWindowView : BaseWindowView
    {
        [SerializeField]
        private Text _subTitle;
        
        [SerializeField]
        private Text _coordsTitle;

        [SerializeField]
        private Text _coords;

        [SerializeField]
        private Text _commentTitle;

        [SerializeField]
        private Text _colorTitle;

        [SerializeField]
        private ToggleIndex[] _toggles;

        [SerializeField]
        private Text _comment;

        [SerializeField]
        private ButtonLabel _deleteButton;

        [SerializeField]
        private ButtonLabel _saveButton;

        [SerializeField]
        private ButtonLabel _addButton;

        [SerializeField]
        private StateMachines _stateMachines;

        private readonly OneListener<int> _colorIndexChangeListener = new OneListener<int>();

        private readonly OneListener _saveListener = new OneListener();

        private readonly OneListener _deleteListener = new OneListener();

        public event Action<int> COLOR_INDEX_CHANGE
        {
            add { _colorIndexChangeListener.Add(value); }

            remove { _colorIndexChangeListener.Remove(value); }
        }

        public event Action SAVE
        {
            add { _saveListener.Add(value); }

            remove { _saveListener.Remove(value); }
        }

        public event Action DELETE
        {
            add { _deleteListener.Add(value); }

            remove { _deleteListener.Remove(value); }
        }

        /// <summary>
        /// Returns the index of the first selected toggle. It returns -1 when none is selected, for
        /// example when SetContent got an index that no toggle carries.
        /// </summary>
        public int ColorIndex
        {
            get
            {
                var toggle = _toggles.FirstOrDefault(s => s.Selected);

                if (toggle != null)
                {
                    return toggle.index;
                }

                return -1;
            }
        }

        /// <summary>
        /// The state names passed to the state machines must match the states configured for this
        /// window.
        /// </summary>
        public void SetSave()
        {
            _stateMachines.Apply("save");
        }

        public void SetAdd()
        {
            _stateMachines.Apply("add");
        }

        public void SetContent(MapEditFavouriteEntity data)
        {
            TitleLabel = data.Title;
            _subTitle.text = data.SubTitle;
            _coordsTitle.text = data.CoordsTitle;
            _coords.text = string.Format("x:{0}, y:{1}", data.Coords.x, data.Coords.y);

            _commentTitle.text = data.CommentTitle;
            _comment.text = data.Comment;

            // Selects the toggles whose index equals data.Index and deselects the rest; if toggle
            // indexes are distinct, at most one stays selected.
            foreach (var toggle in _toggles)
            {
                toggle.Selected = toggle.index == data.Index;
            }

            _colorTitle.text = data.ColorTitle;
            _deleteButton.text = data.DeleteButtonLabel;
            _saveButton.text = data.SaveButtonLabel;
            _addButton.text = data.AddButtonLabel;

            if (data.IsEdit)
            {
                SetSave();
            }
            else
            {
                SetAdd();
            }
        }

        public string Comment
        {
            get { return _comment.text; }
        }

        /// <summary>
        /// Detaches the same button and toggle listeners that OnEnable attaches, so a disabled
        /// window raises none of these events.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            UIUtils.RemoveClickListener(_saveButton, _saveListener);
            UIUtils.RemoveClickListener(_deleteButton, _deleteListener);
            UIUtils.RemoveClickListener(_addButton, _saveListener);

            foreach (var toggle in _toggles)
            {
                toggle.CHANGED -= ToggleIndexOnChanged;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UIUtils.AddClickListener(_saveButton, _saveListener);
            UIUtils.AddClickListener(_deleteButton, _deleteListener);
            UIUtils.AddClickListener(_addButton, _saveListener);

            foreach (var toggle in _toggles)
            {
                toggle.CHANGED += ToggleIndexOnChanged;
            }
        }

        /// <summary>
        /// Only a toggle that turns on raises COLOR_INDEX_CHANGE, so switching from one colour to
        /// another reports just the new index.
        /// </summary>
        private void ToggleIndexOnChanged(ToggleIndex toggleIndex)
        {
            if (toggleIndex.Selected)
            {
                _colorIndexChangeListener.Invoke(toggleIndex.index);
            }
        }
    }
}
