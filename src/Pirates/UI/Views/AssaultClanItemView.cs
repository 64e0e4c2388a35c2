/*
 * Displays one clan assault row and reports clicks on it. OnApplyModel writes what comes with a
 * new model (avatars, player names, member and troop counts). OnModelChanged refreshes the timer
 * text, timer title and progress slider, which the mediator's timer ticks keep changing. The three
 * buttons feed two events: the row button sends the whole model, and both info buttons send a user
 * id on BTN_INFO_CLICK.
 */
using UnityEngine;
using UnityEngine.UI;

using Core;

using Pirates.UI.Models;

using System;

using Utilities;

using Map;

using Logger = Common.Utilities.Logger;

namespace Pirates.UI.Views
{
    public sealed class AssaultClanItemView : BehaviourWithModel<AssaultClanModel>
    {
        [SerializeField]
        private ImageOverride _imgAttackingPlayerAvatar;
        [SerializeField]
        private ImageOverride _imgDefendingPlayerAvatar;
        [SerializeField]
        private Text _txtAttackingPlayerName;
        [SerializeField]
        private Text _txtDefendingPlayerName;
        [SerializeField]
        private Text _txtCountMembers;
        [SerializeField]
        private Text _txtCountTroops;
        [SerializeField]
        private Text _txtTimer;
        [SerializeField]
        private ButtonBehaviour _btnItem;
        [SerializeField]
        private ButtonBehaviour _btnAttackingPlayerInfo;
        [SerializeField]
        private ButtonBehaviour _btnDefendingPlayerInfo;
        [SerializeField]
        private Slider _sldProgress;
        [SerializeField]
        private Text _txtTimerTitle;

        private OneListener<AssaultClanModel> _onItemClickListener = new OneListener<AssaultClanModel>();
        private OneListener<int> _onBtnInfoClickListener = new OneListener<int>();

        public event Action<AssaultClanModel> ITEM_CLICK
        {
            add { _onItemClickListener.Add(value); }
            remove { _onItemClickListener.Remove(value); }
        }

        public event Action<int> BTN_INFO_CLICK
        {
            add { _onBtnInfoClickListener.Add(value); }
            remove { _onBtnInfoClickListener.Remove(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Listeners are added on enable and all runtime listeners are removed on disable, so a
            // row that is disabled and re-enabled ends with one listener per button.
            _btnItem.onClick.AddListener(OnBtnScrollItemAssaultsClanHandler);
            _btnAttackingPlayerInfo.onClick.AddListener(OnBtnInfoHandler);
            _btnDefendingPlayerInfo.onClick.AddListener(OnBtnInfo1Handler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _btnItem.onClick.RemoveAllListeners();
            _btnAttackingPlayerInfo.onClick.RemoveAllListeners();
            _btnDefendingPlayerInfo.onClick.RemoveAllListeners();
        }

        protected override void OnApplyModel(AssaultClanModel clanModel)
        {
            base.OnApplyModel(clanModel);

            // A null model leaves every field as it last was, since nothing is written.
            if (clanModel == null)
            {
                return;
            }

            _imgAttackingPlayerAvatar.SetSprite(clanModel.AttackingPlayerAvatar);
            _imgDefendingPlayerAvatar.SetSprite(clanModel.DefendingPlayerAvatar);

            _txtAttackingPlayerName.text = clanModel.Info.Sender.Name;
            _txtDefendingPlayerName.text = clanModel.Info.DefendingPlayer.Name;
            _txtCountMembers.text = clanModel.CountMembersName;
            _txtCountTroops.text = clanModel.CountTroopsName;
        }

        protected override void OnModelChanged(AssaultClanModel clanModel)
        {
            // These are the fields that change while an assault runs, so they are redrawn on every
            // model change and not only when a model is applied.
            _txtTimer.text = clanModel.LabelRemainingTime;

            _sldProgress.value = clanModel.Progress;

            _txtTimerTitle.text = clanModel.TimerTitleLabel;

            // The progress bar is hidden while the assault is InBattle and shown in every other
            // status.
            _sldProgress.gameObject.SetActive(clanModel.Info.Status != AssaultStatus.InBattle);
        }

        private void OnBtnScrollItemAssaultsClanHandler()
        {
            _onItemClickListener.SafeInvoke(Model);
        }

        private void OnBtnInfoHandler()
        {
            // The attacking side sends Info.UserId and the defending button sends
            // DefendingPlayer.Id; both go out on the same event, so a listener cannot tell which
            // side was clicked.
            _onBtnInfoClickListener.SafeInvoke(Model.Info.UserId);
        }

        private void OnBtnInfo1Handler()
        {
            _onBtnInfoClickListener.SafeInvoke(Model.Info.DefendingPlayer.Id);
        }
    }
}
