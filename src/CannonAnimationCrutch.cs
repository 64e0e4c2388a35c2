/*
 * Relays animation events to effects. Start takes the serialized AnimationMediator, or the one on
 * the same GameObject, and subscribes to its event callback. Each event whose key equals the
 * attack name triggers Attack on the serialized effect component. OnDestroy removes the
 * subscription.
 */
using UnityEngine;
using Common.Utilities;

  public class CannonAnimationCrutch : MonoBehaviour
  {
      
      [SerializeField]
      private Locations.LocationObjectEffectComponent _locationObjectEffectComponent = null;

      [SerializeField]
      private AnimationMediator _animation = null;

      private void Start()
      {
          _animation = _animation ?? GetComponent<AnimationMediator>();
          
          if(_animation) {
              _animation.OnCallBackAnimationEvent += OnCallBackAnimationEvent;
          }
      }

      private void OnDestroy()
      {
          if(_animation) {
              _animation.OnCallBackAnimationEvent -= OnCallBackAnimationEvent;
          }
      }

      private void OnCallBackAnimationEvent(string animationKey)
      {
          if( animationKey == AnimationConfig.AttackAnimation ) {
              Attack();
          }
      }

      public void Attack()
      {
          // When no effect component is assigned, this logs a highlighted message and skips the
          // attack.
          if (!_locationObjectEffectComponent)
          {
              Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "_locationObjectEffectComponent is null");
              return;
          }
          _locationObjectEffectComponent.Attack();
      }
  }
