/*
 * Displays the VIP level-up popup and reports info button clicks through OnInfoButtonClick.
 * SetData chooses the title by VIP type, then writes the level and a status sentence built around
 * the level number, then the fixed strings. It needs VipLevelEntity assigned first. UpdateTimer
 * lets the mediator push countdown text on each tick. Each optional reference is guarded with
 * Unity's object truth test.
 */
using IncreasingVIPLevelPopup.Data;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class IncreasingVIPLevelPopupView : BaseWindowView
    {
        [SerializeField] private Text _youGot;
        [SerializeField] private Text _level;
        [SerializeField] private Text _description;        
        [SerializeField] private Text _timer;
        [SerializeField] private Text _info;
        [SerializeField] private Button _infoButton;

        public event Action OnInfoButtonClick;

        private void OnInfoButtonClickHandler()
        {
            if(OnInfoButtonClick != null)
            {
                OnInfoButtonClick(); 
            }
        }

        public VipLevelEntity VipLevelEntity { get; set; }

        private void Start()
        {
            if(_infoButton)
            {
                _infoButton.onClick.AddListener(OnInfoButtonClickHandler);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_infoButton)
            {
                _infoButton.onClick.RemoveListener(OnInfoButtonClickHandler);
            }
        }

        public void SetData(VipLevelInfo data)
        {
            if(data == null || VipLevelEntity == null)
            {
                return;
            }

            // Silver gets the silver title; every other type gets the gold title.
            TitleLabel = data.Type == global::Types.VIPType.Silver ? VipLevelEntity.NewSilverVipUp : VipLevelEntity.NewGoldVipUp;

            if (_level)
            {
                // For level 3 this reads 3, a space, then the level label.
                _level.text = string.Format("{0} {1}", data.Level.ToString(), VipLevelEntity.Lvl);
            }

            if (_description)
            {
                // The level number sits between the two status strings, for example status1, 3,
                // status2.
                _description.text = string.Format("{0} {1} {2}", VipLevelEntity.NewVipStatus1, data.Level.ToString(), VipLevelEntity.NewVipStatus2);
            }

            SetEntityData();
        }

        public void UpdateTimer(string time)
        {
            if(_timer)
            {
                _timer.text = time;
            }
        }

        private void SetEntityData()
        {
            if (VipLevelEntity == null)
            {
                return;
            }

            if(_youGot)
            {
                _youGot.text = VipLevelEntity.YouGot;
            }

            if(_info)
            {
                _info.text = VipLevelEntity.Info;
            }
        }
    }
}
