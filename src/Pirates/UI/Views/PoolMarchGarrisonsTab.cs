/*
 * Tab ids Pool, March and Garrison, numbered 0 to 2 in declaration order.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;
using Pirates.Utilities;
using Pirates.UI.Entity;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Views
{
	public enum PoolMarchGarrisonsTab
	{
		Pool,
		March,
		Garrison
	}
}
