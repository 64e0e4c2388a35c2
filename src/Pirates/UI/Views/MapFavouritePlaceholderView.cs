/*
 * Displays one bookmark entry in the favourites list and turns its four buttons into events that
 * carry the entry's coordinates. SetContent stores the coordinates and fills the texts, icon and
 * frame. Each click handler raises its event with the stored coordinates, so the list view can
 * tell entries apart without extra state. The list view subscribes to the events when it creates
 * an entry and calls RemoveListeners before handing the instance back to its pool factory.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class MapFavouritePlaceholderView : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _icon;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _coordsTitle;

        [SerializeField]
        private Text _coords;

        [SerializeField]
        private Text _name;

        [SerializeField]
        private Text _serverId;

        [SerializeField]
        private ButtonLabel _editButton;

        [SerializeField]
        private ButtonLabel _deleteButton;

        [SerializeField]
        private ButtonLabel _moveButton;

        [SerializeField]
        private Button _coordsButton;

        [SerializeField]
        private Sprite[] _colorIndex;

        [SerializeField]
        private Image _frameImage;

        private Point _mapCoords;

        private readonly OneListener<Point> _editListener = new OneListener<Point>();

        private readonly OneListener<Point> _deleteListener = new OneListener<Point>();

        private readonly OneListener<Point> _moveListener = new OneListener<Point>();
        
        private readonly OneListener<Point> _moveToListener = new OneListener<Point>();
        
        public event Action<Point> EDIT
        {
            add { _editListener.Add(value); }

            remove { _editListener.Remove(value); }
        }

        public event Action<Point> DELETE
        {
            add { _deleteListener.Add(value); }

            remove { _deleteListener.Remove(value); }
        }

        public event Action<Point> MOVE
        {
            add { _moveListener.Add(value); }

            remove { _moveListener.Remove(value); }
        }
        
        public event Action<Point> MOVE_TO
        {
            add { _moveToListener.Add(value); }

            remove { _moveToListener.Remove(value); }
        }

        /// <summary>
        /// The coordinates button raises MOVE_TO and the move button raises MOVE; the favourites
        /// mediator asks for confirmation only on MOVE_TO before jumping.
        /// </summary>
        private void OnEnable()
        {
            UIUtils.AddClickListener(_editButton, OnEditHandler);
            UIUtils.AddClickListener(_deleteButton, OnDeleteHandler);
            UIUtils.AddClickListener(_moveButton, OnMoveHandler);
            UIUtils.AddClickListener(_coordsButton, OnMoveToHandler);
        }

        private void OnDisable()
        {
            UIUtils.RemoveClickListener(_editButton, OnEditHandler);
            UIUtils.RemoveClickListener(_deleteButton, OnDeleteHandler);
            UIUtils.RemoveClickListener(_moveButton, OnMoveHandler);
            UIUtils.RemoveClickListener(_coordsButton, OnMoveToHandler);
        }

        private void OnDestroy()
        {
            _editListener.RemoveAll();
            _deleteListener.RemoveAll();
            _moveListener.RemoveAll();
        }

        /// <summary>
        /// Raises EDIT with the coordinates stored by the last SetContent; before any SetContent
        /// these are the default Point.
        /// </summary>
        private void OnEditHandler()
        {
            _editListener.Invoke(_mapCoords);
        }

        private void OnDeleteHandler()
        {
            _deleteListener.Invoke(_mapCoords);
        }

        private void OnMoveHandler()
        {
            _moveListener.Invoke(_mapCoords);
        }
        
        private void OnMoveToHandler()
        {
            _moveToListener.Invoke(_mapCoords);
        }
        
        public Point Coords
        {
            get { return _mapCoords; }
        }

        public void SetContent(MapFavouritePlaceholderEntity entity)
        {
            _title.text = entity.Title;
            _coordsTitle.text = entity.CoordsTitle;
            // The coordinates text begins with a colon and is set apart from the separate
            // coordinates title label.
            _coords.text = ": X:" + entity.Coords.x + ", Y:" + entity.Coords.y;
            _icon.SetSprite(entity.Icon);
            _name.text = entity.Name;
            _serverId.text = entity.ServerId;
            _moveButton.text = entity.MoveButton;
            _editButton.text = entity.EditButton;
            _deleteButton.text = entity.DeleteButton;
            // Stored so every button event reports these coordinates, and so that
            // MapFavouritesWindowView.Remove can find this entry by them.
            _mapCoords = entity.Coords;
            // entity.Index picks the frame sprite, so every colour index used by a bookmark needs
            // a sprite at that position in _colorIndex; otherwise the lookup throws.
            _frameImage.sprite = _colorIndex[entity.Index];
        }

        /// <summary>
        /// Clears all four event listeners. The list view calls this before releasing the instance
        /// and subscribes fresh handlers on each instance it gets from the factory.
        /// </summary>
        public void RemoveListeners()
        {            
            _editListener.RemoveAll();
            _deleteListener.RemoveAll();
            _moveListener.RemoveAll();
            _moveToListener.RemoveAll();
        }
    }
}
