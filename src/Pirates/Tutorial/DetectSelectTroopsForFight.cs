/*
 * Tutorial step that makes the player drag the troop slider once the enemy battle HUD view exists.
 * OnLinkExisted zeroes the slider, moves its RectTransform under the tutorial block view and sets
 * it as the slide hint target. The first value change at or above 0.25 pins the slider to a
 * quarter of its maximum and completes the step. Dispose clears the hint and puts the slider back
 * under its saved parent.
 */
using System.Reflection;
using Pirates.Managers;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pirates.Tutorial
{
    public sealed class DetectSelectTroopsForFight:TutorialWaitForExistKey
    {
        private Transform _parent;
        private HUDEnemyBattleView _enemyBattleView;
        private RectTransform _trSliderComponent;

        public DetectSelectTroopsForFight()
            : base(UILinkKey.HUDEnemyBattleView)
        {
        }

        public override void Dispose()
        {
            base.Dispose();

            TutorialManager.SlideTarget = null;

            if(null != _enemyBattleView)
            {
                _enemyBattleView.ON_SLIDER_VALUE_CHANGE -= OnSliderValueChange;
            }

            if(null != _trSliderComponent)
            {
                // If the saved parent no longer exists, the moved slider is destroyed instead of
                // being left under the block view.
                if(null != _parent)
                {
                    _trSliderComponent.SetParent(_parent);
                }
                else
                {
                    Object.Destroy(_trSliderComponent.gameObject);
                }
            }
        }

        protected override bool OnLinkExisted()
        {
            _enemyBattleView = UILinkStorageManager.GetComponent<HUDEnemyBattleView>(Key);
            _enemyBattleView.SliderComponent.value = 0;
            _trSliderComponent = _enemyBattleView.SliderComponent.GetComponent<RectTransform>();

            _parent = _trSliderComponent.parent;
            _trSliderComponent.SetParent(UILinkStorageManager.GetComponent(UILinkKey.TutorialBlockView).transform);

            _enemyBattleView.ON_SLIDER_VALUE_CHANGE += OnSliderValueChange;

            TutorialManager.SlideTarget = _trSliderComponent;
            
            // Returns false, so completion waits for the slider handler.
            return false;
        }

        private void OnSliderValueChange(float value)
        {
            if(value >= 0.25f)
            {
                // Unsubscribes before writing the value, so that the write cannot reach this
                // handler again through this subscription.
                _enemyBattleView.ON_SLIDER_VALUE_CHANGE -= OnSliderValueChange;

                EventSystemWrapper.current.SetSelectedGameObject(null);
                // Event system input is turned off only while the value is pinned, and the same
                // method name is used as the key for the matching enable call.
                EventSystemWrapper.SetEnable(MethodBase.GetCurrentMethod().Name, false);
                _enemyBattleView.SliderComponent.value = 0.25f * _enemyBattleView.SliderComponent.maxValue;
                EventSystemWrapper.SetEnable(MethodBase.GetCurrentMethod().Name, true);
                
                Complete(true);
            }
        }
    }
}
