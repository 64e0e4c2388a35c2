/*
 * Opens a battle result window and waits for the player to click its tutorial close button. Once
 * that button's link appears, the darkness animation and the arrow are started on the next timer
 * tick that passes the pause time. Until then nothing is pointed at.
 */
using Pirates.Managers;
using Tasks;
using UnityEngine;

namespace Pirates.Tutorial
{
	public sealed class TutorialShowBattleResultsAction : TutorialDetectClickOnTargetAction
	{
		/// <summary>
		/// Zero pause means the check passes on the first tick whose time is later than when the
		/// link was added.
		/// </summary>
		private const float kPauseTime = 0f;
		
		[Injection.Inject]
		private IWindowsManager _windowsManager;
		[Injection.Inject]
		private global::Managers.ITimer _timer;

		private readonly WindowId _windowId;

		private float _endTime;

		public TutorialShowBattleResultsAction(WindowId windowId, ArrowDirection rotation) : 
			base(UILinkKey.TutorialReportWindowView_CloseButton, rotation)
		{
			_windowId = windowId;
		}

		public override void Dispose()
		{
			base.Dispose();
			_timer.TICK -= TimerOnTick;
		}

		public override bool Do()
		{
			// The base Do runs first, so link watching is in place before the window opens and
			// registers its close button.
			bool result = base.Do();
			
			_windowsManager.Open(_windowId, null);

			return result;
		}
		
		/// <summary>
		/// Animate does nothing here; the base animation runs from TimerOnTick once the close
		/// button is available.
		/// </summary>
		protected override void Animate()
		{
		}

		protected override void OnLinkAdded(Component component)
		{
			// Defers the base button hookup to TimerOnTick instead of doing it now.
			_endTime = Time.time + kPauseTime;
			_timer.TICK += TimerOnTick;
		}

		private void TimerOnTick()
		{
			if (Time.time > _endTime)
			{
				_timer.TICK -= TimerOnTick;
				
				base.Animate();

				// The component is fetched again by key rather than reusing the one passed to
				// OnLinkAdded.
				base.OnLinkAdded(UILinkStorageManager.GetComponent(_key));
			}
		}
		
		protected override float Value
		{
			get { return base.Value; }
			// Assignments to Value are discarded in this class.
			set { }
		}
	}
}
