/*
 * An empty component with no fields or methods of its own.
 */
using UI.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views{
	public class TreatQueueItemView : MonoBehaviour {
		
	}
}
