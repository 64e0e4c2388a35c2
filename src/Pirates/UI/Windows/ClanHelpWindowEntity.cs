/*
 * Empty content type for the clan help window.
 */
using UnityEngine;
using Pirates.UI.Windows.Elements;
/* Generated code */

namespace Pirates.UI.Windows
{
	public class ClanHelpWindowEntity
	{
	}
}
