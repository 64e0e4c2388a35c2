using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Net;
using Net.Logs;
using Xunit;

namespace Pirates.Tests.Start
{
	/// <summary>
	/// The server's packets read as NetConnection reads them: its PacketQueue with a JsonPacketParser.
	/// </summary>
	public class PacketTests
	{
		private static PacketQueue NewQueue()
		{
			return new PacketQueue { Parser = new JsonPacketParser(null, new NetHandler(), new NetHandler(), new PacketLogs()) };
		}

		[Fact]
		public void FramesSplitAndJoinedAcrossReadsComeOutWholeAndInOrder()
		{
			var first = GameServer.Server.Frame("{\"serverTime\":{\"time\":45000.5}}");
			var second = GameServer.Server.Frame("{\"userAuthState\":{\"state\":0,\"minVersion\":\"\"}}");
			var stream = first.Concat(second).ToArray();
			var queue = NewQueue();

			// One read ends inside the first frame's length, the next holds the rest of it and all of the second.
			queue.Push(stream.Take(3).ToArray());
			Assert.Equal(0, queue.Count);
			queue.Push(stream.Skip(3).ToArray());

			var time = queue.Receive<JsonPacket>();
			var state = queue.Receive<JsonPacket>();
			Assert.Equal("serverTime", time.key);
			Assert.Equal(45000.5, ((IDictionary<string, object>)time.value)["time"]);
			Assert.Null(time.error);
			Assert.Equal("userAuthState", state.key);
			Assert.Null(queue.Receive<JsonPacket>());
		}

		[Fact]
		public void AnErrorReplyCarriesItsErrorText()
		{
			var queue = NewQueue();
			queue.Push(GameServer.Server.Frame("{\"buildingBuild\":{\"error\":\"ENotEnoughResources\"}}"));

			var packet = queue.Receive<JsonPacket>();
			Assert.Equal("buildingBuild", packet.key);
			Assert.Equal("ENotEnoughResources", packet.error);
		}

		[Fact]
		public void ASendTheServerResetsMidwayIsReportedAsAnErrorAndTheGameRunsOn()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var client = new TCPSocketConnection(2097152);
			var errors = new ConcurrentQueue<Exception>();
			client.ERROR += errors.Enqueue;
			client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
			using (var server = listener.AcceptSocket())
			{
				Assert.True(SpinWait.SpinUntil(() => client.Connected, 5000));
				client.BeginReceive();
				// More than both sockets' buffers hold, so the send is still under way when the server resets.
				client.Send(new byte[64 * 1024 * 1024]);
				server.LingerState = new LingerOption(true, 0);
			}

			Assert.True(SpinWait.SpinUntil(() => !errors.IsEmpty, 5000));
			listener.Stop();
		}
	}
}
