/*
 * Declares connection delegates and the IConnection contract: Connect takes a host and port, Send
 * takes a byte buffer, ERROR carries an exception and LOG_MESSAGE a string, and connection state,
 * host and port are readable.
 */
using System;
using UnityEngine;

namespace Net
{
    public delegate void Connect(string host, int port);
    public delegate void Connected();
    public delegate void Error(Exception exception);
    public delegate void Close();
    public delegate void LogMessage(string message);

    public interface IConnection
    {
        event Error ERROR;
        event LogMessage LOG_MESSAGE;

        void Connect(string host, int port);
        void Close();
        void Send(byte[] buffer);
        void BeginReceive();

        bool Connected { get; }
        string Host { get; }
        int Port { get; }
    }
}
