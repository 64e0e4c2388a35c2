/*
 * Unity view for the defense-battle HUD: the enemy's name, clan, emblem and rating, a battle timer
 * and a close button. Each property writes straight to its serialized UI element. The CLOSE event
 * is backed by a OneListener. That listener is hooked to the close button in OnEnable and unhooked
 * in OnDisable, so clicks are delivered only while the component is enabled; OnDestroy removes all
 * subscribers.
 */
using System;
using Pirates.UI.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class HUDBattleDefenseView : MonoBehaviour
    {
        [Header("ENEMY")]
        [SerializeField]
        private Text _enemyName;

        [SerializeField]
        private Text _enemyClanName;

        [SerializeField]
        private GerbView _enemyClanGerb;

        [SerializeField]
        private Text _enemyRating;

        [Header("TIME")]
        [SerializeField]
        private Text _timeTitle;

        [SerializeField]
        private Text _time;

        [SerializeField]
        private Text _baseAttack;

        /// <summary>
        /// The object switched by TimeEnabled is separate from the _time text, so hiding it leaves
        /// the text as it is.
        /// </summary>
        [SerializeField]
        private GameObject _timeEnabled;

        [Header("BUTTONS")]

        [SerializeField]
        private ButtonLabel _closeButton;

        /// <summary>
        /// Holds the CLOSE subscribers; the event accessors below add to it and remove from it.
        /// </summary>
        private readonly OneListener _closeListener = new OneListener();

        public event Action CLOSE
        {
            add
            {
                _closeListener.Add(value);
            }
            remove
            {
                _closeListener.Remove(value);
            }
        }

        public string Name
        {
            get
            {
                return _enemyName.text;
            }
            set
            {
                _enemyName.text = value;
            }
        }

        public string ClanName
        {
            get
            {
                return _enemyClanName.text;
            }
            set
            {
                _enemyClanName.text = value;
            }
        }

        public string BaseAttack
        {
            get
            {
                return _baseAttack.text;
            }
            set
            {
                _baseAttack.text = value;
            }
        }

        public GerbEntity ClanGerb
        {
            set
            {
                // Write-only. A null gerb hides the emblem object and is still passed to
                // SetContent.
                _enemyClanGerb.gameObject.SetActive(null != value);
                _enemyClanGerb.SetContent(value);
            }
        }

        public string Rating
        {
            get
            {
                return _enemyRating.text;
            }
            set
            {
                _enemyRating.text = value;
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

        public string Time
        {
            get
            {
                return _time.text;
            }

            set
            {
                _time.text = value;
            }
        }

        public bool TimeEnabled
        {
            get
            {
                return _timeEnabled.activeSelf;
            }
            set
            {
                _timeEnabled.SetActive(value);
            }
        }

        /// <summary>
        /// Reads and writes the caption of the ButtonLabel.
        /// </summary>
        public string ButtonClose
        {
            get
            {
                return _closeButton.text;
            }
            set
            {
                _closeButton.text = value;
            }
        }

        void OnDestroy()
        {
            // Removes every CLOSE subscriber when the view is destroyed.
            _closeListener.RemoveAll();
        }

        void OnEnable()
        {
            // Attached here and detached in OnDisable, so clicks reach subscribers only while the
            // component is enabled.
            UIUtils.AddClickListener(_closeButton, _closeListener);
        }

        void OnDisable()
        {
            UIUtils.RemoveClickListener(_closeButton, _closeListener);
        }
    }
}
