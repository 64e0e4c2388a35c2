/*
 * Shows one crumb of a breadcrumb trail as a labelled button and reports clicks as the crumb's
 * integer Id rather than its text. Set copies the label and Id from data. OnEnable and OnDisable
 * attach and detach the button listener, so clicks reach OnClick subscribers only while the object
 * is active.
 */
using Common.Utilities;
using Pirates.UI.Entity;
using System;
using UnityEngine;
using UnityEngine.UI;
using Logger = Common.Utilities.Logger;

namespace Pirates.LogWindow
{
	public class LogWindowPartPathView : MonoBehaviour, ILogWindowPartPathView
	{
		#region on key callback

		public event Action<int> OnClick
		{
			add
			{
				_onClick += value;
			}

			remove
			{
				_onClick -= value;
			}
		}

		#endregion

		public int Id { get; set; }

		[SerializeField]
		private Text _nodeLabel;
		[SerializeField]
		private Button _button;

		private Action<int> _onClick;

		/// <summary>
		/// Sends Id rather than the label. The mediator sets it to the crumb's index in its Path
		/// list and uses it to cut the trail back to that level.
		/// </summary>
		private void OnClickHandler()
		{
			if(_onClick != null)
			{
				_onClick(this.Id);
			}
		}

		#region Monobehaviour

		protected void OnEnable()
		{
			try
			{
				_button.onClick.AddListener(OnClickHandler);
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
			}
		}

		protected void OnDisable()
		{
			try
			{
				_button.onClick.RemoveListener(OnClickHandler);
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
			}
		}

		#endregion

		public string NodeLabel
		{
			get
			{
				try
				{
					return _nodeLabel.text;
				}
				catch(Exception ex)
				{
					Logger.LogException(ex);
					return null;
				}
			}
			set
			{
				try
				{
					_nodeLabel.text = value;
				}
				catch(Exception ex)
				{
					Logger.LogException(ex);
				}
			}
		}

		public void Set(LogWindowPartPathData data)
		{
			NodeLabel = data.NodeLabel;
			Id = data.Id;
		}

		public void Show()
		{
			this.gameObject.SetActive(true);
		}

		public void Hide()
		{
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// This removes the whole GameObject, not only this component. The mediator takes its
		/// handler off OnClick before it calls this.
		/// </summary>
		public void Destroy()
		{
			DestroyObject(this.gameObject);
		}

		public void SetParent(Transform parent)
		{
			this.transform.SetParent(parent, false);
		}
	}
}
