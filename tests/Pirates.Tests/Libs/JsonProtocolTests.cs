using System.Collections.Generic;
using System.Text;
using Ionic.Zlib;
using Net;
using Net.Logs;
using Net.Summary;
using Xunit;

namespace Pirates.Tests.Libs
{
    // The server's packets as the client reads them: a length-framed, zlib-compressed JSON object whose key
    // names the command, read through JsonPacketParser into the summary the command's Execute takes.
    public class JsonProtocolTests
    {
        public class HeroInfoProbe : INetCommand<HeroInfoSummary>
        {
            public void Execute(HeroInfoSummary data)
            {
            }
        }

        private static JsonPacket Read(string json, string key = null, System.Type command = null)
        {
            var context = new Context.Context();
            var listener = new NetHandler();
            var errors = new NetHandler();
            context.Injector.Inject(listener);
            context.Injector.Inject(errors);
            if (key != null)
            {
                listener.Add(key, command);
            }
            var parser = new JsonPacketParser(null, listener, errors, new PacketLogs());
            var payload = ZlibStream.CompressBuffer(Encoding.UTF8.GetBytes(json));
            var buffer = new byte[4 + payload.Length];
            buffer[0] = (byte)(payload.Length >> 24);
            buffer[1] = (byte)(payload.Length >> 16);
            buffer[2] = (byte)(payload.Length >> 8);
            buffer[3] = (byte)payload.Length;
            payload.CopyTo(buffer, 4);
            return (JsonPacket)parser.Parse(ref buffer);
        }

        [Fact]
        public void ServerPacketIsReadIntoItsCommandsSummary()
        {
            var packet = Read("{\"heroInfo\":{\"hp\":12.5,\"energy\":3,\"experience\":5000000000,\"level\":7,\"name\":\"Anne\",\"unknown\":[1]}}", "heroInfo", typeof(HeroInfoProbe));

            Assert.Equal("heroInfo", packet.key);
            var hero = Assert.IsType<HeroInfoSummary>(packet.value);
            Assert.Equal(12.5f, hero.hp);
            Assert.Equal(3f, hero.energy);
            Assert.Equal(5000000000L, hero.experience);
            Assert.Equal(7, hero.level);
            Assert.Equal("Anne", hero.name);
            Assert.Null(packet.error);
        }

        [Fact]
        public void PacketWithoutCommandKeepsItsUntypedValueAndError()
        {
            var packet = Read("{\"buildingBuild\":{\"error\":\"not_enough_gold\",\"ids\":[1,2],\"cost\":{\"gold\":1.5}}}");

            var value = Assert.IsAssignableFrom<IDictionary<string, object>>(packet.value);
            Assert.Equal("not_enough_gold", packet.error);
            Assert.Equal(new object[] { 1, 2 }, value["ids"]);
            Assert.Equal(1.5, ((IDictionary<string, object>)value["cost"])["gold"]);
        }
    }
}
