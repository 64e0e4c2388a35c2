/*
 * Unity view behind ILogWindowView. It exposes the left and right panels, builds path buttons from
 * a cached template, and raises OnRefresh when the refresh button is clicked. The button listener
 * is added on enable and removed on disable, so re-enabling never attaches it twice. Destroy
 * removes the game object and drops every refresh subscriber.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.LogWindow;
using System;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
	public class LogWindowView :BaseWindowView, ILogWindowView
	{
		[SerializeField]
		private Button _refreshButton;

		[SerializeField]
		private Transform	_pathButtonsContainer;

		[SerializeField]
		private LogWindowPartPathView _pathButtonInstanceCache;
		
		[SerializeField]
		private LogWindowLeftView _leftView;
		
		[SerializeField]
		private LogWindowRightView _rightView;

		private Action _onRefresh;

		/// <summary>
		/// Custom accessors keep the subscribers in _onRefresh so that ReleaseEvents can clear them
		/// all at once.
		/// </summary>
		public event Action OnRefresh
		{
			add 
			{ 
				_onRefresh += value; 
			}
			remove 
			{ 
				_onRefresh -= value; 
			}
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			// A failure such as an unassigned button is logged instead of stopping the rest of
			// enabling.
			try
			{  
				_refreshButton.onClick.AddListener(OnRefreshHandler);
			}
			catch (Exception ex)
			{
				Common.Utilities.Logger.LogException(ex);
			}
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();
			
			try
			{  
				_refreshButton.onClick.RemoveListener(OnRefreshHandler);
			}
			catch (Exception ex)
			{
				Common.Utilities.Logger.LogException(ex);
			}
		}
		
		public ILogWindowLeftView LeftView
		{
			get
			{
				return _leftView;
			}
		}
		
		public ILogWindowRightView RightView
		{
			get
			{
				return _rightView;
			}
		}

		public ILogWindowPartPathView CreatePartPath()
		{
			// Each call instantiates a new copy of the template and parents it to the container.
			// The returned view is the caller's to manage.
			ILogWindowPartPathView resultView = Instantiate(_pathButtonInstanceCache);
			resultView.SetParent(_pathButtonsContainer);
			
			return resultView;
		}
		
		private void OnRefreshHandler()
		{
			// A click with no subscribers does nothing.
			if (_onRefresh != null)
			{
				_onRefresh();
			}
		}

		public void Destroy()
		{
			DestroyObject(gameObject);
			
			ReleaseEvents();
		}

		private void ReleaseEvents()
		{
			_onRefresh = null;
		}
		
        public void Set (LogWindowData data)
		{
		}

		/// <summary>
		/// The explicit interface members forward to the base window's Hide and Show.
		/// </summary>
		void ILogWindowView.Hide()
		{
			Hide();
		}
		
		void ILogWindowView.Show()
		{
			Show();
		}
	}
}
