/*
 * Declares a void delegate that hands the chosen region's key over as a string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
	public delegate void SelectRegionCallback(string regionKey);

}
