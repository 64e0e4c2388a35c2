/*
 * Registers GameStateManager through three links: as itself under gameStateManager, and as
 * IStateDispatcher and IStateListener under stateDispatcher and stateListener.
 */
using System;
using Context;
using MVC;
using Injection;
using Pirates.Managers;
using UnityEngine;
using Pirates;
using Object = UnityEngine.Object;
using Utilities;

namespace Pirates.Extensions
{
	public class PiratesGameStateExtenstion : Context.IExtension
	{
		public void Extend(Context.IContext context)
		{
			context.Install(new Link<GameStateManager, GameStateManager>("gameStateManager"));
			context.Install(new Link<GameStateManager, IStateDispatcher>("stateDispatcher"));
			context.Install(new Link<GameStateManager, IStateListener>("stateListener"));
		}
	}
}
