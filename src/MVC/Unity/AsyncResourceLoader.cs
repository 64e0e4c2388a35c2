/*
 * Loads a GameObject from Unity's Resources through Resources.LoadAsync as a main-thread task and
 * reports to Completed subscribers, who can move to Next when Asset is null.
 */
using System;
using System.Collections;
using Tasks;
using UnityEngine;

namespace MVC.Unity
{
	public class AsyncResourceLoader : IDisposable, IAsyncLoader
	{
		public bool IsDone { get; private set; }
		
		public float Progress { get; private set; }

		public GameObject Asset { get; private set; }

		/// <summary>
		/// Each call starts a new request, with no guard. Progress covers the full range from 0 to
		/// 1 because there is only one phase.
		/// </summary>
		public IEnumerator Load(string url, int version)
		{
			Unloaded = false;
			ResourceRequest request = Resources.LoadAsync<GameObject>(url);
			_request = request;
			IsLoading = true;
			IsDone = false;

			while (!request.isDone)
			{
				Progress = request.progress;
				// Unload clears IsLoading, and the coroutine then ends without invoking the
				// listener.
				if (!IsLoading)
				{
					yield break;
				}
				yield return null;
			}
			
			IsDone = true;
			IsLoading = false;
            // Asset is null when no GameObject exists at that path, which lets the caller fall
            // through to its Next loader.
            Asset = request.asset as GameObject;
            _completedListener.Invoke(this);
		}
		
		public bool IsLoading { get; private set; }
		
		public event Action<IAsyncLoader> Completed
		{
			add { _completedListener.Add(value); }
			remove { _completedListener.Remove(value); }
		}
		
		public void Load(ITaskScheduler scheduler, string url, int version)
		{
			if (_task != null)
			{
				_task.Abort();
				_task = null;
			}
			_task = scheduler.Execute(Load(url, version), TaskThreadExecute.Main);
		}

		public void Dispose()
		{
			Unload(true);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (_task != null)
			{
				_task.Abort();
				_task = null;
			}
			_request = null;
			IsLoading = false;
			IsDone = false;

			Asset = null;
			Unloaded = true;
		}
		
		public IAsyncLoader Next { get; set; }
		
		public bool Unloaded { get; private set; }

		private ResourceRequest _request;
		private ITask _task;
		private readonly OneListener<IAsyncLoader> _completedListener = new OneListener<IAsyncLoader>();
	}
}
