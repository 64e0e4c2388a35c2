/*
 * Data the chat mediator builds for the HUD chat view: a Gerb plus message rows.
 */
namespace Pirates.UI
{
	using System.Collections.Generic;
	using Windows;

	public class BaseHudChatEntity
	{
		public GerbEntity Gerb;
		public List<BaseHudChatItemEntity> Items;
	}

	public class BaseHudChatItemEntity
	{
		public string Time;
		public string Name;
		public string Message;
	}
}
