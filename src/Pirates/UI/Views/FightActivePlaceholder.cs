/*
 * One row of the active-fights list. It shows an enemy's icon, name, rating, clan, coordinates and
 * time, and reports its fight, auto-fight and info buttons as events carrying FightId. Properties
 * write straight through to their UI components, so apart from FightId and the listener lists the
 * row keeps no state of its own. Button handlers are attached in OnEnable and detached in
 * OnDisable, so a row parked inactive in a pool ignores clicks. FightId must be set before a click
 * for the event to name the right fight.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class FightActivePlaceholder : MonoBehaviour
    {
        [SerializeField]
        ImageOverride _icon;

        [SerializeField]
        Text _name;

        [SerializeField]
        Button _infoButton;

        [SerializeField]
        Text _ratingTitle;

        [SerializeField]
        Text _ratingValue;

        [SerializeField]
        Text _clanTitle;

        [SerializeField]
        Text _clanValue;

        [SerializeField]
        Text _coordsTitle;

        [SerializeField]
        Text _coordsValue;

        [SerializeField]
        Text _timeTitle;

        [SerializeField]
        Text _timeValue;

        [SerializeField]
        Text _currentBattle;

        [SerializeField]
        ButtonLabel _fightButton;

        [SerializeField]
        ButtonLabel _autoFightButton;

        /// <summary>
        /// Its toggled flag is both written and read back by IsAttack.
        /// </summary>
        [SerializeField]
        SpriteToggle _spriteToggle;

        /// <summary>
        /// Each list backs one of the custom events below; subscribers are added and removed
        /// through the event accessors and called with FightId.
        /// </summary>
        readonly OneListener<long> _autoFightListener = new OneListener<long>();
        readonly OneListener<long> _fightListener = new OneListener<long>();
        readonly OneListener<long> _infoListener = new OneListener<long>();
        public event Action<long> AUTO_FIGHT
        {
            add
            {
                _autoFightListener.Add(value);
            }
            remove
            {
                _autoFightListener.Remove(value);
            }
        }
        public event Action<long> FIGHT
        {
            add
            {
                _fightListener.Add(value);
            }
            remove
            {
                _fightListener.Remove(value);
            }
        }
        public event Action<long> INFO
        {
            add
            {
                _infoListener.Add(value);
            }
            remove
            {
                _infoListener.Remove(value);
            }
        }
        /// <summary>
        /// Setting this also shows or hides the auto-fight button, so auto-fight appears only on
        /// rows where IsAttack is true.
        /// </summary>
        public bool IsAttack
        {
            get
            {
                return _spriteToggle.toggled;
            }

            set
            {
                _spriteToggle.toggled = value;
                _autoFightButton.gameObject.SetActive(value);
            }
        }
        /// <summary>
        /// Passes the AsyncSprite through to ImageOverride; the getter returns what ImageOverride
        /// reports.
        /// </summary>
        public AsyncSprite Icon
        {
            get
            {
                return _icon.GetSprite();
            }
            set
            {
                _icon.SetSprite(value);
            }
        }
        public string Name
        {
            get
            {
                return _name.text;
            }
            set
            {
                _name.text = value;
            }
        }
        public string RatingTitle
        {
            get
            {
                return _ratingTitle.text;
            }
            set
            {
                _ratingTitle.text = value;
            }
        }
        public string RatingValue
        {
            get
            {
                return _ratingValue.text;
            }
            set
            {
                _ratingValue.text = value;
            }
        }
        public string ClanTitle
        {
            get
            {
                return _clanTitle.text;
            }
            set
            {
                _clanTitle.text = value;
            }
        }
        public string ClanValue
        {
            get
            {
                return _clanValue.text;
            }
            set
            {
                _clanValue.text = value;
            }
        }
        public string CoordsTitle
        {
            get
            {
                return _coordsTitle.text;
            }
            set
            {
                _coordsTitle.text = value;
            }
        }
        public string CoordsValue
        {
            get
            {
                return _coordsValue.text;
            }
            set
            {
                _coordsValue.text = value;
            }
        }
        public string TimeTitle
        {
            get
            {
                return _timeTitle.text;
            }
            set
            {
                _timeTitle.text = value;
            }
        }
        public string TimeValue
        {
            get
            {
                return _timeValue.text;
            }
            set
            {
                _timeValue.text = value;
            }
        }
        public string AttackButton
        {
            get
            {
                return _fightButton.text;
            }
            set
            {
                // The Unity object truth test skips the assignment when no button is assigned or
                // it has been destroyed; the getter has no such guard.
                if (_fightButton)
                {
                    _fightButton.text = value;
                }
            }
        }
        public string AutoAttackButton
        {
            get
            {
                return _autoFightButton.text;
            }
            set
            {
                _autoFightButton.text = value;
            }
        }
        public string CurrentBattle
        {
            get
            {
                return _currentBattle.text;
            }
            set
            {
                // The assignment is skipped when no label is assigned or it has been destroyed;
                // the getter has no such guard.
                if (_currentBattle)
                {
                    _currentBattle.text = value;
                }
            }
        }
        /// <summary>
        /// Assigned by FightsActiveWindowView.SetContent, and the value all three click events
        /// carry.
        /// </summary>
        public long FightId
        {
            get;
            set;
        }

        /// <summary>
        /// Drops the fight and info subscribers when the row is destroyed.
        /// </summary>
        void OnDestroy()
        {
            _fightListener.RemoveAll();
            _infoListener.RemoveAll();
        }

        /// <summary>
        /// Handlers follow the enabled state: they are attached each time the row becomes active
        /// and detached when it goes inactive, so a click listener is never added twice.
        /// </summary>
        void OnEnable()
        {
            UIUtils.AddClickListener(_fightButton, FightClickHandler);
            UIUtils.AddClickListener(_infoButton, InfoClickHandler);
            UIUtils.AddClickListener(_autoFightButton, AutoFightClickHandler);
        }

        void OnDisable()
        {
            UIUtils.RemoveClickListener(_fightButton, FightClickHandler);
            UIUtils.RemoveClickListener(_infoButton, InfoClickHandler);
            UIUtils.RemoveClickListener(_autoFightButton, AutoFightClickHandler);
        }

        /// <summary>
        /// Reads FightId at click time, so a reused row reports the id it was last given.
        /// </summary>
        void FightClickHandler()
        {
            _fightListener.Invoke(FightId);
        }

        void InfoClickHandler()
        {
            _infoListener.Invoke(FightId);
        }

        void AutoFightClickHandler()
        {
            _autoFightListener.Invoke(FightId);
        }
    }
}
