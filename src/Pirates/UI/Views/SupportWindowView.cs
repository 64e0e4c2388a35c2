/*
 * Two-tab support window whose tabs are keyed by the strings "ask_question" and "my_question".
 * Initialize maps each key to its ShaderSwitcher and GroupSwitcher, wires the two tab buttons, and
 * puts both tabs in the unselected state with their container views hidden. A tab change, from a
 * button or from SwitchTab, runs SelectTabView to swap which group and shader are switched, and
 * reports the key through TAB_BUTTON_CLICK. Initialize has to run before any tab is selected,
 * because SelectTabView looks keys up in the maps it fills.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class SupportWindowView : BaseWindowView
    {
        public event Action<string> TAB_BUTTON_CLICK
        {
            add { _onIndexChange.Add(value); }
            remove { _onIndexChange.Remove(value); }
        }

        #region Seriliaze variables

        [SerializeField] private Button _askQuestionButton;
        [SerializeField] private Button _myQuestionButton;
        [SerializeField] private Text _askQuestionButtonText;
        [SerializeField] private Text _myQuestionQuestionButtonText;
        [SerializeField] private GroupSwitcher _askQuestionGroupSwitcher;
        [SerializeField] private GroupSwitcher _myQuestionGroupSwitcher;
        [SerializeField] private ShaderSwitcher _askQuestionShaderSwitcher;
        [SerializeField] private ShaderSwitcher _myQuestionShaderSwitcher;
        [SerializeField] private MyQuestionsContainerView _myQuestionsesContainerView;
        [SerializeField] private AskQuestionContainerView _askQuestionContainerView;
        [SerializeField] private NotificationBubbleComponentView _bubbleComponentView;

        #endregion

        #region Private properties

        /// <summary>
        /// Holds the key of the selected tab. It is null until the first selection, so the first
        /// click on either button always switches.
        /// </summary>
        private string _currentTab;
        private ShaderSwitcher _selectedShaderSwitcher;
        private GroupSwitcher _selectedGroupSwitcher;
        /// <summary>
        /// These key-to-switcher maps are filled by Initialize and read by SelectTabView.
        /// </summary>
        private readonly Dictionary<string, GroupSwitcher> _groupSwitcherCollection = new Dictionary<string, GroupSwitcher>();
        private readonly Dictionary<string, ShaderSwitcher> _shaderSwitcherCollection = new Dictionary<string, ShaderSwitcher>();
        private readonly OneListener<string> _onIndexChange = new OneListener<string>();

        #endregion

        public void Initialize()
        {
            // Clearing first lets Initialize run again without Dictionary.Add throwing on keys
            // that already exist.
            _groupSwitcherCollection.Clear();
            _shaderSwitcherCollection.Clear();
            _askQuestionButton.onClick.AddListener(OnAskQuestionButtonClick);
            _myQuestionButton.onClick.AddListener(OnMyQuestionClick);


            _shaderSwitcherCollection.Add("ask_question", _askQuestionShaderSwitcher);
            _shaderSwitcherCollection.Add("my_question", _myQuestionShaderSwitcher);
            _groupSwitcherCollection.Add("ask_question", _askQuestionGroupSwitcher);
            _groupSwitcherCollection.Add("my_question", _myQuestionGroupSwitcher);

            _myQuestionsesContainerView.gameObject.SetActive(false);
            _askQuestionContainerView.gameObject.SetActive(false);

            // A shader Switch(true) together with a group Switch(false) is the unselected look,
            // which SelectTabView also restores on the tab it leaves.
            foreach (KeyValuePair<string, ShaderSwitcher> pair in _shaderSwitcherCollection)
            {
                pair.Value.Switch(true);
            }

            foreach (KeyValuePair<string, GroupSwitcher> pair in _groupSwitcherCollection)
            {
                pair.Value.Switch(false);
            }
            
        }

        private void OnMyQuestionClick()
        {
            // A repeated click on the open tab does nothing and raises no event.
            if (_currentTab != "my_question")
            {
                _currentTab = "my_question";
                SelectTabView(_currentTab);
                _onIndexChange.Invoke(_currentTab);
            }
        }

        private void OnAskQuestionButtonClick()
        {
            if (_currentTab != "ask_question")
            {
                _currentTab = "ask_question";
                SelectTabView(_currentTab);
                _onIndexChange.Invoke(_currentTab);
            }
        }

        /// <summary>
        /// Unlike the button handlers, this raises TAB_BUTTON_CLICK even when index is already the
        /// current tab, and raises it before the view changes.
        /// </summary>
        public void SwitchTab(string index)
        {
            _currentTab = index;
            _onIndexChange.Invoke(_currentTab);
            this.SelectTabView(index);
        }

        public void SetAskQuestionButtonText(string value)
        {
            _askQuestionButtonText.text = value;
        }

        public void SetMyQuestionsButtonText(string value)
        {
            _myQuestionQuestionButtonText.text = value;
        }

        /// <summary>
        /// Reverts the previous tab first, then selects the new one with the opposite switch
        /// values. The previous references are null only before the first selection.
        /// </summary>
        private void SelectTabView(string index)
        {
            if (_selectedGroupSwitcher != null)
            {
                _selectedGroupSwitcher.Switch(false);
            }

            if (_selectedShaderSwitcher != null)
            {
                _selectedShaderSwitcher.Switch(true);
            }

            _selectedGroupSwitcher = _groupSwitcherCollection.GetValue(index);
            _selectedGroupSwitcher.Switch(true);

            _selectedShaderSwitcher = _shaderSwitcherCollection.GetValue(index);
            _selectedShaderSwitcher.Switch(false);
        }

        #region Properties

        public MyQuestionsContainerView MyQuestionsesContainewView
        {
            get { return _myQuestionsesContainerView; }
        }

        public AskQuestionContainerView AskQuestionContainerView
        {
            get { return _askQuestionContainerView; }
        }

        public NotificationBubbleComponentView MyQuestionNotofocationBubble
        {
            get { return _bubbleComponentView; }
        }

        #endregion
    }
}
