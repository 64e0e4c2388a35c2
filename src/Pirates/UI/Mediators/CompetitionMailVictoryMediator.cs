/*
 * Drives the window that shows a competition result message. Everything shown is derived on demand
 * from the SystemMessage record carried in the window data, whose numbered params are read as
 * competition id, league, checkpoint or position, and points. When the window starts showing, the
 * title is set, a preloader appears, and the view's SetData enumerator is stepped on the main
 * thread in time-sliced chunks; the task's completion hides the preloader. The getters chain
 * record to competition to reward tables to display entities, and each recomputes on every access.
 * The delete button removes the message by id and closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Pirates.Extensions;
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Types;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using Records;
using Records.Initialization;
using Tasks;
using UnityEngine;
using Utilities;
using Debug = UnityEngine.Debug;

namespace Pirates.UI.Mediators
{
    public class CompetitionMailVictoryMediator : BaseWindowMediator<CompetitionMailVictoryView>
    {
        [Inject]
        private LocalizationManager _localizationManager;
        
        [Inject]
        private ItemsMap _itemsMap;

        [Inject]
        private ItemManager _itemManager;

        [Inject]
        private CompetitionManager _competitionManager;

        [Inject]
        private ITaskScheduler _taskScheduler;

        [Inject]
        private SystemMessageConfigurator _systemMessageConfigurator;
        
        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private TimeFormat _timeFormat;
        
        [Inject]
        private PostManager _postManager;

        [Inject]
        private PlayerProfile _playerProfile;
        
        /// <summary>
        /// Task currently stepping the view's SetData; it is kept so a later UpdateView can detach
        /// from it and abort it before starting another.
        /// </summary>
        private ITask _dataTask;
        
        /// <summary>
        /// Calls base first, then hooks the delete click; a missing view is logged and the window
        /// is left without that handler.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);

            if (this.Target == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }
            
            this.Target.OnDeleteReportClick += TargetOnOnDeleteReportClick;
        }

        /// <summary>
        /// Mirrors Mediate so the delete handler added there is removed; otherwise the view would
        /// keep calling back into a mediator that is no longer attached.
        /// </summary>
        public override void UnMediate()
        {
            base.UnMediate();

            if (this.Target == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }
            
            this.Target.OnDeleteReportClick -= TargetOnOnDeleteReportClick;
        }

        /// <summary>
        /// Rebuilds the whole content from the current window data each time the window starts
        /// showing.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();

            if (this.Target == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }
            
            this.UpdateView();
        }

        public override void HideStart()
        {
            base.HideStart();
        }
        
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Removes only this message, by the id taken from the record (-1 when there is no record),
        /// then closes the window; the true flag is passed straight through to the post manager.
        /// </summary>
        private void TargetOnOnDeleteReportClick()
        {
            _postManager.RemoveSystemMessages(new List<long> { MessageId }, true);
            Close(false);
        }

        private void TargetOnRightArrowClick()
        {
            
        }

        private void TargetOnLeftArrowClick()
        {
            
        }
        
        /// <summary>
        /// Any earlier fill task is aborted first, so two SetData runs never interleave on the same
        /// view. The preloader stays on until SetDataComplete runs from the scheduled task.
        /// </summary>
        private void UpdateView()
        {
            this.ClearTask();
            this.Target.TitleLabel = _localizationManager.Get(_systemMessageConfigurator.GetTitle(DataType));
            this.Target.Preloader = true;
            
            // TaskThreadExecute.Main asks the scheduler to run the wrapping enumerator on the main
            // thread.
            _dataTask = this._taskScheduler.Execute(ExecuteData(), TaskThreadExecute.Main);
            _dataTask.Complete += SetDataComplete;
            
        }
        
        /// <summary>
        /// Wraps the view's SetData enumerator so several of its steps run per scheduler pass.
        /// Steps are pulled in a tight loop, and control goes back only once more than 10 ms of
        /// Environment.TickCount have passed since the last yield. For example, with steps of 4 ms
        /// each, three steps run (12 ms &gt; 10) before one yield. The duration of each step is
        /// logged together with its current value.
        /// </summary>
        private IEnumerator ExecuteData()
        {
            var startTick = Environment.TickCount;
            // Entity is read once here; its getter builds a fresh object on every access.
            var enumrator = Target.SetData(Entity);
            Func<bool> moveNext = () =>
            {
                var t = Environment.TickCount;
                var result = enumrator.MoveNext();
                var diff = Environment.TickCount - t;
                Debug.Log("PROCESS:" + diff + " >>> " + enumrator.Current);
                return result;
            };
            while (moveNext())
            {
                var diff = Environment.TickCount - startTick;
                if (diff > 10)
                {
                    startTick = Environment.TickCount;
                    // Yields null rather than a wait object, so the loop resumes on the
                    // scheduler's next pass.
                    yield return null;
                }
            }
        }
        
        /// <summary>
        /// Complete is detached before Abort so the old task cannot turn off the preloader
        /// belonging to the fill that replaces it.
        /// </summary>
        private void ClearTask()
        {
            if (this._dataTask != null)
            {
                this._dataTask.Complete -= SetDataComplete;
                this._dataTask.Abort();
            }
        }
        
        private void SetDataComplete(ITask task)
        {
            Target.Preloader = false;
        }

        /// <summary>
        /// Snapshot of everything the view needs, assembled from the getters below. The arrows are
        /// always off and delete is always on. Date and time both come from the record's time
        /// field, with the time part formatted as hours:minutes.
        /// </summary>
        private CompetitionMailVictoryEntity Entity
        {
            get
            {
                return new CompetitionMailVictoryEntity()
                {
                    CompetitionTitle = CompetitionTitle,
                    CompetitionDescription = CompetitionDescription,
                    Banner = _spriteManager.GetSprite("icon_lot_01"),
                    DateText = _timeFormat.DateFormat2(DataTime),
                    TimeText = _timeFormat.DateFormat(DataTime, "HH:mm"),
                    BonusesLabel = _localizationManager.Get("reward"),
                    Bonuses = Bonuses,
                    DeleteButtonText = _localizationManager.Get("dell"),
                    DeleteButtonEnable = true,
                    RightArrowEnable = false,
                    LeftArrowEnable = false
                };
            }
        }

        /// <summary>
        /// Turns each reward item into a display entry: the name is localized from the item record
        /// and the count becomes the description text. Items whose id the items map does not know
        /// are logged and skipped, so this list can be shorter than Rewards.
        /// </summary>
        private List<CompetitionRewardEntity> Bonuses
        {
            get
            {
                var list = new List<CompetitionRewardEntity>();
                if (this.Rewards == null)
                {
                    return list;
                }
                
                foreach (var item in this.Rewards)
                {
                    var record = _itemsMap.GetItemById(item.id);
                    if (record == null)
                    {
                        MVC.Log.Exception(new NullReferenceException());
                        continue;
                    }

                    list.Add(new CompetitionRewardEntity()
                    {
                        Title = _localizationManager.Get(record.name),
                        Description = item.count.ToString(),
                        IconSprite = _spriteManager.GetSprite(record.icon)
                    });
                }

                return list;
            }
        }

        /// <summary>
        /// Picks the reward set that matches the message type: a checkpoint message uses the league
        /// and checkpoint reward, and a win message uses the league and position top reward. Any
        /// other type, a missing record, an unknown competition or an absent matching entry yields
        /// an empty list.
        /// </summary>
        private List<ItemLevelCount> Rewards
        {
            get
            {
                var itemLevalCounts = new List<ItemLevelCount>();
                if (this.Record == null || Competition == null)
                {
                    return itemLevalCounts;
                }

                switch (this.DataType)
                {
                    case SystemMessageType.CHECKPOINT_PASSED:
                        var checkpointReward = this.Reward;
                        if (checkpointReward != null)
                        {
                            itemLevalCounts = checkpointReward.items.ToList();
                        }
                        break;
                    case SystemMessageType.COMPETITION_WIN:
                        var winReward = this.TopReward;
                        if (winReward != null)
                        {
                            itemLevalCounts = winReward.items.ToList();
                        }
                        break;
                }

                return itemLevalCounts;
            }
        }

        private CompetitionRewardRecord Reward
        {
            get
            {
                if (Competition == null)
                {
                    return null;
                }

                // The first entry wins if several share the same league and checkpoint.
                return Competition.rewards.FirstOrDefault(x => x.league == this.League && x.checkpoint == this.Checkpoint);
            }
        }

        private CompetitionTopRewardRecord TopReward
        {
            get
            {
                if (Competition == null)
                {
                    return null;
                }

                return Competition.rewardsTop.FirstOrDefault(x => x.league == this.League && x.position == this.Position);
            }
        }

        /// <summary>
        /// Builds the body text from a localized format chosen by message type and by whether the
        /// competition is a clan one. Each argument is wrapped in a rich-text color tag: points and
        /// competition title for both types, plus the final position for a win. Any other type
        /// gives an empty string.
        /// </summary>
        private string CompetitionDescription
        {
            get
            {
                var text = string.Empty;
                if (Competition == null)
                {
                    return text;
                }
                
                switch (this.DataType)
                {
                    case SystemMessageType.CHECKPOINT_PASSED:
                        var checkpointFormat = _localizationManager.Get(this.IsClan
                            ? "competition_mail_check_clan"
                            : "competition_mail_check");
                        text = string.Format(checkpointFormat, "<color=#e73434>" + this.Points + "</color>", "<color=#e73434>" + this.CompetitionTitle + "</color>");
                        break;
                    case SystemMessageType.COMPETITION_WIN:
                        var winFormat = _localizationManager.Get(this.IsClan
                            ? "competition_mail_win_clan"
                            : "competition_mail_win");
                        text = string.Format(winFormat, "<color=#e73434>" + this.Points + "</color>", "<color=#e73434>" + this.CompetitionTitle + "</color>", "<color=#e73434>" + this.Position + "</color>");
                        break;
                }

                return text;
            }
        }
        
        private string CompetitionTitle
        {
            get
            {
                if (Competition == null)
                {
                    return string.Empty;
                }

                return _localizationManager.Get(Competition.name);
            }
        }
        
        /// <summary>
        /// Looked up through the competition manager on every access; with no record the id passed
        /// is -1.
        /// </summary>
        private CompetitionRecord Competition
        {
            get
            {
                return _competitionManager.GetById(this.CompetitionId);
            }
        }

        /// <summary>
        /// Returns UNKNOWN when no record is present, which makes the description and reward
        /// switches fall through to empty results.
        /// </summary>
        private SystemMessageType DataType
        {
            get
            {
                if (this.Record != null)
                {
                    return this.Record.type;
                }

                return SystemMessageType.UNKNOWN;
            }
        }
        
        private bool IsClan
        {
            get
            {
                if (Competition != null)
                {
                    return Competition.type == CompetitionType.Clan;
                }

                return false;
            }
        }

        /// <summary>
        /// -1 marks a missing record here and in the other numeric getters below.
        /// </summary>
        private int Points
        {
            get
            {
                if (this.Record != null)
                {
                    return this.Record.param4;
                }

                return -1;
            }
        }

        /// <summary>
        /// Position and Checkpoint both read param3; which meaning applies depends on DataType,
        /// since a win message uses it as the position and a checkpoint message uses it as the
        /// checkpoint.
        /// </summary>
        private int Position
        {
            get
            {
                if (this.Record != null)
                {
                    return this.Record.param3;
                }

                return -1;
            }
        }
        
        private int Checkpoint
        {
            get
            {
                if (this.Record != null)
                {
                    return this.Record.param3;
                }

                return -1;
            }
        }
        
        private int League
        {
            get
            {
                if (this.Record != null)
                {
                    return this.Record.param2;
                }

                return -1;
            }
        }

        private string UserName
        {
            get
            {
                return _playerProfile.PlayerInfo.UserName;
            }
        }

        private int DataTime
        {
            get
            {
                if (this.Record != null)
                {
                    return this.Record.time;
                }

                return -1;
            }
        }

        private int CompetitionId
        {
            get
            {
                if (this.Record != null)
                {
                    return this.Record.param1;
                }

                return -1;
            }
        }

        private int MessageId
        {
            get
            {
                if (this.Record != null)
                {
                    return this.Record.id;
                }

                return -1;
            }
        }

        /// <summary>
        /// Source of every derived value: the SystemMessage inside the window data, or null when
        /// the window was opened with data of another type.
        /// </summary>
        private Pirates.Net.Summary.SystemMessage Record
        {
            get
            {
                var data = this.Data as CompetitionMailVictoryWindowData;
                if (data != null)
                {
                    return data.Record;
                }

                return null;
            }
        }
    }
}
