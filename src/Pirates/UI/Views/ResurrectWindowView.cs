/*
 * Exposes the resurrection window's top container, progress-bar container and scroll rect, all
 * assigned in the Unity inspector, so window logic can reach each part.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views{
	public class ResurrectWindowView : MonoBehaviour{

		[SerializeField]
		private ResurrectTopContainerView _topContainer;

		[SerializeField]
		private ResurrectPBContainerView _pbConrainer;

		[SerializeField]
		private ScrollRect _scrollRect;

		public ResurrectTopContainerView TopContainer{
			get{
				return _topContainer;
			}
		}

		public ResurrectPBContainerView PBContainer{
			get{
				return _pbConrainer;
			}
		}

		public ScrollRect ScrollRect{
			get{
				return _scrollRect;
			}
		}
	}
}
