/*
 * Base for account tabs that makes each one implement Unity's enable and disable hooks.
 */
using UnityEngine;
using Core;
using Pirates.UI.Models;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public abstract class AccountTabView : MonoBehaviour
	{
		protected abstract void OnEnable();
		protected abstract void OnDisable();
	}
}
