/*
 * Runs the craft window for the slot type carried in the window data. On show it sorts the craft
 * list and feeds it into the view through a main-thread task that steps the view's loader and
 * yields a frame after each run of more than 10 ms of work. A preloader covers the list until that
 * task completes. View events are subscribed in Mediate and removed in UnMediate, and info and
 * creation clicks open other windows with a path entry pointing back here. The scroll position is
 * saved per slot type on hide and restored when the next load finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Injection;
using MVC;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Components;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Records;
using Records.Initialization;
using Tasks;
using Types;
using UnityEngine;
using Utilities;
using Object = System.Object;

namespace Pirates.UI.Mediators
{
    public class CraftWindowMediator : BaseWindowMediator<CraftWindowView>
    {
        [Inject] private          LocalizationManager         _localizationManager;
        [Inject] private          RequirementRecordMap        _requirementRecordMap;
        [Inject] private          BuffManager                 _buffManager;
        [Inject] private          ItemsMap                    _itemsMap;
        [Inject] private          IInjector                   _injector;
        [Inject] private          CraftManager                _craftManager;
        [Inject] private          HeroSetsRecordMap           _heroSetsRecordMap;
        [Inject] private          ISpriteManager              _spriteManager;
        [Inject] private          ItemManager                 _itemManager;
        [Inject] private          HeroManager                 _heroManager;
        [Inject] private          ColorLevelItemConfigurator  _colorLevelItemConfigurator;
        [Inject] private          ITaskScheduler              _scheduler;
        
        /// <summary>
        /// The current data-loading task. ClearTask detaches and aborts it before a new load
        /// starts, on hide and on UnMediate, so a stale completion cannot reset the scroll position
        /// or the preloader.
        /// </summary>
        private                   ITask                       _dataTask;
        /// <summary>
        /// Scroll offsets kept per slot type for the life of this mediator; a type never saved
        /// reads back as 0.
        /// </summary>
        private readonly          Dictionary<HeroSlotType,float> _typePositions = new Dictionary<HeroSlotType, float>();

        public CraftWindowMediator()
        {
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.CLOSE_BUTTON_CLICK += CloseButtonClick;
            Target.OnChangeType += ChangeTypeHandler;
            Target.OnClickInfo += ClickInfoHandler;
            Target.OnClickCreation += ClickCreationHandler;
            Target.OnClickCharacteristicInfo += ClickCharacteristicInfoHandler;
            Target.OnClickAddValue += ClickAddValueHandler;
            Target.OnClickTableItemInfo += ClickTableItemInfoHandler;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.CLOSE_BUTTON_CLICK -= CloseButtonClick;
            Target.OnChangeType -= ChangeTypeHandler;
            Target.OnClickInfo -= ClickInfoHandler;
            Target.OnClickCreation -= ClickCreationHandler;
            Target.OnClickCharacteristicInfo -= ClickCharacteristicInfoHandler;
            Target.OnClickAddValue -= ClickAddValueHandler;
            Target.OnClickTableItemInfo -= ClickTableItemInfoHandler;
            // Disposing the view drops every subscriber on its events, and ClearTask then aborts
            // any load still running.
            Target.Dispose();
            ClearTask();
        }

        public override void ShowStart()
        {
            base.ShowStart();
            SetData();
        }

        public override void HideStart()
        {
            // The task is cleared before hiding so SetDataComplete cannot run during the hide; the
            // position is saved afterwards from the view's current scroll offset.
            ClearTask();
            base.HideStart();
            SavePosition();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        private void SetData()
        {
            // The title is looked up by the lower-cased name of the current slot type.
            Target.TitleLabel = _localizationManager.Get(Type.ToString().ToLower());
            Target.EnableTabs = false;
            Target.LevelToName = _colorLevelItemConfigurator.LevelToNameLocalize();
            ClearTask();
            // The preloader stays visible until SetDataComplete hides it after the task finishes.
            Target.Preloader = true;
            _dataTask = _scheduler.Execute(ExecuteData(), TaskThreadExecute.Main);
            
            _dataTask.Complete += SetDataComplete;
        }

        /// <summary>
        /// Time-slices the view's SetData enumerator: it keeps stepping and yields one frame only
        /// once more than 10 ms of TickCount have passed since the last yield. For example, steps
        /// of 4, 4 and 4 ms reach 12 ms, so it yields after the third. Each step's duration and the
        /// label the view yielded are logged.
        /// </summary>
        private IEnumerator ExecuteData()
        {
            var startTick = Environment.TickCount;
            // CraftData is passed as a delegate, so the list is only built when the view's
            // enumerator reaches its data step.
            var enumrator =  Target.SetData(CraftData, _localizationManager.Get("create"));
            Func<bool> moveNext = () =>
            {
                var stepStartTick = Environment.TickCount;
                var b = enumrator.MoveNext();
                var tickDiff = (Environment.TickCount - stepStartTick);
                Debug.Log("PROCESS:" + tickDiff+" >>> "+enumrator.Current);
                return b;
            };
            while (moveNext())
            {
                var diff = Environment.TickCount - startTick;
                if (diff > 10)
                {
                    startTick = Environment.TickCount;
                    yield return null;
                }
            }
        }

        private void ClearTask()
        {
            if(_dataTask!=null)
            {
                _dataTask.Complete-= SetDataComplete;
                _dataTask.Abort();
            }
        }

        private void SetDataComplete(ITask task)
        {
            SetPosition();
            Target.Preloader = false;
        }

        private void SetPosition()
        {
            // If no position was saved for this type, TryGetValue leaves position at 0 and the
            // list scrolls to the top.
            _typePositions.TryGetValue(Type, out var position);
            Target.ScrollPosition = position;
        }

        private void SavePosition()
        {
            if (_typePositions.ContainsKey(Type))
            {
                _typePositions[Type] = Target.ScrollPosition;
                return;
            }
            _typePositions.Add(Type,Target.ScrollPosition);
        }
        
        /// <summary>
        /// Reads the slot type from the window data. When the data is not SelectCraftWindowData it
        /// logs an exception and falls back to HeroSlotType.None.
        /// </summary>
        private HeroSlotType Type
        {
            get
            {
                var data = Data as SelectCraftWindowData;
                if (data == null)
                {
                    Log.Exception(new NullReferenceException("SelectCraftWindowData is null"));
                    return HeroSlotType.None;
                }

                return data.Type;
            }
        }

        private List<CraftItemInfo> CraftData()
        {
            // The list is sorted in place with Comparison before the view receives it.
            var items = _craftManager.CreateCraftItems(Type);
            items.Sort(Comparison);
            return items;
        }

            /// <summary>
            /// Groups items by hero level, then orders within each group. For example, at hero
            /// level 10: A (level 8, valid materials), B (level 10, invalid), C (level 12) and D
            /// (level 15) sort as A, B, C, D. A comes before B because valid materials win over
            /// level.
            /// </summary>
            private int Comparison(CraftItemInfo x, CraftItemInfo y)
            {
                // An item exactly at the hero level counts as at or below it in the first two
                // checks, so it always comes before any item above the hero level.
                if (x.HeroLevel <= _heroManager.Level && y.HeroLevel > _heroManager.Level)
                {
                    return -1;       
                }

                if (x.HeroLevel > _heroManager.Level && y.HeroLevel <= _heroManager.Level)
                {
                    return 1;
                }

                // Among reachable items, those with valid materials come first, then higher
                // levels, then lower Ids.
                if (x.HeroLevel <= _heroManager.Level && y.HeroLevel <= _heroManager.Level)
                {
                    if (x.ValidMaterials && !y.ValidMaterials)
                    {
                        return -1;       
                    }
                    if (!x.ValidMaterials && y.ValidMaterials)
                    {
                        return 1;
                    }

                    if (x.HeroLevel > y.HeroLevel)
                    {
                        return -1;
                    }
                    
                    if (x.HeroLevel < y.HeroLevel)
                    {
                        return 1;
                    }

                    if (x.Id > y.Id)
                    {
                        return 1;
                    }
                            
                    if (x.Id < y.Id)
                    {
                        return -1;
                    }
                }

                // Among items above the hero level, the nearest level comes first, then lower Ids.
                if (x.HeroLevel > _heroManager.Level && y.HeroLevel > _heroManager.Level)
                {
                    if (x.HeroLevel > y.HeroLevel)
                    {
                        return 1;
                    }
                    
                    if (x.HeroLevel < y.HeroLevel)
                    {
                        return -1;
                    }

                    if (x.Id > y.Id)
                    {
                        return 1;
                    }
                        
                    if (x.Id < y.Id)
                    {
                        return -1;
                    }
                }
                // Reached only when both items share a group, level and Id.
                return 0;
            }
        
        #region HANDLERS

        private void CloseButtonClick()
        {
            _windowManager.Close(WindowId.CRAFT_WINDOW, false);
        }

        private void ChangeTypeHandler(int type)
        {
        }
        private void ClickInfoHandler(int id)
        {
            // Unknown ids are ignored and no window opens.
            var item = _itemsMap.GetItemById(id);
            if (item == null)
            {
                return;
            }
            
            // The path entry carries this window's id and data together with the item's hero set
            // id.
            _windowManager.Open(WindowId.INFO_COMPLEMENT_WINDOW, new InfoComplectWindowData(item.heroSetId),new PathWindow{Id = Id, data = Data});
        }
        
        private void ClickCreationHandler(CraftItemInfo value)
        {
            // The clicked item info is handed unchanged to the thing-craft window.
            _windowManager.Open(WindowId.THING_CRAFT_WINDOW, new ThingCraftWindowData { Data = value},new PathWindow{Id = Id, data = Data});
        }

        private void ClickCharacteristicInfoHandler(int value)
        {
            Debug.Log("[CraftWindowMediator][ClickCharacteristicInfoHandler] value " + value);
        }

        private void ClickAddValueHandler(int value)
        {
            Debug.Log("[CraftWindowMediator][ClickAddValueHandler] value " + value);
        }
        
        private void ClickTableItemInfoHandler(int value)
        {
            Debug.Log("[CraftWindowMediator][ClickTableItemInfoHandler] value " + value);
        }
        #endregion HANDLERS
    }
}
