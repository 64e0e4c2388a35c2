/*
 * Wraps one TCP socket behind events for connection attempts, success, received data, closing,
 * errors and log text. Connect stores host and port, raises CONNECTION, drops any current socket
 * and runs ConnectInternal on the thread pool; the continuation then raises CONNECTED or ERROR.
 * Data comes either from BeginReceive's self-renewing callback chain, which raises RECEIVE per
 * read, or from polling ReceiveAsyncResult, and both modes share _buffer and _receiveAsyncResult.
 * An empty or failed read closes the connection, and Close raises CLOSE only while connected. Each
 * event is raised by setting the listener's Invoker to a lambda carrying the arguments, then
 * calling Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Common.Utilities;

namespace Net
{
    public class TCPSocketConnection: IDisposable, IConnection, IReceive
    {
        private Socket _socket;
        /// <summary>
        /// Reused by every read; each completed read is copied into a new array of exactly its
        /// length before the next read can overwrite it.
        /// </summary>
        private readonly byte[] _buffer;
        private readonly int _bufferSize;
        private string _host;
        private int _port;
        /// <summary>
        /// The read in flight for the polling mode; null means ReceiveAsyncResult has not started
        /// one on the current socket.
        /// </summary>
        private IAsyncResult _receiveAsyncResult;
        private bool _close;

        private readonly InvokerOneListener<Receive> _receiveListener = new InvokerOneListener<Receive>();
        private readonly InvokerOneListener<Close> _closeListener = new InvokerOneListener<Close>();
        private readonly InvokerOneListener<Connected> _connectedListener = new InvokerOneListener<Connected>();
        private readonly InvokerOneListener<Connect> _connectionListener = new InvokerOneListener<Connect>();
        private readonly InvokerOneListener<Error> _errorListener = new InvokerOneListener<Error>();
        private readonly InvokerOneListener<LogMessage> _logMessagesListener = new InvokerOneListener<LogMessage>();
        /// <summary>
        /// Address family of the socket ConnectInternal kept; while _socket exists, later connects
        /// try only addresses of this family.
        /// </summary>
        private AddressFamily _family;
        private Action<string, int> _asyncConnect; 

        /// <summary>
        /// 2097152 bytes is 2 MiB, allocated once as the receive buffer, so a single read delivers
        /// at most this many bytes.
        /// </summary>
        public TCPSocketConnection(int bufferSize = 2097152)
        {
            _bufferSize = bufferSize;
            _buffer = new byte[bufferSize];
            _asyncConnect = ConnectInternal;
        }

		/// <summary>
		/// Подписка на событие получение пакета
		/// </summary>
		public event Receive RECEIVE
        {
            add { _receiveListener.Add(value); }
            remove { _receiveListener.Remove(value);  }
        }

        /// <summary>
        /// Подписка на событие закрытия соединиения
        /// </summary>
        public event Close CLOSE
        {
            add { _closeListener.Add(value);  }
            remove { _closeListener.Remove(value);  }
        }

        /// <summary>
        /// Подписка на событие успешного соединения
        /// </summary>
        public event Connected CONNECTED
        {
            add { _connectedListener.Add(value);  }
            remove { _connectedListener.Remove(value);  }
        }

        /// <summary>
        /// Подписка на событие начала попытки подключения
        /// </summary>
        public event Connect CONNECTION
        {
            add { _connectionListener.Add(value); }
            remove { _connectionListener.Remove(value); }
        }

        /// <summary>
        /// Подписка на событие возникновение ошибки
        /// </summary>
        public event Error ERROR
        {
            add { _errorListener.Add(value);  }
            remove { _errorListener.Remove(value);  }
        }

        /// <summary>
        /// Подписка на отладочные сообщения
        /// </summary>
        public event LogMessage LOG_MESSAGE
        {
            add { _logMessagesListener.Add(value); }
            remove { _logMessagesListener.Remove(value); }
        }

        public string Host
        {
            get { return _host; }
        }

        public int Port
        {
            get { return _port; }
        }

        /// <summary>
        /// This property and the other socket-backed ones below dereference _socket, so they throw
        /// while no socket exists, for example before the first connect or after CloseSocket.
        /// </summary>
        public string LocalAddress
        {
            get
            {
                var endPoint = (IPEndPoint) _socket.LocalEndPoint;
                return IPAddress.Parse(endPoint.Address.ToString()).ToString();
            }
        }

        public int LocalPort
        {
            get
            {
                var endPoint = (IPEndPoint)_socket.LocalEndPoint;
                return endPoint.Port;
            }
        }


        public string RemoteAddress
        {
            get
            {
                var endPoint = (IPEndPoint)_socket.RemoteEndPoint;
                return IPAddress.Parse(endPoint.Address.ToString()).ToString();
            }
        }

        public int RemotePort
        {
            get
            {
                var endPoint = (IPEndPoint) _socket.RemoteEndPoint;
                return endPoint.Port;
            }
        }

        public void Reconnect()
        {
            // Does nothing until a Connect has stored a non-empty host and a non-zero port.
            if (!string.IsNullOrEmpty(_host) && _port != 0)
            {
                Connect(_host, _port);
            }
        }

        public void Connect(string host, int port)
        {
            _host = host;
            _port = port;

            // Only failures thrown synchronously land in this catch; connection failures surface
            // later through OnAsyncConnectCallback.
            try
            {
                OnLogMessage(MethodBase.GetCurrentMethod(), string.Format("socket connect to host:{0}, port:{1}", _host, _port));
                _connectionListener.Invoker = handler => handler(_host, _port);
                _connectionListener.Invoke();
                // This must happen before the task starts: ConnectInternal builds new sockets only
                // when _socket is null, and otherwise reuses it and tries only addresses of the
                // old family.
                CloseSocket();
				// Runs ConnectInternal on a thread-pool thread.
				System.Threading.Tasks.Task.Run(() => _asyncConnect(host, port)).ContinueWith(OnAsyncConnectCallback);
            }
            catch (Exception exception)
            {
                OnError(exception);
            }
        }

        private void OnAsyncConnectCallback(System.Threading.Tasks.Task result)
        {
            try
            {
                // GetResult rethrows anything ConnectInternal threw, and it is reported through
                // ERROR.
                result.GetAwaiter().GetResult();
                // CONNECTED is raised only if a socket is set when the task ends; the continuation
                // runs whether the task succeeded or threw.
                if (_socket != null)
                {
                    OnConnect();
                }
            }
            catch (Exception exception)
            {
                OnError(exception);
            }
        }

        /// <summary>
        /// Establishes a connection to a remote host.
        /// </summary>
        /// <param name="hostname">The name of the remote host.</param>
        /// <param name="port">The port number of the remote host.</param>
        public void ConnectInternal(string hostname, int port)
        {
            // A null hostname throws before any socket is touched; through Connect it reaches the
            // continuation and is raised as ERROR.
            if (hostname == null) throw new ArgumentNullException("hostname");

            // The lookup sits outside the try, so a failed resolution leaves directly, before any
            // socket exists for the finally block to close.
            IPAddress[] ipAddresses = Dns.GetHostAddresses(hostname);

            // We will try and connect to the addresses in ipAddresses in order.
            // We will only throw an exception when we failed to connect to all the
            // address in ipAddresses.

            Exception lastException = null;
            Socket ipv6_socket = null;
            Socket ipv4_socket = null;
            try
            {
                // A fresh pair is created only when no socket exists: one IPv4 socket, plus an
                // IPv6 one where the OS supports it. The first successful connect keeps its socket
                // and closes the other.
                if (_socket == null)
                {
                    ipv4_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    if (Socket.OSSupportsIPv6)
                        ipv6_socket = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
                }

                // Addresses are tried in the order DNS returned them. Example: if an IPv6 address
                // fails and then an IPv4 address succeeds, the IPv6 error is recorded, the IPv4
                // socket is kept and the IPv6 socket is closed.
                foreach (IPAddress address in ipAddresses)
                {
                    try
                    {
                        if (_socket == null)
                        {
                            if (address.AddressFamily == AddressFamily.InterNetwork && ipv4_socket != null)
                            {
                                ipv4_socket.Connect(address, port);
                                OnLogMessage(MethodBase.GetCurrentMethod(),"socket connect to:" + address.AddressFamily + ":" + address.ToString());
                                _socket = ipv4_socket;
                                if (ipv6_socket != null) ipv6_socket.Close();
                            }
                            else if (ipv6_socket != null)
                            {
                                ipv6_socket.Connect(address, port);
                                OnLogMessage(MethodBase.GetCurrentMethod(), "socket connect to:" + address.AddressFamily + ":" + address.ToString());
                                _socket = ipv6_socket;
                                if (ipv4_socket != null) ipv4_socket.Close();
                            }

                            // Recorded so that later calls reusing _socket try only matching
                            // addresses.
                            _family = address.AddressFamily;
                            break;
                        }
                        else
                        {
                            // Reached when ConnectInternal is called directly while _socket is
                            // still set, because Connect clears _socket before starting the task.
                            if (address.AddressFamily == _family)
                            {
                                _socket.Connect(new IPEndPoint(address, port));
                                OnLogMessage(MethodBase.GetCurrentMethod(), "socket connect to:" + address.AddressFamily + ":" + address.ToString());
                                break;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // If the runtime is critical, just throw now.
                        if (exception is System.Threading.ThreadAbortException ||
                            exception is StackOverflowException ||
                            exception is OutOfMemoryException)
                        {
                            throw;
                        }

                        // Actually throw when the last attempt fails.
                        lastException = exception;
                    }
                }
            }
            catch (Exception exception)
            {
                // If the runtime is critical, just throw now.
                if (exception is System.Threading.ThreadAbortException ||
                    exception is StackOverflowException ||
                    exception is OutOfMemoryException)
                {
                    throw;
                }

                // A failure outside the per-address loop, such as creating a socket, is recorded
                // the same way and thrown from finally.
                lastException = exception;
            }
            finally
            {
                // Success means _socket is connected. Otherwise both temporary sockets are closed
                // and the most recent failure is thrown, or error 10057 when no attempt failed,
                // for example when a reused socket found no address of its family.
                if (_socket == null || !_socket.Connected)
                {
                    if (ipv6_socket != null) ipv6_socket.Close();
                    if (ipv4_socket != null) ipv4_socket.Close();
                    if (lastException != null) throw lastException;
                    throw new SocketException(10057); // Socket is not connected error code
                }
            }
        }

        public void Send(byte[] buffer)
        {
            // A missing socket is reported through ERROR rather than thrown, so callers learn of
            // it only through that event.
            if (_socket == null)
            {
                OnError(new NullReferenceException("Attempt to send a message when the socket is null"));
                return;
            }
            try
            {
                // The socket is passed as state so OnSendCallback ends the send on the socket that
                // began it, even if _socket has been replaced meanwhile; buffer stays in use by
                // the asynchronous send until it completes.
                _socket.BeginSend(buffer, 0, buffer.Length, 0, OnSendCallback, _socket);
                // Tracks the requested length; the count actually sent is tracked in
                // OnSendCallback.
                DebugTime.Track("NET-SEND:" + buffer.Length);
            }
            catch (Exception exception)
            {
                OnError(exception);
            }
        }

        private void OnHostCallback(IAsyncResult result)
        {
           
            if (!_close)
            {
                try
                {
                    OnLogMessage(MethodBase.GetCurrentMethod(), "DNS callback");
                    IPHostEntry host = Dns.EndGetHostEntry(result);
                    OnLogMessage(MethodBase.GetCurrentMethod(), "DNS addresses:" + string.Join(",", host.AddressList.Select(s=>s.ToString()).ToArray()));
                    IPAddress[] address = host.AddressList
                        .Where(a=>a.AddressFamily == AddressFamily.InterNetwork || a.AddressFamily == AddressFamily.InterNetworkV6)
                        .OrderBy(a=>a.AddressFamily).ToArray();
                    IPAddress ipAddress = address[0];
                    CreateSocket(ipAddress);
                    _socket.BeginConnect(ipAddress, _port, OnConnectCallback, _socket);
                    OnLogMessage(MethodBase.GetCurrentMethod(),"socket begin connect to:" + ipAddress.ToString());
                }
                catch (Exception exception)
                {
                    OnError(new Exception("No such host is known", exception));
                }
            }
        }

        /// <summary>
        /// A send that fails once under way (the peer dropped the connection) is reported through
        /// ERROR, as a send that fails to start is.
        /// </summary>
        private void OnSendCallback(IAsyncResult result)
        {
            var sock = result.AsyncState as Socket;

            try
            {
                var count = sock.EndSend(result);
                DebugTime.Track("NET-SENDED:" + count);
            }
            catch (Exception exception)
            {
                OnError(exception);
            }
        }

        public void Dispose()
        {
            // Close, and with it CLOSE, runs only while connected; the reference is dropped either
            // way.
            if (_socket != null)
            {
                if (_socket.Connected)
                    Close();
                _socket = null;
            }
        }

        public void Close()
        {
            try
            {
                // _close is set even when the socket is not connected. Close leaves _socket
                // assigned, so Connected becomes false while the socket-backed properties still
                // reach the closed socket.
                _close = true;
                if (Connected)
                {
                    _socket.Shutdown(SocketShutdown.Both);
                    _socket.Close();
                    OnClose();
                }
            }
            catch (Exception exception)
            {
                OnError(exception);
            }
        }

        public int AvailableBytes
        {
            get { return _socket.Available; }
        }

        public SocketType SocketType
        {
            get { return _socket.SocketType; }
        }

        public int SendTimeout 
        { 
            get { return _socket.SendTimeout; }
            set { _socket.SendTimeout = value; }
        }

        public int ReceiveTimeout
        {
            get { return _socket.ReceiveTimeout; }
            set { _socket.ReceiveTimeout = value; }
        }

        public bool Connected
        {
            get { return _socket != null && _socket.Connected; }
        }

        public bool CheckConnection
        {
            // Poll waits up to 1000 microseconds; a socket that reports readable with no bytes
            // available means the peer has closed, so this returns false even while Connected is
            // still true.
            get { return Connected && !(_socket.Poll(1000, SelectMode.SelectRead) && (_socket.Available == 0));}
        }

        public ProtocolType ProtocolType
        {
            get { return _socket.ProtocolType; }
        }

        public int SendBufferSize
        {
            get { return _socket.SendBufferSize; }
            set { _socket.SendBufferSize = value; }
        }

        public byte[] ReceiveAsyncResult()
        {
            // Polling mode, meant to be called repeatedly: the first call starts a read and
            // returns null, later calls return null while the read is pending, and once it
            // completes the bytes are copied out, the next read is started and the copy is
            // returned. Example: a completed 120-byte read returns a 120-byte array.
            if (_receiveAsyncResult != null)
            {
                if (_receiveAsyncResult.IsCompleted)
                {
                    int readSize;
                    try
                    {
                        // On a failed read, Close runs before ERROR is raised, the reverse of the
                        // order used below when starting a read fails.
                        readSize = _socket.EndReceive(_receiveAsyncResult);
                    }
                    catch (Exception ex)
                    {
                        Close();
                        OnError(ex);
                        return null;
                    }

                    // Zero bytes means the peer has shut down its side; the connection is closed
                    // and null is returned, the same value as when no data has arrived yet.
                    if (readSize != 0)
                    {
                        var buffer = new byte[readSize];
                        Array.Copy(_buffer, 0, buffer, 0, readSize);
                        // Started only after the copy, because the new read writes into the same
                        // _buffer.
                        _receiveAsyncResult = _socket.BeginReceive(_buffer, 0, _buffer.Length, 0, null, _socket);

                        return buffer;
                    }

                    Close();
                    return null;
                }

                return null;
            }

            try
            {
                _receiveAsyncResult = _socket.BeginReceive(_buffer, 0, _buffer.Length, 0, null, _socket);
            }
            catch (Exception exception)
            {
                OnError(exception);
                Close();
                return null;
            }

            return null;
        }

        public void BeginReceive()
        {
            // Starts the callback mode, where each completed read starts the next one in
            // ReciveCallback. Using both modes on one socket would put two reads into _buffer at
            // once.
            _receiveAsyncResult = _socket.BeginReceive(_buffer, 0, _bufferSize, 0, ReciveCallback, _socket);
        }

        private void ReciveCallback(IAsyncResult result)
        {
            var sock = result.AsyncState as Socket;

            // Reads that finish after the socket has closed are dropped without raising any event.
            if (sock != null && sock.Connected)
            {
                int readSize;
                try
                {
                    readSize = sock.EndReceive(result);
                }
                catch (Exception exception)
                {
                    OnError(exception);
                    Close();
                    return;
                }

                if (readSize != 0)
                {
                    var buffer = new byte[readSize];
                    Array.Copy(_buffer, 0, buffer, 0, readSize);
                    // Handlers get their own copy and run on the thread that completed the read,
                    // before the next read is started.
                    OnReceive(buffer);
                    _socket.BeginReceive(_buffer, 0, _bufferSize, 0, ReciveCallback, _socket);
                }
                else
                {
                    // A zero-byte read ends the chain; Close raises CLOSE if the socket still
                    // counts as connected.
                    Close();
                }
            }
        } 

        /// <summary>
        /// The callback that is called when a BeginConnect commands finishes.
        /// Calls EndConnect to finish the BeginConnect.
        /// </summary>
        /// <param name="result">The result of the BeginConnect command.</param>
        private void OnConnectCallback(IAsyncResult result)
        {
            var sock = result.AsyncState as Socket;
            try
            {
                if (sock != null)
                {
                    sock.EndConnect(result);
                    OnConnect();
                }
            }
            catch (Exception exception)
            {
                OnError(exception);
            }
        }

        protected void OnConnect()
        {
            // Invoker tells the listener how to call each handler with this event's arguments; it
            // is replaced on every raise, just before Invoke.
            _connectedListener.Invoker = handler => handler();
            _connectedListener.Invoke();
        }

        protected void OnReceive(byte[] buffer)
        {
            _receiveListener.Invoker = handler => handler(buffer);
            _receiveListener.Invoke();
        }

        protected void OnClose()
        {
            _closeListener.Invoker = handler => handler();
            _closeListener.Invoke();
        }

        protected void OnError(Exception exception)
        {
            _errorListener.Invoker = handler => handler(exception);
            _errorListener.Invoke();
        }

        protected void OnLogMessage(string message)
        {
            _logMessagesListener.Invoker = handler => handler(message);
            _logMessagesListener.Invoke();
        }

        protected void OnLogMessage(MethodBase context, string message)
        {   
            // Prefixes the runtime class name and the method name, as in
            // "[TCPSocketConnection.Connect]:socket connect to host:..."; a subclass shows its own
            // class name.
            OnLogMessage("[" + GetType().Name + "." + context.Name + "]:" + message);
        }

        /// <summary>
        /// Errors during shutdown are swallowed and the socket and its pending read are always
        /// cleared, so a new connect starts with no socket and no read of the old one.
        /// </summary>
        private void CloseSocket()
        {
            if (_socket != null)
            {
                try
                {
                    // Only a connected socket is shut down and closed; an unconnected one is just
                    // released.
                    if (_socket.Connected)
                    {
                        _socket.Shutdown(SocketShutdown.Both);
                        _socket.Close();
                    }
                    _socket = null;
                }
                catch
                {
                    
                }
                finally
                {
                    _socket = null;
                    // With the pending read cleared, the next ReceiveAsyncResult call starts a
                    // fresh read on the new socket instead of ending one begun on the old socket.
                    _receiveAsyncResult = null;
                }
            }
        }

        private void CreateSocket(IPAddress address)
        {
            CloseSocket();
            OnLogMessage(MethodBase.GetCurrentMethod(), "socket created with address family:" + string.Format("{0}", address.AddressFamily));
        }
    }
}
