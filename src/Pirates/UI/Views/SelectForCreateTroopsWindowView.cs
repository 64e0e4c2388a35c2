/*
 * Exposes the unit-creation window's creation container, bonus container and tab bar to its
 * mediator, and sets the text of the two tab labels.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class SelectForCreateTroopsWindowView : BaseWindowView
    {
        [SerializeField] private SelectForCreateTroopsContainerView _selectForCreateContainer;
        [SerializeField] private SelectForCreateBonusContainerView _bonusContainer;
        [SerializeField] private TabBarComponent _tabBarComponent;
        [SerializeField] private Text _creationTabText;
        [SerializeField] private Text _bonusTabText;

        public void SetCreationTabText(string value)
        {
            _creationTabText.text = value;
        }

        public void SetBunusTabText(string value)
        {
            _bonusTabText.text = value;
        }

        /// <summary>
        /// Read-only accessors for the serialized children, through which the window mediator binds
        /// the containers to their child mediators and resets the tab index.
        /// </summary>
        public TabBarComponent TabComponent { get { return _tabBarComponent; } }
        public SelectForCreateTroopsContainerView SelectForCreate { get { return _selectForCreateContainer; } }
        public SelectForCreateBonusContainerView BonusContainer { get { return _bonusContainer; } }
    }
}
