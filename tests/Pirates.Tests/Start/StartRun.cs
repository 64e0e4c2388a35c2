using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameServer;
using Newtonsoft.Json.Linq;
using Pirates;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Start
{
	/// <summary>The game started as the engine starts it, against the game server stand-in in this process.</summary>
	public sealed class StartRun : IDisposable
	{
		public readonly Server Server = new Server { Log = null };
		public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
		public readonly GameObject Root;

		public StartRun()
		{
			EngineLoop.Reset();
			Server.REQUEST += (name, args) => Requests.Enqueue(name);
			Server.Start(0);
			// The shipped offer opens its details over the base at each sign-in (OfferManager.ShowAction); a test that
			// needs an offer holds its own.
			Server.Player["offers"]["offers"] = new JArray();
			Root = global::Start.Program.CreateStartObject("127.0.0.1", Server.Port);
		}

		public T Get<T>() where T : class
		{
			return Root.GetComponent<PiratesStartBehaviour>().Context.Get<T>();
		}

		/// <summary>Runs frames, in real time as the network needs, until done() or 20 seconds.</summary>
		public bool RunUntil(Func<bool> done)
		{
			var clock = Stopwatch.StartNew();
			while (!Holds(done))
			{
				if (clock.Elapsed.TotalSeconds > 20)
				{
					return false;
				}
				EngineLoop.RunFrame();
				Thread.Sleep(2);
			}
			return true;
		}

		/// <summary>The condition read under the server's lock: it may read the state that the server's threads change.</summary>
		private bool Holds(Func<bool> done)
		{
			lock (Server)
			{
				return done();
			}
		}

		public bool ReachBase()
		{
			return RunUntil(() => Get<GameStateManager>().Current == GameState.PLAYER_BASE && EngineLoop.Find("Base - HudTop(Clone)") != null);
		}

		public void Dispose()
		{
			EngineLoop.Quit();
			EngineLoop.Reset();
			Server.Stop();
			// The billing stand-in's events are static: the run's purchase manager, subscribed once a process as the game
			// starts once, would otherwise answer every later run in this process too (and log each answer).
			foreach (var field in typeof(Unibill.Unibiller).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
			{
				field.SetValue(null, null);
			}
		}
	}
}
