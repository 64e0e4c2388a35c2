/*
 * Plays "Idle" at start and, each late frame, checks the current animation state. After the state
 * has stayed "Idle" for a random delay, it switches to "IdleFun". The delay is set when Idle is
 * entered and cleared when any other state is current. When no mediator is assigned in the
 * inspector, GetAnimator finds one under this object.
 */
using System;
using UnityEngine;

namespace Map.Animations
{
	public class MapNpcAnimationComponent : UnitAnimationComponent
	{
		[SerializeField]
		private AnimationMediator _currentAnimator;
		
		[SerializeField]
		private int _attacTypeQuantity = 3;
		
		[SerializeField]
		private bool _useRandomIdleFun = true;
		
		private bool _isIdleStart = false;
		private float _timeToFunAnimation;
		
		public void StartIdleFun()
		{
			if (Animator)
				Animator.Play("IdleFun");
		}

		void Start()
		{
			if (_currentAnimator)
			{
				_currentAnimator.Play("Idle");
			}
		}

		void LateUpdate()
		{
			IdleFunHandler();
		}
		
		/// <summary>
		/// Keeps the first AnimationMediator found on this object or its children when none was
		/// assigned.
		/// </summary>
		protected override AnimationMediator GetAnimator()
		{
			if (!_currentAnimator)
			{
				_currentAnimator = gameObject.GetComponentInChildren<AnimationMediator>();
			}

			return _currentAnimator;
		}

		private float min;
		private float max = 10f;

		private void IdleFunHandler()
		{
			if (!_useRandomIdleFun) return;

			AnimationState state = GetCurrentStateInfo();

			if (state == null) return;

			if (state.name == "Idle")
			{
				if (!_isIdleStart)
				{
					_isIdleStart = true;
					// The deadline uses unscaled time, so time scale has no effect on it; with min
					// 0 and max 10 the fun animation starts 0 to 10 seconds after Idle begins.
					_timeToFunAnimation = Time.unscaledTime +UnityEngine.Random.Range(min,max);
				}
				else
				{
					// Once the deadline passes, Play is requested on every frame for as long as
					// the state is still named Idle.
					if (Time.unscaledTime >= _timeToFunAnimation)
					{
						if (Animator)
							Animator.Play("IdleFun");
					}
				}
			}
			else
			{
				// Leaving Idle clears the timer, so the next Idle draws a fresh delay.
				if (_isIdleStart)
				{
					_isIdleStart = false;
					_timeToFunAnimation = 0f;
				}
			}
		}
	}
}
