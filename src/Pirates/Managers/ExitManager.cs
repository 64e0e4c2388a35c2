/*
 * Handles the Escape key on every timer tick while IsAccessToExit is set. It first steps back
 * through an open popup, then an open window. Only when neither closes and the game is on the
 * player base does it open a confirmation whose Yes button quits the application.
 */
using System;
using Common;
using Locations;
using Managers;
using Pirates.Net.Summary;
using Pirates.UI;
using Pirates.Utilities;
using UnityEngine;
using Injection;
using Logger = Common.Utilities.Logger;
using Object = UnityEngine.Object;
using Pirates.UI.WindowsData;
using MVC;
using Pirates.Types;

namespace Pirates.Managers
{
	public class ExitManager : Manager
	{
		[Inject]
		private TimerManager _timerManager;
		
		[Inject]
		private IWindowsManager _windowsManager;
		
		[Inject]
		private GameStateManager _gameStateManager;
		
		/// <summary>
		/// Turned on in Initialize; while it is false, Escape does nothing here.
		/// </summary>
		public bool IsAccessToExit { get; set; }
		
		protected override void Initialize()
		{
			base.Initialize();
			IsAccessToExit = true;
			_timerManager.TICK += TickHandler;
		}
		
		private void TickHandler()
		{
			if (IsAccessToExit && UnityEngine.Input.GetKeyDown(KeyCode.Escape))
			{
				if (_windowsManager.Back(WindowType.POPUP))
				{
					return;
				}
				
				if (_windowsManager.Back(WindowType.WINDOW))
				{
					return;
				}
				
				if (_gameStateManager.Current == GameState.PLAYER_BASE)
				{
					var data = new ConfirmationWindowData(
						UIText.ExitUp,
						UIText.ExitText,
						UIText.Yes,
						Exit,
						null,
						false)
					{
						ShowNoButton = true,
						NoButtonText = "no"
					};
					_windowsManager.Open(WindowId.CONFIRMATION_WINDOW, data);
				}
			}
		}
		
		private void Exit()
		{
			Application.Quit();
		}
	}
}
