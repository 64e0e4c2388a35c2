/*
 * Buffers raw network bytes and turns them into a FIFO of parsed packets. Push(byte[]) appends a
 * chunk, asks Parser for packets until it yields null and enqueues each one, then records the next
 * frame's declared size, the bytes held and the receive time. Receive takes packets off in arrival
 * order, and the queue and these counters are guarded by _sync.
 */
using System;
using System.Collections.Generic;

namespace Net
{
    public class PacketQueue
    {
        private readonly object _sync = new object();
        private readonly Queue<object> _stack = new Queue<object>();

        private PacketQueueParser _queueParser;
        private byte[] _buffer;
        private int _expectSize = -1;
        private int _loadedSize;

        private int _lastReceive;

        public virtual PacketQueueParser Parser
        {
            // With no parser assigned, the base one is created, so packets come out as raw payload
            // byte arrays; assign another parser before the first Push to get a different packet
            // type.
            get { return this._queueParser ?? (this._queueParser = new PacketQueueParser()); }
            set { this._queueParser = value; }
        }

        public object Receive()
        {
            lock (_sync)
            {
                // Returns null when the queue is empty rather than waiting.
                return this._stack.Count != 0 ? this._stack.Dequeue() : null;
            }
        }

        public T Receive<T>() where T : class
        {
            lock (_sync)
            {
                // The cast throws InvalidCastException when the oldest packet is not a T, and by
                // then that packet has already been dequeued.
                return this._stack.Count != 0 ? (T)this._stack.Dequeue() : null;
            }
        }

        public int Count
        {
            get { lock (_sync) return this._stack.Count; }
        }

        public void Clear()
        {
            lock (_sync)
            {
                _stack.Clear();
                _buffer = null;
                _expectSize = -1;
                _loadedSize = 0;
                // The idle timer is reset too, so LastReceive counts from now.
                _lastReceive = Environment.TickCount;
            }
        }

        public void ClearBuffer()
        {
            lock (_sync)
            {
                _buffer = null;
                _expectSize = -1;
                _loadedSize = 0;
                _lastReceive = Environment.TickCount;
            }
        }

        public void Push(object packet)
        {
            lock (_sync)
            {
                _stack.Enqueue(packet);
            }
        }

        public void Push(byte[] buffer)
        {
            // With nothing buffered the chunk array itself is kept; otherwise the buffer grows and
            // the chunk is copied onto its end.
            if (this._buffer == null)
            {
                this._buffer = buffer;
            }
            else
            {
                int curSize = this._buffer.Length;
                Array.Resize(ref this._buffer, this._buffer.Length + buffer.Length);
                Array.Copy(buffer, 0, this._buffer, curSize, buffer.Length);
            }

            object packet;
            // Parse shrinks _buffer through ref for each packet, so the loop ends once less than a
            // whole frame remains. Example: a 4-byte header with 3 payload bytes, followed by 2
            // bytes of the next frame, yields one packet and leaves 2 bytes.
            while ((packet = this.Parser.Parse(ref this._buffer)) != null)
            {
                DebugTime.Track("NET-PARSE:" + packet);
                lock (_sync)
                {
                    this._stack.Enqueue(packet);
                }
            }

            lock (_sync)
            {
                this._expectSize = this.Parser.GetExpectSize(this._buffer);
                this._loadedSize = this._buffer.Length;

                _lastReceive = Environment.TickCount;
            }
        }

        public int LastReceive
        {
            get 
            {
                var lastReceive = 0;
                lock (_sync)
                {
                    lastReceive = _lastReceive;
                }

                // Milliseconds since the last Push or Clear; the unchecked int subtraction still
                // gives the right gap across a TickCount wrap, for gaps below about 24.8 days.
                return Environment.TickCount - lastReceive;
            }
        }

        public int ExpectSize
        {
            get
            { 
                lock (_sync) 
                    return this._expectSize;
            }
        }

        public int LoadSize
        {
            get 
            { 
                lock (_sync) 
                    return this._loadedSize; 
            }
        }
    }
}
