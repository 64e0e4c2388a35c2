using System;
using System.Collections;
using System.IO;
using Tasks;
using UnityEngine;

namespace MVC.Unity
{
	public class AsyncAssetStreamBundleLoader : IDisposable, IAsyncLoader
	{
		public bool IsDone { get; private set; }

		public float Progress { get; private set; }

		public GameObject Asset { get; private set; }

		/// <summary>
		/// A fetch starts only when no bundle or request is held; otherwise the listener is invoked
		/// again with the current state. Progress runs from 0 to 0.5 for the bundle and from 0.5 to
		/// 1 for the asset.
		/// </summary>
		public IEnumerator Load(string url, int version)
		{
			if (_bundle == null && _bundleRequest == null)
			{
				Unloaded = false;
				string path = Path.Combine(Application.streamingAssetsPath, url);
				IsLoading = true;
				IsDone = false;
				Asset = null;
				_bundleRequestDone = false;

				// A path containing "://" is fetched through WWW; any other path is read from the
				// local file system.
				if (path.Contains("://"))
				{
					WWW www = new WWW(path);
					_bundleRequest = www;

					while (!www.isDone)
					{
						Progress = www.progress / 2f;
						yield return null;
					}

					_bundleRequestDone = true;
					_bundle = www.assetBundle;
				}
				else
				{
					// A missing file ends the run with Asset null and still invokes the listener,
					// so a caller can fall back to another loader.
					if (!File.Exists(path))
					{
						IsDone = true;
						IsLoading = false;
						Asset = null;
						_bundleRequestDone = true;
						_bundle = null;
						_completedListener.Invoke(this);
						yield break;
					}

					// The read sits between TaskBackgroundThread and TaskMainThread yields, which
					// the task scheduler acts on; LoadFromMemoryAsync runs after the second yield.
					yield return new TaskBackgroundThread();
					byte[] bytes = File.ReadAllBytes(path);
					yield return new TaskMainThread();

					AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromMemoryAsync(bytes);
					_bundleRequest = bundleRequest;

					while (!bundleRequest.isDone)
					{
						Progress = bundleRequest.progress / 2f;
						yield return null;
					}

					_bundleRequestDone = true;
					_bundle = bundleRequest.assetBundle;
				}

				// If Unload ran while the bundle request was pending, it skipped UnloadBundle
				// because _bundleRequestDone was still false, so the bundle is released here.
				if (!IsLoading)
				{
					UnloadBundle(true);
					yield break;
				}
				if (_bundle != null)
				{
					// The asset must share the bundle file's name, e.g. url "ui/menu.bundle" loads
					// the asset "menu".
					string fileName = Path.GetFileNameWithoutExtension(url);
					AssetBundleRequest request = _bundle.LoadAssetAsync<GameObject>(fileName);
					_request = request;

					while (!request.isDone)
					{
						// This is the second half of the range: asset progress 0.4 gives 0.5 + 0.2
						// = 0.7.
						Progress = 0.5f + request.progress / 2.0f;
						if (!IsLoading)
						{
							UnloadBundle(true);
							yield break;
						}
						yield return null;
					}

					if (request.asset != null)
					{
						Asset = request.asset as GameObject;
					}
				}
				IsDone = true;
			}
			_completedListener.Invoke(this);
		}

		public bool IsLoading { get; private set; }

		/// <summary>
		/// Clears all request state so that the guard in Load lets a new fetch start.
		/// </summary>
		private void UnloadBundle(bool unloadAllLoadedObjects)
		{
			if (_bundle != null)
			{
				_bundle.Unload(unloadAllLoadedObjects);
				_bundle = null;
			}
			_bundleRequest = null;
			_request = null;
			_bundleRequestDone = false;
		}

		public event Action<IAsyncLoader> Completed
		{
			add { _completedListener.Add(value); }
			remove { _completedListener.Remove(value); }
		}

		/// <summary>
		/// Aborts any earlier run before scheduling a new one, so only one coroutine drives this
		/// loader.
		/// </summary>
		public void Load(ITaskScheduler scheduler, string url, int version)
		{
			if (_task != null)
			{
				_task.Abort();
				_task = null;
			}
			_task = scheduler.Execute(Load(url, version), TaskThreadExecute.Main);
		}

		/// <summary>
		/// Unload clears _bundleRequest once the request has finished, so the WWW is disposed here
		/// only while it is still held.
		/// </summary>
		public void Dispose()
		{
			Unload(true);
			WWW www = _bundleRequest as WWW;
			if (www != null)
			{
				www.Dispose();
			}
		}

		/// <summary>
		/// The bundle is freed here only when its request had completed; a pending one is handled
		/// by the coroutine's IsLoading check.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (_task != null)
			{
				_task.Abort();
				_task = null;
			}
			IsLoading = false;
			Asset = null;
			IsDone = false;
			if (_bundleRequestDone)
			{
				UnloadBundle(unloadAllLoadedObjects);
			}
			Unloaded = true;
		}

		public IAsyncLoader Next { get; set; }

		public bool Unloaded { get; private set; }

		private AssetBundle _bundle;
		/// <summary>
		/// Holds either a WWW or an AssetBundleCreateRequest, depending on which branch fetched the
		/// bundle.
		/// </summary>
		private object _bundleRequest;
		private bool _bundleRequestDone;
		private AssetBundleRequest _request;
		private ITask _task;
		private readonly OneListener<IAsyncLoader> _completedListener = new OneListener<IAsyncLoader>();
	}

	public class AsyncWWWBundleLoader : IDisposable, IAsyncLoader
	{
		public bool IsDone { get; private set; }

		public float Progress { get; private set; }

		public GameObject Asset { get; private set; }

		public IEnumerator Load(string url, int version)
		{
			if (_bundle == null && _bundleRequest == null)
			{
				Unloaded = false;
				IsLoading = true;
				
				WWW www = WWW.LoadFromCacheOrDownload(url, version);
				_bundleRequest = www;
				IsDone = false;
				Asset = null;
				_bundleRequestDone = false;
				
				while (!www.isDone)
				{
					Progress = www.progress / 2f;
					yield return null;
				}
				
				_bundleRequestDone = true;
				_bundle = www.assetBundle;
				// A failed download is only logged; with _bundle null the asset step is skipped
				// and Asset stays null.
				if(_bundle == null)
				{
					Debug.Log("not load from: "+url);
				}
				if (!IsLoading)
				{
					UnloadBundle(true);
					yield break;
				}
				if (_bundle != null)
				{
					Uri uri = new Uri(url);
					string fileName = Path.GetFileNameWithoutExtension(uri.LocalPath);
					AssetBundleRequest request = _bundle.LoadAssetAsync<GameObject>(fileName);
					_request = request;

					while (!request.isDone)
					{
						Progress = 0.5f + request.progress / 2.0f;
						if (!IsLoading)
						{
							UnloadBundle(true);
							yield break;
						}
						yield return null;
					}

					if (request.asset != null)
					{
                        Asset = request.asset as GameObject;
					}
				}
				IsDone = true;
			}
			_completedListener.Invoke(this);
		}

		public bool IsLoading { get; private set; }

		private void UnloadBundle(bool unloadAllLoadedObjects)
		{
			if (_bundle != null)
			{
				_bundle.Unload(unloadAllLoadedObjects);
				_bundle = null;
			}
			_bundleRequest = null;
			_request = null;
			_bundleRequestDone = false;
		}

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
			// Unload may already have cleared the request through UnloadBundle; if not, the WWW is
			// disposed and dropped here.
			if (_bundleRequest != null)
			{
				_bundleRequest.Dispose();
				_bundleRequest = null;
			}
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (_task != null)
			{
				_task.Abort();
				_task = null;
			}
			IsLoading = false;
			Asset = null;
			IsDone = false;
			if (_bundleRequestDone)
			{
				UnloadBundle(unloadAllLoadedObjects);
			}
			Unloaded = true;
		}

		public IAsyncLoader Next { get; set; }

		public bool Unloaded { get; private set; }

		private AssetBundle _bundle;
		private WWW _bundleRequest;
		private bool _bundleRequestDone;
		private AssetBundleRequest _request;
		private ITask _task;
		private readonly OneListener<IAsyncLoader> _completedListener = new OneListener<IAsyncLoader>();
	}
}
