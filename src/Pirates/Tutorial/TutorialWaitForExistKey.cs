/*
 * Completes once a UI link key is registered. It finishes immediately if the key already exists,
 * otherwise on the matching LINK_ADDED event. Subclasses can change what happens by overriding
 * OnLinkExisted.
 */
using Pirates.Managers;
using UnityEngine;

namespace Pirates.Tutorial
{
	public class TutorialWaitForExistKey : TutorialAction
	{
		protected readonly UILinkKey Key;

		public TutorialWaitForExistKey(UILinkKey key)
		{
			Key = key;
		}

		public override void Dispose()
		{
			base.Dispose();
			
			UILinkStorageManager.LINK_ADDED -= OnLinkAdded;
		}

		public override bool Do()
		{
			if (UILinkStorageManager.HasKey(Key))
			{
				// An existing key finishes the step inside Do, and OnLinkExisted's return value
				// becomes Do's result.
				return OnLinkExisted();
			}
			
			UILinkStorageManager.LINK_ADDED += OnLinkAdded;
			return false;
		}

		private void OnLinkAdded(UILinkKey key, Component component)
		{
			// Events for other keys are ignored and the subscription stays in place.
			if (key == Key)
			{
				OnLinkExisted();
			}
		}

		protected virtual bool OnLinkExisted()
		{
			Complete(true);
			return true;
		}
	}
}
