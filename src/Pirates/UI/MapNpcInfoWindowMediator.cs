/*
 * Drives the map window that shows a monster cell: it reads the monster at the window's
 * coordinates, fills a fresh MapNpcInfoEntity with localized labels, live HP and level, hero info
 * and attack requirements, and hands it to the view. While the window is open it listens to the
 * grid cell, hero, energy and serial-attack events, and it runs a repeating task that redraws the
 * energy countdown; UnMediate and OnIntentClose undo both. Button events from the view go to
 * handlers that open other windows or queue actions. The attack handlers check energy and free
 * march slots before they send a march request. If the cell no longer holds a monster, the window
 * closes itself and queues the generic cell window instead.
 */
using System;
using Map;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using UnityEngine;
using Tasks;
using Pirates.Managers.Actions;
using Records;
using Pirates.Records;
using Utilities;
using Pirates.UI.Windows;

namespace Pirates.UI
{
    public class MapNpcInfoWindowMediator : BaseWindowMediator<MapNpcInfoWindowView>
    {
        [Injection.Inject] private MapFavoriteManager _favoriteManager;
        [Injection.Inject] private MapWorldManager _worldManager;
        [Injection.Inject] private LocalizationManager _localization;
        [Injection.Inject] private MapGridManager _gridManager;
        [Injection.Inject] private ISpriteManager _spriteManager;
        [Injection.Inject] private MapNpcRecordMap _mapNpcRecordMap;
        [Injection.Inject] private HeroManager _heroManager;
        [Injection.Inject] private TimeFormat _timeFormat;
        [Injection.Inject] private MapServerRequest _serverRequest;
        [Injection.Inject] private MapEnergyManager _mapEnergyManager;
        [Injection.Inject] private global::Managers.ActionManager _actionManager;
        [Injection.Inject] private ClanManager _clanManager;
        [Injection.Inject] private PlayerInfo _playerInfo;
        [Injection.Inject] private MapHeroManager _mapHeroManager;
        [Injection.Inject] private RequirementRecordMap _requirementRecordMap;
        [Injection.Inject] private MapNpcSerialAttackManager _serialAttackManager;
        [Injection.Inject] private MapUserNpcManager _mapUserNpcManager;
        [Injection.Inject] private MapUserMarchManager _mapUserMarchManager;
        [Injection.Inject] private ITaskScheduler _taskScheduler;
        [Injection.Inject] private INotificationManager _notificationManager;

        /// <summary>
        /// Handle of the repeating energy-countdown task; it is aborted before being replaced or on
        /// close, so at most one loop per window writes to the view.
        /// </summary>
        private ITask _energyUpdateTask;

        public MapNpcInfoWindowMediator()
        {
        }

        /// <summary>
        /// Only the view's button events are hooked here; data subscriptions are made later by
        /// UpdateData, once the window starts showing.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.FAVOURITE += TargetOnFavourite;
            Target.ADD_ENERGY += TargetOnAddEnergy;
            Target.ATTACK += TargetOnAttack;
            Target.POWER_ATTACK += TargetOnPowerAttack;
            Target.CANCEL += TargetOnCancel;
            Target.UPGRADE_SKILL += TargetOnUpgradeSkill;
            Target.INFO += TargetOnInfo;
            Target.CLANS += TargetOnClans;
            Target.HERO_INFO += TargetOnHeroInfo;
        }

        /// <summary>
        /// Besides removing the button handlers, this repeats the data cleanup of OnIntentClose, so
        /// subscriptions are released even when the window is torn down without a close intent.
        /// </summary>
        public override void UnMediate()
        {
            base.UnMediate();

            Target.FAVOURITE -= TargetOnFavourite;
            Target.ADD_ENERGY -= TargetOnAddEnergy;
            Target.ATTACK -= TargetOnAttack;
            Target.POWER_ATTACK -= TargetOnPowerAttack;
            Target.CANCEL -= TargetOnCancel;
            Target.UPGRADE_SKILL -= TargetOnUpgradeSkill;
            Target.INFO -= TargetOnInfo;
            Target.CLANS -= TargetOnClans;
            Target.HERO_INFO -= TargetOnHeroInfo;

            // WindowData is null when Data is not a MapNpcInfoWindowData; in that case the cell
            // lookup is skipped and only the manager events are released.
            var grid = WindowData != null ? _gridManager.Get(WindowData.ServerId) : null;
            if (grid != null)
                grid.Subscribe(WindowData.Coords).CHANGE -= UpdateData;
            _mapHeroManager.CHANGE -= UpdateData;
            _heroManager.OnChangeEnergy -= UpdateEnergy;
            _serialAttackManager.CHANGE -= UpdateSerialAttack;
            _serialAttackManager.TICK -= UpdateSerialAttack;
            
            if (_energyUpdateTask != null)
            {
                _energyUpdateTask.Abort();
                _energyUpdateTask = null;
            }
        }

        /// <summary>
        /// The first fill of the view happens here; later refreshes come from the events that
        /// UpdateData subscribes.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();
            UpdateData();
        }

        /// <summary>
        /// Rebuilds the whole view from the cell, records and managers, then refreshes energy and
        /// the serial bonus and (re)arms the subscriptions and the countdown task.
        /// </summary>
        private void UpdateData()
        {
            // NpcData walks the grid on every access, so it is read once and kept for the whole
            // rebuild.
            var npc = NpcData;

            if (npc != null)
            {
                Target.IsFavourite = _favoriteManager.IsFavorite(WindowData.Coords);
                Target.IsFavouriteAvailable = _worldManager.IsUserServer;

                // The entity comes back with placeholder title, icons and level; the lines below
                // overwrite them with the monster's and the hero's real values.
                MapNpcInfoEntity entity = GetEntity();

                var npcRecord = _mapNpcRecordMap.Get(npc.id);

                entity.Title = _localization.Get(npcRecord.name);
                entity.Description = _localization.Get(UIText.MAP_MONSTER_DESCR);

                entity.Hp = npc.hp;
                // Hp is the live value from the cell, while MaxHp comes from the record's data for
                // the monster's current level, so the view can show, for example, 340 of 500.
                entity.MaxHp = npcRecord.GetLevel(npc.level).hp;
                // Built as the localized level label, then ": ", then the number, so level 7 ends
                // in ": 7".
                entity.Level = _localization.Get(UIText.Lvl_b) + ": " + npc.level;
                entity.Icon = _spriteManager.GetSprite(npcRecord.icon);
                entity.HeroName = _heroManager.Name;
                entity.HeroIcon = _spriteManager.GetSprite(_heroManager.Icon);
                entity.HeroLevel = _heroManager.Level.ToString();

                // The three flags are inverted: true means the requirement is not met, so the view
                // shows that requirement as missing.
                entity.RequirementNeedClan = !_playerInfo.HasClan;
                entity.RequirenemtNeedHero = !_mapHeroManager.HeroAvailable;
                entity.RequirementNeedSkill = !_mapHeroManager.AvailableNpcCard(npc.id, npc.level);

                // Gives the localized "skill needed" text followed by the required card's
                // localized name in double quotes; the card depends only on the monster level.
                entity.NeedSkillDescription = _localization.Get(UIText.MAP_MONSTER_SKILL_NEEDED) + ": \"" + _localization.Get(_mapHeroManager.GetNeedNpcCardName(npc.level)) + "\"";
                entity.TimeMarchTitle = _localization.Get(UIText.MAP_MONSTER_MACHE_TIME);
                // March time from the hero to this monster's coordinates, with MarchType.Npc,
                // formatted by the same options used for every time in this window.
                entity.TimeMarchValue = _timeFormat.BuildFormat(_mapUserNpcManager.GetMarchTime(NpcData.coords, MarchType.Npc), false, true, true, true, true);

                entity.ClanTitle = _localization.Get(UIText.Clan);

                Target.SetContent(entity);

                Target.IsUserServer = _worldManager.IsUserServer;

                // Called after SetContent so the energy and serial-attack values are written over
                // the freshly set content.
                UpdateEnergy();
                UpdateSerialAttack();

                // UpdateData runs again on every cell, hero or energy change, so these += lines
                // run each time; the events keep one copy of a handler, so nothing stacks up.
                _gridManager.Get(WindowData.ServerId).Subscribe(WindowData.Coords).CHANGE += UpdateData;
                _mapHeroManager.CHANGE += UpdateData;
                _heroManager.OnChangeEnergy += UpdateEnergy;
                _serialAttackManager.CHANGE += UpdateSerialAttack;
                // UpdateData can run many times, so the previous loop is stopped before a new one
                // starts; otherwise several loops would update the view at once.
                if (_energyUpdateTask != null)
                    _energyUpdateTask.Abort();
                // The loop touches the view, so it is scheduled on the main thread.
                _energyUpdateTask = _taskScheduler.Execute(UpdateTimeTask(), Tasks.TaskThreadExecute.Main);
            }
            else
            {
                // Coordinates and server id are read before Close so the queued action gets the
                // values this window was showing.
                var coords = WindowData.Coords;
                var serverId = WindowData.ServerId;
                Close(false);
                // The monster is gone from the cell, so the window is replaced by the generic cell
                // window for the same place.
                _actionManager.AddAction(new ActionMapOpenCellWindow(coords, serverId));
                return;
            }
        }

        /// <summary>
        /// Stops the countdown loop and drops every data subscription made by UpdateData and
        /// UpdateSerialAttack before the base close handling runs.
        /// </summary>
        protected override void OnIntentClose()
        {
            if (_energyUpdateTask != null)
            {
                _energyUpdateTask.Abort();
                _energyUpdateTask = null;
            }

            _gridManager.Get(WindowData.ServerId).Subscribe(WindowData.Coords).CHANGE -= UpdateData;
            _mapHeroManager.CHANGE -= UpdateData;
            _heroManager.OnChangeEnergy -= UpdateEnergy;
            _serialAttackManager.CHANGE -= UpdateSerialAttack;
            _serialAttackManager.TICK -= UpdateSerialAttack;

            base.OnIntentClose();
        }

        /// <summary>
        /// Shown when an attack is tried while the map being viewed is not the user's own server.
        /// </summary>
        private void NotifyBaseOnAnotherServer()
        {
            _notificationManager.NotifyError(_localization.Get(UIText.ERR_MAP_OTHER_ARCH));
        }

        /// <summary>
        /// Null unless the current grid has a cell at the window's coordinates whose type is Npc;
        /// every caller treats null as "no monster here" and stops.
        /// </summary>
        private MapNpc NpcData
        {
            get
            {
                var cell = _gridManager.Current.Get(WindowData.Coords);
                return (cell != null && cell.Type == MapCellType.Npc) ? cell.GetData<MapNpc>() : (null);
            }
        }

        /// <summary>
        /// Reached from UpdateData or from manager events while the window is subscribed; does
        /// nothing when the cell no longer holds a monster.
        /// </summary>
        private void UpdateSerialAttack()
        {
            var npc = NpcData;
            if (npc == null)
                return;
            var data = _serialAttackManager.Get(npc.objectId);
            if (data.Available)
            {
                // Runs on every refresh while the bonus is available; TICK keeps one copy of a
                // handler, so it is listed only once.
                _serialAttackManager.TICK += UpdateSerialAttack;
                Target.SetBonusSerialAttack(_timeFormat.BuildFormat(data.RemainingTime, false, true, true, true, true), data.Bonus + "%");
            }
            else
            {
                _serialAttackManager.TICK -= UpdateSerialAttack;
                Target.SetNonBonusSerialAttack();
            }
        }

        /// <summary>
        /// Never ends by itself; it runs until the task is aborted, redrawing the energy line every
        /// 0.1 seconds so the refill countdown keeps moving.
        /// </summary>
        private System.Collections.IEnumerator UpdateTimeTask()
        {
            while (true)
            {
                UpdateEnergyTime();
                yield return new TaskWait(0.1f);
            }
        }

        /// <summary>
        /// Pushes current energy, maximum energy and the formatted time left until the next refill.
        /// </summary>
        private void UpdateEnergyTime()
        {
            Target.UpdateEnergy(
                _heroManager.Energy,
                _heroManager.MaxEnergyLevel,
                _timeFormat.BuildFormat(_heroManager.EnergyRemainingTime, false, true, true, true, true)
                );
        }

        /// <summary>
        /// Besides the energy line, this recomputes the attack prices and which attack buttons are
        /// enabled; it does nothing once the monster is gone.
        /// </summary>
        private void UpdateEnergy()
        {
            var npc = NpcData;

            if (npc != null)
            {
                UpdateEnergyTime();

                var count = _mapEnergyManager.GetNpcAttackCount(npc.id, npc.level);
                var simpleAttackEnergy = _mapEnergyManager.GetNpcAttackShotPrice(npc.id, npc.level, 1);
                // The power-attack price shown is the larger of the two-shot price and
                // GetNpcEnergyAvailable for this monster and level.
                var powerAttackEnergy = Mathf.Max(_mapEnergyManager.GetNpcAttackShotPrice(npc.id, npc.level, 2), _mapEnergyManager.GetNpcEnergyAvailable(npc.id, npc.level));
                // The power-attack count is never shown below 2: a count of 0 or 1 shows 2, while
                // a count of 5 shows 5.
                var powerAttackCount = Mathf.Max(2, count);

                Target.UpdateAttackEnergy(simpleAttackEnergy.ToString(), powerAttackEnergy.ToString(), powerAttackCount.ToString());

                // The single attack needs a count of at least 1 and the power attack at least 2,
                // and both also require the user's own server.
                Target.AttackAvailable = count > 0 && _worldManager.IsUserServer;
                Target.PowerAttackAvailable = count > 1 && _worldManager.IsUserServer;
            }
        }

        /// <summary>
        /// Null when the window was opened with data of another type.
        /// </summary>
        public MapNpcInfoWindowData WindowData
        {
            get { return Data as MapNpcInfoWindowData; }
        }

        private void TargetOnHeroInfo()
        {
            _windowManager.Open(WindowId.HERO_WINDOW, null, this);
        }

        private void TargetOnInfo()
        {
            _windowManager.Open(WindowId.MAP_NPC_ABOUT, new MapNpcAboutWindowData(WindowData.Coords, WindowData.ServerId), this);
        }

        /// <summary>
        /// Looks up the requirement id for the card this monster level needs; if it is found, the
        /// bonus upgrade window opens for it, otherwise only a log line is written.
        /// </summary>
        private void TargetOnUpgradeSkill()
        {
            var npc = NpcData;
            if (npc != null)
            {
                int requirementId;
                if (_mapHeroManager.TryGetIdNpcCardRequirement(npc.level, out requirementId))
                    _windowManager.Open(WindowId.BONUS_UPGRADE_WINDOW, new BonusUpgradeWindowData(requirementId, string.Empty, null), this);
                else
                {
                    MVC.Log.Info(Channel.Log, "requirement not found");
                }
            }
        }

        private void TargetOnClans()
        {
            // The PathWindow carries this window's id and data into the clan window action.
            _actionManager.AddAction(new ActionOpenClanWindow(ClanCreateTabId.SEARCH, new PathWindow(Id, Data)));
        }

        private void TargetOnCancel()
        {
            Close(false);
        }

        /// <summary>
        /// A power attack sends as many shots as the count allows, but at least 2. For example, a
        /// count of 4 sends 4; a count of 1 asks for 2, so Attack fails the energy check and queues
        /// the not-enough-energy action instead.
        /// </summary>
        private void TargetOnPowerAttack()
        {
            if (_worldManager.IsUserServer)
            {
                var npc = NpcData;
                if (npc != null)
                {
                    var count = Mathf.Max(2, _mapEnergyManager.GetNpcAttackCount(npc.id, npc.level));
                    // The window closes only when a march request was actually sent.
                    if (Attack(count))
                        Close(false);
                }
            }
            else
            {
                NotifyBaseOnAnotherServer();
            }
        }

        /// <summary>
        /// Sends one shot; the window stays open if Attack queued an energy or march-limit action
        /// instead.
        /// </summary>
        private void TargetOnAttack()
        {
            if (_worldManager.IsUserServer)
            {
                if (NpcData != null)
                {
                    if (Attack(1))
                        Close(false);
                }
            }
            else
            {
                NotifyBaseOnAnotherServer();
            }
        }

        /// <summary>
        /// Checks in a fixed order: enough energy for count shots, then a free march slot, then a
        /// valid object id. Each failing check queues its own action or log line, and true is
        /// returned only after the server request is sent.
        /// </summary>
        private bool Attack(int count)
        {
            var npc = NpcData;
            if (_mapEnergyManager.GetNpcAttackCount(npc.id, npc.level) < count)
            {
                // нет энергии для атаки
                _actionManager.AddAction(new ActionMapOpenNotEnoughtEnergy(npc, count));
            }
            else if (_mapUserMarchManager.Available <= 0)
            {
                _actionManager.AddAction(new ActionOpenMarchLimit());
            }
            else
            {
                // The object id comes from the grid of the window's server; -1 means no object was
                // found at the coordinates, and then no request is sent.
                var objId = _gridManager.GetObjectId(WindowData.ServerId, WindowData.Coords);
                if (count >= 1 && objId != -1)
                {
                    _serverRequest.mapAddNPCMarch(WindowData.ServerId, objId, count, WindowData.Coords);
                    return true;
                }
                else MVC.Log.Info(Channel.Log, "not enough energy");
            }

            return false;
        }

        private void TargetOnAddEnergy()
        {
            // The add-energy flow opens only while energy is below the maximum; at full energy the
            // button does nothing.
            if (_heroManager.Energy < _heroManager.MaxEnergyLevel)
                _actionManager.AddAction(new ActionMapOpenAddEnergy(this));
        }

        private void TargetOnFavourite()
        {
            _windowManager.Open(WindowId.MAP_EDIT_FAVOURITE, new EditorFavouriteWindowData(WindowData.Coords, WindowData.ServerId), this);
        }

        /// <summary>
        /// Builds a new entity with every fixed label localized; title, level, hero fields and both
        /// icons get placeholder text and a placeholder sprite until UpdateData writes the real
        /// values.
        /// </summary>
        private MapNpcInfoEntity GetEntity()
        {
            MapNpcInfoEntity data = new MapNpcInfoEntity();

            data.Title = _localization.Get(UIText.SHUTKA_BD);
            data.Icon = _spriteManager.GetSprite("icon_shutka");
            data.Coords = WindowData.Coords;
            data.Level = _localization.Get(UIText.SHUTKA_BD);

            data.HeroLevel = _localization.Get(UIText.SHUTKA_BD);
            data.HeroName = _localization.Get(UIText.SHUTKA_BD);
            data.HeroIcon = _spriteManager.GetSprite("icon_shutka");

            data.ButtonCancel = _localization.Get(UIText.Close);
            data.ButtonAddEnergy = _localization.Get(UIText.ADD);
            data.ButtonAttack = _localization.Get(UIText.MAP_MONSTER_ATTACK_SIMPLE);
            data.ButtonPowerAttack = _localization.Get(UIText.MAP_MONSTER_ATTACK_SERIAL);
            data.ButtonUpgrade = _localization.Get(UIText.Move);

            data.NeedClanButton = _localization.Get(UIText.CLANS);
            data.NeedClanTitle = _localization.Get(UIText.MAP_MONSTER_NO_CLAN);
            data.NeedClanDescription = _localization.Get(UIText.MAP_MONSTER_NO_CLAN_2);

            data.NeedHeroTitle = _localization.Get(UIText.MAP_MONSTER_HERO_BUSY);
            data.NeedHeroDescription = _localization.Get(UIText.MAP_MONSTER_HERO_BUSY_2);

            data.NeedSkillTitle = _localization.Get(UIText.SKILL_NEEDED);
            data.NeedSkillDescription = _localization.Get(UIText.MAP_MONSTER_SKILL_NEEDED);
            data.NeedSkillUpgradeButton = _localization.Get(UIText.Move);

            data.RequirementTitle = _localization.Get(UIText.MAP_MONSTER_NEED_TO_ATTACK);
            data.RequirementNeedSkillTitle = _localization.Get(UIText.MAP_MONSTER_NEED_TO_ATTACK);
            data.RequirementNeedClanTitle = _localization.Get(UIText.MAP_MONSTER_CLAN);
            data.RequirementNeedSkillTitle = _localization.Get(UIText.MAP_MONSTER_SKILL);
            data.RequirementNeedHeroTitle = _localization.Get(UIText.MAP_MONSTER_HERO);

            data.HeroEnergyTitle = _localization.Get(UIText.MAP_HERO_ENERGY_NOT_MAX);
            data.HeroEnergyMaxTitle = _localization.Get(UIText.MAP_HERO_ENERGY_MAX);

            data.SerialAttackTitle = _localization.Get(UIText.SERIAL_ATTACK);
            data.SerialAttackDescription = _localization.Get(UIText.MAP_MONSTER_SERIAL_ATTACK);
            data.SerialAttackBonusTitle = _localization.Get(UIText.MAP_MONSTER_SERIAL_ATTACK_BNS);
            data.SerialAttackTimeTitle = _localization.Get(UIText.MAP_MONSTER_SERIAL_TIME_REMAIN);

            data.BeatTitle1 = _localization.Get(UIText.MAP_MONSTER_ATTACK);
            data.BeatTitle2 = _localization.Get(UIText.MAP_MONSTER_ATTACK);

            return data;
        }
    }

    /// <summary>
    /// Plain data passed to the view's SetContent; a new one is built on each UpdateData, so views
    /// don't see stale values between refreshes.
    /// </summary>
    public class MapNpcInfoEntity
    {
        public string Title;
        public AsyncSprite Icon;
        public Point Coords;
        public string Level;
        public int Hp;
        public int MaxHp;
        public string HeroName;
        public string HeroLevel;
        public string HeroEnergyTitle;
        public string HeroEnergyMaxTitle;
        public AsyncSprite HeroIcon;
        public string ButtonAddEnergy;
        public string ButtonAttack;
        public string ButtonPowerAttack;
        public string ButtonUpgrade;
        public string ButtonCancel;
        public string Description;

        public string SerialAttackTitle;
        public string SerialAttackDescription;
        public string SerialAttackBonusTitle;
        public string SerialAttackTimeTitle;

        public string NeedSkillUpgradeButton;
        public string NeedSkillTitle;
        public string NeedSkillDescription;

        public string NeedClanButton;
        public string NeedClanTitle;
        public string NeedClanDescription;

        public string NeedHeroTitle;
        public string NeedHeroDescription;

        public string RequirementTitle;
        /// <summary>
        /// These three flags are true when the matching requirement is missing, and they select
        /// which requirement blocks the view shows.
        /// </summary>
        public bool RequirementNeedSkill;
        public bool RequirementNeedClan;
        public bool RequirenemtNeedHero;
        public string RequirementNeedSkillTitle;
        public string RequirementNeedClanTitle;
        public string RequirementNeedHeroTitle;

        public string TimeMarchTitle;
        public string TimeMarchValue;

        public string ClanTitle;

        public string BeatTitle1;
        public string BeatTitle2;
    }
}
