/*
 * Root view of the send window. It exposes the top, resource-row and bottom containers and a
 * preloader object, all assigned in the inspector. The window mediator shows the preloader in
 * place of the three containers while the recipient's profile loads.
 */
using UnityEngine;

namespace Pirates.UI.Views
{
	public class SendResourceWindowView : BaseWindowView
	{
		public SendResourceTopContainerWindowView TopContainer
		{
			get
			{
				return _topContainer;
			}
		}

		public SendResourcePBContainerView PBContainer
		{
			get
			{
				return _pbContainer;
			}
		}

		public SendResourceBottomContainerView BottomContainer
		{
			get
			{
				return _bottomContainer;
			}
		}

		public GameObject Preloader
		{
			get
			{
				return _preloader;
			}
		}

		[SerializeField]
		private SendResourceTopContainerWindowView _topContainer;

		[SerializeField]
		private SendResourcePBContainerView _pbContainer;

		[SerializeField]
		private SendResourceBottomContainerView _bottomContainer;

		[SerializeField]
		private GameObject _preloader;
	}
}
