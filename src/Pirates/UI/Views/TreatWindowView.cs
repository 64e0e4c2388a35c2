/*
 * Groups the treat tab's top container, PB container and scroll rect, set in the inspector and
 * exposed read-only.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class TreatWindowView : MonoBehaviour
	{
	
		[SerializeField]
		private TreatTopContainerView _topContainer;
	
		[SerializeField]
		private TreatPBContainerView _pbContainer;
	
		[SerializeField]
		private ScrollRect _scrollRect;
		
		public TreatTopContainerView TopContainer
		{
			get {
				return _topContainer;
			}
		}
	
		public TreatPBContainerView PBContainer
		{
			get {
				return _pbContainer;
			}
		}
	
		public ScrollRect ScrollRect
		{
			get {
				return _scrollRect;
			}
		}
	
	}
}
