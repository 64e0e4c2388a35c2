/*
 * Splits a byte stream into frames, each a 4-byte big-endian length followed by that many payload
 * bytes. Parse removes one complete frame from the front of the buffer and returns its payload,
 * while GetExpectSize reads the length at the front without consuming anything.
 */
using System;

namespace Net
{
    public class PacketQueueParser
    {
        public const int IntSize = 4;
        public const int LongSize = 8;

        public int GetExpectSize(byte[] buffer)
        {
            if (buffer != null && buffer.Length >= IntSize)
            {
                int packetSize = ToInt32(buffer);
                return packetSize;
            }

            // -1 means fewer than 4 bytes are buffered, so no length is known yet; a returned size
            // excludes the 4-byte header.
            return -1;
        }

        public virtual object Parse(ref byte[] buffer)
        {
            // Example: 00 00 00 03 followed by 4 bytes gives size 3, returns those 3 bytes and
            // leaves 1 byte in buffer; with only 2 payload bytes it returns null and buffer is
            // untouched.
            if (buffer.Length >= IntSize)
            {
                int size = ToInt32(buffer);
                // Header values with the top bit set read as negative and are rejected.
                if (size < 0)
                    throw new FormatException("Invalid packet size: " + size);

                if (size <= buffer.Length - IntSize) // data available wait all data
                {
                    var packetData = new byte[size];
                    Array.Copy(buffer, IntSize, packetData, 0, size);

                    int newSize = buffer.Length - size - IntSize;
                    var newBuffer = new byte[newSize];
                    Array.Copy(buffer, IntSize + size, newBuffer, 0, newSize);
                    buffer = newBuffer;

                    return packetData;
                }
            }

            return null;
        }

        /// <summary>
        /// Decoding a 32-bit integer from a bytes array
        /// </summary>
        /// <param name="isLittleEndian">Little Endian convert when isLittleEndian = true</param>
        public static int ToInt32(byte[] value, int startIndex = 0, bool isLittleEndian = false)
        {
            if (value == null)
                throw new ArgumentNullException();

            if (startIndex < 0 || startIndex >= value.Length)
                throw new ArgumentOutOfRangeException();

            if (startIndex > value.Length - 4)
                throw new ArgumentOutOfRangeException();

            if (isLittleEndian)
            {
                return (value[startIndex] | (value[startIndex + 1] << 8) | (value[startIndex + 2] << 16) | (value[startIndex + 3] << 24));
            }

            // Big-endian by default: 00 00 01 02 gives 258, while with isLittleEndian the same
            // bytes give 0x02010000.
            return ((value[startIndex] << 24) | (value[startIndex + 1] << 16) | (value[startIndex + 2] << 8) | (value[startIndex + 3]));
        }
    }
}
