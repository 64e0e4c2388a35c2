/*
 * Once the research window link appears, each timer tick looks for the window item whose category
 * the records map gives for the object id. When it is found, polling stops, the arrow points at
 * the item's icon and a click on the item's Button completes the action. If the linked component
 * is missing, the action completes with false; while the item is absent, polling simply continues.
 */
using Injection;
using Pirates;
using Pirates.Records;
using Pirates.Tutorial;
using Pirates.UI.Views;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Pirates.Managers
{
    public sealed class GuideDetectClickOnResearchIconAction : GuideDetectClickOnTargetAction
    {
        [Inject]
        private ResearchesRecordMap _researchesRecordMap;
        
        private readonly int _objectId;
        
        public GuideDetectClickOnResearchIconAction(int objectId, UILinkKey key, ArrowDirection rotation, Type skipCommand = null)
            : base(key, rotation, skipCommand)
        {
            _objectId = objectId;
        }

        public override void Dispose()
        {
            base.Dispose();
            TimerManager.TICK -= TimerOnTick;
        }

        protected override void OnLinkAdded(Component component)
        {
            TimerManager.TICK += TimerOnTick;
        }

        private void TimerOnTick()
        {
            if (null == _component)
            {
                Complete(false);
                return;
            }

            // The category is looked up again on every tick until the item is found.
            string category = _researchesRecordMap.CategoryBySkillId(_objectId);
            ResearchWindowItemView item = (_component as ResearchWindowView).GetItemByCategory(category);
            
            if (null == item)
            {
                return;
            }
            TimerManager.TICK -= TimerOnTick;

            _btnAction = null == _btnAction ? item.GetComponent<Button>() : _btnAction;
            _btnAction = null == _btnAction ? item.GetComponentInChildren<Button>() : _btnAction;

            ShowArrow(item.Icon);

            _btnAction.onClick.AddListener(SuccessComplete);
        }
    }
}
