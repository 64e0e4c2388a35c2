/*
 * Turns two lists of scene objects on and off as opposite sets, skipping destroyed or unassigned
 * entries, and reports the current state from the first live object in the active list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupSwitcher : MonoBehaviour
{
	[SerializeField]
	private List<GameObject> _groupActive;

	[SerializeField]
	private List<GameObject> _groupDeactive;

	public List<GameObject> GroupActive
	{
		get { return _groupActive; }
		protected set { _groupActive = value; }
	}

	public List<GameObject> GroupDeactive
	{
		get { return _groupDeactive; }
		protected set { _groupDeactive = value; }
	}

	/// <summary>
	/// Reads the state from the first non-null entry only, so mixed states in the list are not
	/// detected; an empty or all-null list reads as false.
	/// </summary>
	public bool IsActive
	{
		get 
		{
			foreach (var item in GroupActive) {
				if (item) {
					return item.activeSelf;
				}
			}

			return false;
		}
	}

	public void Switch(bool active)
	{
		foreach (var item in GroupActive) {
			if (item) {
				item.SetActive (active);
			}
		}

		foreach (var item in GroupDeactive) {
			if (item) {
				item.SetActive (!active);
			}
		}
	}
}
