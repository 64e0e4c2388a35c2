/*
 * Shows the info tab from a DetailInfoEventTabModel: description, clan warning, achievement
 * thresholds, league, points with a slider, and pooled rows for tasks and reward tiers. Outside
 * handlers subscribe through OneListener objects, which are bound to the buttons in OnEnable and
 * unbound in OnDisable. Applying a new model scrolls the tab back to the top, and every model
 * change redraws all fields and rows.
 */
using System;
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public sealed class DetailInfoEventTabView : BehaviourWithModel<DetailInfoEventTabModel>, ILocalizeableContainer
    {
        private Action<Component> _localeazableCreated;

        [SerializeField]
        private ButtonBehaviour _btnClan;
        [SerializeField]
        private ButtonBehaviour _btnInfo;
        /// <summary>
        /// The listeners hold outside handlers across disable and enable, so only the button
        /// bindings need to be rebuilt.
        /// </summary>
        private readonly OneListener _onInfoClickListener = new OneListener();
        private readonly OneListener _onGotoClanClickListener = new OneListener();

        [SerializeField]
        private Image _imgTopIcon;
        
        [SerializeField]
        private GameObject _goClanWarningContainer;
        [SerializeField]
        private Text _txtWarning;
        [SerializeField]
        private Text _txtDescription;

        [SerializeField]
        private GameObject[] _goAchievements;
        [SerializeField]
        private Text[] _txtAchivements;
        [SerializeField]
        private Text _txtAchivementTitle;
        [SerializeField]
        private Text _txtAchivementDescription;
        
        [SerializeField]
        private Text _txtLeagueName;
        [SerializeField]
        private Image _imgLeagueIcon;
        
        [SerializeField]
        private Text _txtPointsValue;
        [SerializeField]
        private Text _txtPointsName;
        [SerializeField]
        private Slider _sldrPoints;

        [SerializeField]
        private ComponentPoolFactory _tasksPoolFactory;
        [SerializeField]
        private ComponentPoolFactory _rewardsPoolFactory;

        public event Action ON_INFO_CLICK
        {
            add { _onInfoClickListener.Add(value); }
            remove { _onInfoClickListener.Remove(value); }
        }

        public event Action ON_GOTO_CLAN_CLICK
        {
            add { _onGotoClanClickListener.Add(value); }
            remove { _onGotoClanClickListener.Remove(value); }
        }

        public Action<Component> LocaleazableCreated
        {
            get { return _localeazableCreated; }
            set { _localeazableCreated = value; }
        }


        protected override void OnEnable()
        {
            base.OnEnable();
            _btnInfo.onClick.AddListener(_onInfoClickListener.Invoke);
            _btnClan.onClick.AddListener(_onGotoClanClickListener.Invoke);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // RemoveAllListeners drops every listener on these buttons, not only the ones added in
            // OnEnable.
            _btnInfo.onClick.RemoveAllListeners();
            _btnClan.onClick.RemoveAllListeners();
        }

        protected override void OnApplyModel(DetailInfoEventTabModel model)
        {
            base.OnApplyModel(model);
            if (model == null)
            {
                return;
            }
            // A normalized position of 1 is the top of a vertical scroll view.
            GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        }

        protected override void OnModelChanged(DetailInfoEventTabModel model)
        {
            _txtDescription.text = model.Description;
            
            _goClanWarningContainer.SetActive(model.IsNeedClanWarning);
            // The clan button and the warning's parent object are shown only while the warning
            // text is non-empty.
            _btnClan.gameObject.SetActive(!string.IsNullOrEmpty(model.Warning));
            _txtWarning.text = model.Warning;
            _txtWarning.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(model.Warning));

            _txtAchivementTitle.text = model.AchivementTitle;
            _txtAchivementDescription.text = model.AchivementDescription;
            foreach (var achievement in _goAchievements)
            {
                // Achievement objects appear only for a clan competition that has started and
                // where the player has a clan, since the warning is empty in that case.
                achievement.SetActive(model.IsClan && string.IsNullOrEmpty(model.Warning) && model.ShowAchivements);    
            }
            // Writes into _txtAchivements by the same index, so there must be at least as many
            // labels as thresholds in the model.
            for (var i = 0; i < model.Achivements.Length; i++)
            {
                _txtAchivements[i].text = TextsUtilites.GetNumberText(model.Achivements[i]);
            }

            _txtLeagueName.text = model.LeagueName;
            _imgLeagueIcon.SetSprite(model.LeagueIcon);

            _imgTopIcon.SetSprite(model.Image);

            _txtPointsName.text = model.PointsName;
            _txtPointsValue.text = model.PointsValue;
            _sldrPoints.value = model.PointsProgress;

            // Every row goes back to the pool, and the rows needed are taken again by 1-based
            // index. HideUnusedInstances at the end hides rows left over from a longer earlier
            // list.
            _tasksPoolFactory.PutInstancesToPool();
            _btnInfo.gameObject.SetActive(model.IsClan);
            var index = 1;
            foreach (var task in model.Tasks)
            {
                var taskView = _tasksPoolFactory.Get<TaskInfoEventItemView>(index++);
                taskView.Model = task;
            }

            _rewardsPoolFactory.PutInstancesToPool();
            index = 1;
            foreach (var rewardContainer in model.Rewards)
            {
                var infoView = _rewardsPoolFactory.Get<RewardContainerInfoEventItemView>(index++);
                infoView.Model = rewardContainer;
            }
            _tasksPoolFactory.HideUnusedInstances();
            _rewardsPoolFactory.HideUnusedInstances();
        }
    }
}
