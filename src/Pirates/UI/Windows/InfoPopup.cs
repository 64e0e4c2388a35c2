/*
 * Declares InfoPopupCallback, a parameterless void delegate; a multicast instance runs each
 * attached handler in turn, and invoking a null one throws NullReferenceException.
 */
using UnityEngine.UI;
using Pirates.Utilities;
using Pirates.UI.WindowsData;
using UnityEngine;
using Pirates.Extensions;
using UnityEngine.EventSystems;
using Records;
using Pirates.Managers;
using Pirates.UI.Components;
using Core;
using Records.Initialization;
using Pirates.UI.Views;
using Facebook.Unity;

namespace Pirates.UI.Windows
{
	public delegate void InfoPopupCallback();

}
