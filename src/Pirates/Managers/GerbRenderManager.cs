/*
 * Holds a render camera and a task scheduler; SetGerbValue only logs an error.
 */
using System;
using System.Collections;
using Injection;
using Managers;
using UnityEngine;

namespace Pirates.Managers
{
	public class GerbRenderManager : Manager
	{
		[SerializeField]
		private Camera _renderCamera;
		
		
		[Inject]
		private Tasks.ITaskScheduler _taskScheduler;
		
		public void SetGerbValue(String key)
		{
			Common.Utilities.Logger.LogError("not implemented");
		}

		/// <summary>
		/// Waits until the frame has finished, then turns the camera on only long enough for one
		/// manual Render call.
		/// </summary>
		private IEnumerator RenderCameraHide()
		{
			yield return new WaitForEndOfFrame();
			_renderCamera.enabled = true;
			_renderCamera.Render();
			_renderCamera.enabled = false;
		}

		public override void Dispose () {
			
		}
	}
}
