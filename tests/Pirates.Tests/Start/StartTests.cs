/*
 * Starts the game through StartRun against the in-process server and checks sign-in by the request
 * names the server records. The tests cover the normal path to the base, a refused userAuth
 * answered by signing in again, a request made before the socket connects, and an error reply
 * pushed by the server.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
	[Collection("Engine")]
	public class StartTests
	{
		[Fact]
		public void GameSignsInLoadsItsDesignAndReachesThePlayersBase()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.Contains("authByDevelopers", run.Requests);
				Assert.Contains("getBasicInfo", run.Requests);
				Assert.NotNull(EngineLoop.Find("Base - HudTop(Clone)") ?? EngineLoop.Find("Base - HudTop"));
			}
		}

		[Fact]
		public void ARefusedUserAuthSignsInAgainAndStillReachesTheBase()
		{
			using (var run = new StartRun())
			{
				run.Server.RefuseNextUserAuth = true;

				Assert.True(run.ReachBase());
				// Two of each means a refused userAuth sends the client back through
				// authByDevelopers, not only through userAuth again.
				Assert.Equal(2, run.Requests.Count(name => name == "authByDevelopers"));
				Assert.Equal(2, run.Requests.Count(name => name == "userAuth"));
			}
		}

		[Fact]
		public void ARequestSentBeforeTheLinkIsUpIsWrittenOnceItIs()
		{
			using (var run = new StartRun())
			{
				var connection = run.Get<global::Net.NetConnection>();
				// The socket is created but not yet connected, so the exception request below is
				// made before the link is up.
				Assert.True(connection.ConnectionClient != null && !connection.Connected);
				run.Get<global::Net.ServerRequest>().exception("start", "sent before the link is up");

				Assert.True(run.RunUntil(() => run.Requests.Contains("exception")));
				Assert.True(run.ReachBase());
			}
		}

		[Fact]
		public void AnErrorReplyGoesToErrorListenerWhichReloadsTheLocation()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				string request;
				// Empties the recorded requests, so the reloadLocation awaited below can only have
				// come after the pushed error reply.
				while (run.Requests.TryDequeue(out request))
				{
				}

				run.Server.Push("buildingBuild", new JObject { { "error", "ENotEnoughResources" } });

				Assert.True(run.RunUntil(() => run.Requests.Contains("reloadLocation")));
			}
		}
	}
}
