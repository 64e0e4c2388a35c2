/*
 * Holds the data types and the mediator for a clan battle list window. ClanBattleEntity holds the
 * rows, and ClanBattleItemEntity carries one row's display strings, sprite and id.
 * ClanBattleItemView copies an entity into its text and image fields and exposes a CLICK event
 * keyed by battle id. ClanBattleWindowMediator fills the window title and one fixed row in
 * ShowStart and subscribes to the view's CLICK. It removes that subscription in UnMediate.
 */
using Injection;
using Pirates.Managers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Windows
{
    public class ClanBattleEntity
    {
        public List<ClanBattleItemEntity> Items;
    }

    public class ClanBattleItemEntity
    {
        public int BattleId;
        public string Title;
        public AsyncSprite Icon;
        public string AttackName;
        public string VS;
        public string DefenceName;
        public string Time;
        public string Date;
    }

    public class ClanBattleItemView : MonoBehaviour
    {
        [SerializeField] private Text _titleText;
        [SerializeField] private Image _iconImage;
        [SerializeField] private Text _attackNameText;
        [SerializeField] private Text _defenceText;
        [SerializeField] private Text _timeText;
        [SerializeField] private Text _dateText;

        /// <summary>
        /// Battle id of the shown entity, saved by SetContent.
        /// </summary>
        private int _battleId;

        private OneListener<int> _clickListener = new OneListener<int>();

        public event System.Action<int> CLICK
        {
            add { _clickListener.Add(value); }
            remove { _clickListener.Remove(value); }
        }

        /// <summary>
        /// Updates each assigned text or image; unassigned fields are skipped through Unity's bool
        /// conversion. entity must not be null, because BattleId is read first.
        /// </summary>
        public void SetContent(ClanBattleItemEntity entity)
        {
            _battleId = entity.BattleId;

            if (_titleText)
            {
                _titleText.text = entity.Title;
            }
            if (_iconImage)
            {
                _iconImage.SetSprite(entity.Icon);
            }
            if (_attackNameText)
            {
                _attackNameText.text = entity.AttackName;
            }
            if (_defenceText)
            {
                _defenceText.text = entity.DefenceName;
            }
            if (_timeText)
            {
                _timeText.text = entity.Time;
            }
            if (_dateText)
            {
                _dateText.text = entity.Date;
            }
        }
    }

    public class ClanBattleWindowMediator : BaseWindowMediator<ClanBattleWindowView>
    {
        [Inject]
        LocalizationManager _localization;
        [Inject]
        ISpriteManager _spriteManager;
        [Inject]
        Pirates.Utilities.TimeFormat _timeFormat;

        /// <summary>
        /// Builds a single row: a localized title, fixed name strings, an avatar sprite, and the
        /// current time shown twice, as HH:mm and as dd/MM/yyyy.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();

            Target.TitleLabel = _localization.Get("clan_battles");

            var entity = new ClanBattleEntity();
            var list = new List<ClanBattleItemEntity>();
            entity.Items = list;

            var item = new ClanBattleItemEntity();
            item.Title = _localization.Get("clan_attack_win");
            item.AttackName = "Attack Name";
            item.DefenceName = "Defence Name";
            item.VS = "VS TODO";
            item.Icon = _spriteManager.GetSprite("avatar_back");
            // Seconds since the Unix epoch are computed from the local DateTime.Now and truncated
            // to int before DateFormat formats them.
            item.Time = _timeFormat.DateFormat((int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds, "HH:mm");
            item.Date = _timeFormat.DateFormat((int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds, "dd/MM/yyyy");
            list.Add(item);

            Target.SetContent(entity);

            // Subscribed after SetContent; UnMediate removes it, so each ShowStart is expected to
            // be paired with an UnMediate.
            Target.CLICK += ClickHandler;
        }

        public override void UnMediate()
        {
            Target.CLICK -= ClickHandler;

            base.UnMediate();
        }

        private void ClickHandler(int battleId)
        {
            
        }
    }
}
