using UnityEngine.UI;
using Pirates.Utilities;
using Pirates.UI.WindowsData;
using UnityEngine;
using Pirates.Models;
using Pirates.Extensions;
using UnityEngine.EventSystems;
using StackableDecorator;
using Zenject;
using Pirates.Helpers;
using Pirates.Editor;
using Records;
using Records.Editor;
using Pirates.Social;
using Pirates.UI.Signals;
using Pirates.Managers;
using Records.Utilities;
using Pirates.Editor.Utilities;
using Pirates.UI.Components;
using Pirates.UI.Managers;
using Pirates.Editor.Extensions;
using Pirates.Core;
using Records.Initialization;
using Pirates.UI.Views;
using Facebook.Unity;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Takes no arguments and returns nothing; invoked from the info popup.
	/// </summary>
	public delegate void InfoPopupCallback();

}
