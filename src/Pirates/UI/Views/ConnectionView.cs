/*
 * Unity view for one connection line; it holds the line's record and shows progress by toggling
 * the progress object. With no progress object assigned, Active reads false and writes to it are
 * ignored.
 */
using System;
using UnityEngine;
using Pirates.Records;

namespace Pirates.UI.Views
{
	public class ConnectionView : MonoBehaviour, IDisposable
	{

		[SerializeField]
		GameObject _background;
		[SerializeField]
		GameObject _progress;

		public ConnectionView ()
		{
			
		}

		public ResearchTreeRecord Data{ get; set; }

		public int Level{ get; set; }

		public bool Active
		{ 
			get{ return (null != _progress) && _progress.activeSelf; }
			set
			{ 
				if(null != _progress)
					_progress.SetActive(value);
			}
		}

		public void SetData(ResearchTreeRecord data)
		{
			Data = data;
		}

		/// <summary>
		/// Clears the record and hides progress.
		/// </summary>
		public void Dispose()
		{
			Data = null;
			Active = false;
		}

	}
}
