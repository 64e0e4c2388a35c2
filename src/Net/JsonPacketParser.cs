/*
 * Turns one length-framed payload from the base parser into a JsonPacket. The bytes are
 * zlib-inflated, read as UTF-8 JSON and expected to form an object whose entries map command keys
 * to values. The entry is logged as incoming, then the error or normal NetHandler chooses the type
 * its value is coerced to. If the key is unknown or coercion throws, the raw deserialized value is
 * kept instead.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Utilities;
using Ionic.Zlib;
using JsonFx;
using Net.Logs;

namespace Net
{
    public class JsonPacketParser : PacketQueueParser
    {
        private IConnection _connection;
        private readonly NetHandler _listener;
        private readonly NetHandler _errorListener;
        private readonly PacketLogs _logs;

        public JsonPacketParser() { }

        public JsonPacketParser(IConnection connection, NetHandler listener, NetHandler errorListener, PacketLogs logs)
        {
            _connection = connection;
            _listener = listener;
            _errorListener = errorListener;
            _logs = logs;
        }

        public override object Parse(ref byte[] buffer)
        {
            // Null means no complete frame is buffered yet; buffer is then left untouched and this
            // method returns null as well.
            var rawData = (byte[])base.Parse(ref buffer);

            if (rawData != null)
            {
                var str = Encoding.UTF8.GetString(ZlibStream.UncompressBuffer(rawData));
                var obj = JsonReader.Deserialize(str);
                // The cast throws if the JSON root is not an object, for example an array, and
                // that exception propagates out of Parse.
                var dictionary = (IDictionary<string, object>) obj;

                // The method returns inside the loop, so the first entry enumerated becomes the
                // packet.
                foreach (var kvp in dictionary)
                {
                    _logs.Push(kvp.Key, kvp.Value, PacketLogIO.In);

                    // A value carrying an "error" entry is typed through _errorListener, so an
                    // error reply can map to a different class than a normal reply under the same
                    // key.
                    var commandType = JsonPacket.IsError(kvp.Value) ? _errorListener.GetCommandType(kvp.Key) : _listener.GetCommandType(kvp.Key);

                    if (commandType != null)
                    {
                        try
                        {
                            var value = JsonReader.CoerceType(commandType, kvp.Value);
                            return new JsonPacket
                            {
                                key = kvp.Key, 
                                value = value, 
                                error = JsonPacket.Error(kvp.Value)
                            };
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(ex.Message);
                            return new JsonPacket {
                                key = kvp.Key, 
                                value = kvp.Value, 
                                error = JsonPacket.Error(kvp.Value)
                            };
                        }
                    }
                    else
                    {
                        return new JsonPacket {
                            key = kvp.Key, 
                            value = kvp.Value, 
                            error = JsonPacket.Error(kvp.Value)
                        };
                    }
                }
            }

            return null;
        }
    }
}
