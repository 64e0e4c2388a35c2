/*
 * Offers static iOS notification calls to initialize, to schedule by id and delay, and to cancel
 * one or all, plus a badge-clear method.
 */
using UnityEngine;

namespace Pirates.Notification
{
	public class IosNotification
	{
		public static void Initialize()
		{
		}
		
		public static void SendNotification(int id, long delay, string title, string message, bool sound)
		{
		}
		
		public static void CancelNotification(int id)
		{
		}
		
		public static void CancelAllNotification()
		{
		}
		public void ClearBageCount()
		{
		}
	}
}
