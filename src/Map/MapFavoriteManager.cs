/*
 * Keeps the local list of favorite map cells and sends the matching server requests. Save and
 * Remove send the add, update or remove request and then change the local array straight away,
 * without waiting for any reply, while UpdateData replaces the whole array. Each local change
 * fires CHANGE. Reads tolerate a null array by returning an empty sequence, -1, zero or
 * string.Empty.
 */
using System.Collections.Generic;
using System.Linq;
using Pirates.Managers;
using UnityEngine;

namespace Map
{
    public class MapFavoriteManager : Managers.Manager
    {
        /// <summary>
        /// Max only reports 50; no method in this class limits how many favorites Save adds.
        /// </summary>
        private const int _max = 50;
        /// <summary>
        /// A shared empty array is returned by the sequence reads whenever _favorites is null.
        /// </summary>
        private static readonly MapFavorite[] _default = new MapFavorite[0];

        [Injection.Inject]
        private MapServerRequest _request;

        public event System.Action CHANGE { add { _changneListener.Add(value);} remove { _changneListener.Remove(value);} } private readonly OneListener _changneListener = new OneListener();

        private MapFavorite[] _favorites = new MapFavorite[0];

        public int Max { get { return _max; } }

        /// <summary>
        /// A null array counts as zero, because UpdateData can store null.
        /// </summary>
        public int Count { get { return _favorites != null ? _favorites.Length : 0; } }

        public bool IsFavorite(Point coords)
        {
            return _favorites != null && _favorites.Any(e => e.coords == coords);
        }

        public int GetIndex(Point coords)
        {
            MapFavorite e = Get(coords);
            if (e != null)
            {
                return e.index;
            }

            return -1;
        }

        public string GetComment(Point coords)
        {
            MapFavorite e = Get(coords);
            if (e != null)
            {
                return e.comment;
            }

            return string.Empty;
        }

        public IEnumerable<MapFavorite> GetByIndex(int index)
        {
            if (_favorites == null) return _default;

            // Results come in ascending createTime order. Entries added by Save never set
            // createTime, so they sort by whatever default a new MapFavorite has.
            return _favorites.Where(e => e.index == index).OrderBy(e => e.createTime);
        }

        public IEnumerable<MapFavorite> GetByIndex(params int[] indexes)
        {
            if (_favorites == null) return _default;

            // An entry matches when its index appears anywhere in indexes; an empty indexes array
            // matches nothing.
            return _favorites.Where(e => System.Array.IndexOf(indexes, e.index) != -1).OrderBy(e => e.createTime);
        }

        public IEnumerable<MapFavorite> Collection
        {
            get
            {
                if (_favorites == null) return _default;

                return _favorites.OrderBy(e => e.createTime);
            }
        }

        public void Save(Point coords, int index, string comment)
        {
            // An existing favorite at these coords gets an update request, and a new one gets an
            // add request.
            if (IsFavorite(coords))
            {
                _request.mapUpdateFavorite(coords, index, comment);
            }
            else
            {
                _request.mapAddFavorite(coords, index, comment);
            }

            // The local entry is reused if present; otherwise the array grows by one and the new
            // entry goes last, so a length of 3 becomes 4 with the entry at position 3.
            MapFavorite favorite = Get(coords);
            if (favorite == null)
            {
                favorite = new MapFavorite();

                // A null array is replaced by an empty one so that Array.Resize has something to
                // extend.
                if (_favorites == null) _favorites = new MapFavorite[0];
                System.Array.Resize(ref _favorites, _favorites.Length + 1);
                _favorites[_favorites.Length - 1] = favorite;
            }

            favorite.coords = coords;
            favorite.index = index;
            favorite.comment = comment;

            OnChange();
        }

        /// <summary>
        /// Like the shorter overload, but it also sets icon, name and type locally; the server
        /// request still carries only coords, index and comment.
        /// </summary>
        public void Save(Point coords, int index, string comment, string icon, string name, MapFavoriteType type)
        {
            if (IsFavorite(coords))
            {
                _request.mapUpdateFavorite(coords, index, comment);
            }
            else
            {
                _request.mapAddFavorite(coords, index, comment);
            }

            MapFavorite favorite = Get(coords);
            if (favorite == null)
            {
                favorite = new MapFavorite();

                if (_favorites == null) _favorites = new MapFavorite[0];
                System.Array.Resize(ref _favorites, _favorites.Length + 1);
                _favorites[_favorites.Length - 1] = favorite;
            }

            favorite.coords = coords;
            favorite.index = index;
            favorite.comment = comment;
            favorite.icon = icon;
            favorite.name = name;
            favorite.type = type;


            OnChange();
        }

        public void UpdateData(MapFavorite[] favorites)
        {
            // The array is stored by reference, and null is accepted.
            _favorites = favorites;
            OnChange();
        }

        protected virtual void OnChange()
        {
            _changneListener.Invoke();
        }

        /// <summary>
        /// A linear scan that returns the first entry whose coords are equal, or null when none
        /// matches.
        /// </summary>
        protected virtual MapFavorite Get(Point coords)
        {
            if (_favorites != null)
            {
                for (int i = 0; i < _favorites.Length; i++)
                {
                    if (_favorites[i].coords == coords) return _favorites[i];
                }
            }

            return null;
        }

        /// <summary>
        /// удаление избранного
        /// </summary>
        public void Remove(Point coords)
        {
            if (_favorites != null)
            {
               // The remove request goes out whenever the array is not null, even if no local
               // entry has these coords.
               _request.mapRemoveFavorite(coords);
                for (int i = 0; i < _favorites.Length; i++)
                {
                    if (_favorites[i].coords == coords)
                    {
                        int index = i;
                        int length = _favorites.Length;
                        length--;

                        if (index < length)
                        {
                            // Later entries shift one place left. For example, with length 5 and a
                            // match at position 1, three elements move from positions 2–4 to 1–3,
                            // position 4 is cleared and the array shrinks to 4. Only the first
                            // match is removed.
                            System.Array.Copy(_favorites, index + 1, _favorites, index, length - index);
                        }

                        _favorites[length] = null;
                        System.Array.Resize(ref _favorites, length);

                        OnChange();
                        break;
                    }
                }
            }
        }
    }
}
