/*
 * Bubble UI for one archipelago. Its text properties read and write serialized Text fields, Gerb
 * forwards to GerbView.SetContent, and IsSelf switches a state machine. MapWorldToolTipView fills
 * it and moves it through rectTransform.
 */
using MVC.Unity;
using Pirates.UI.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    public class MapWorldInfoArchipelagoView : MonoBehaviour
    {
        [SerializeField] private Text _level;
        [SerializeField] private Text _name;
        [SerializeField] private GerbView _gerbView;
        [SerializeField] private Text _clanName;
        [SerializeField] private Text _worldName;
        [SerializeField] private Text _worldCount;

        public RectTransform top;
        public RectTransform bottom;
        public RectTransform rectTransform;

        [SerializeField] private StateMachine _stateMachine;

        public string Level
        {
            get { return _level.text; }
            set { _level.text = value; }
        }

        public string Name
        {
            get { return _name.text; }
            set { _name.text = value; }
        }

        public GerbEntity Gerb
        {
            set { _gerbView.SetContent(value); }
        }

        public string ClanName
        {
            get { return _clanName.text; }
            set { _clanName.text = value; }
        }

        /// <summary>
        /// KingName writes the _worldName text and KingCount writes the _worldCount text; the
        /// tooltip fills them with the king name and the server count.
        /// </summary>
        public string KingName
        {
            get { return _worldName.text; }
            set { _worldName.text = value; }
        }

        public string KingCount
        {
            get { return _worldCount.text; }
            set { _worldCount.text = value; }
        }

        /// <summary>
        /// The getter returns false whatever was set. The setter applies the state "my" for true
        /// and "enemy" for false.
        /// </summary>
        public bool IsSelf
        {
            get { return false;}
            set { _stateMachine.ApplyState(value ? "my" : "enemy"); }
        }

        /// <summary>
        /// The scale is forced back to one both on enable and on disable.
        /// </summary>
        private void OnEnable()
        {
            transform.localScale = Vector3.one;
        }
        
        private void OnDisable()
        {
            transform.localScale = Vector3.one;
        }
    }
}
