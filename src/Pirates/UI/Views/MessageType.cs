/*
 * Message kinds: None (the zero default), Read at 1 and AcceptReject at 2.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public enum MessageType
	{
		None,
		Read,
		AcceptReject
	}
}
