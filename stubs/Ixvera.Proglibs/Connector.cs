// Stand-in for the outside IPC runtime (Ixvera.Proglibs.Ipc2): serves an interface over TCP and
// connects to one. The port is the setting IPC2_PORT (default 47120).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Ixvera.Proglibs.Ipc2
{
    public class Connector
    {
        private const int DEFAULT_PORT = 47120;
        private readonly List<ConnectionHandler> mConnections = new List<ConnectionHandler>();
        private string mChecksum = "";
        private TcpListener mListener;

        private static int Port
        {
            get { return int.TryParse(Environment.GetEnvironmentVariable("IPC2_PORT"), out int port) ? port : DEFAULT_PORT; }
        }

        public void SetProtocolChksum(string checksum)
        {
            mChecksum = checksum;
        }

        /// <summary>
        /// Listens on this machine only, or on every address when allowRemote is set. Each
        /// connection gets its own root stub (id 0) from the factory.
        /// </summary>
        public void RegisterServerImpl(string name, bool allowRemote, Type type, object instance, Func<object, int, ConnectionHandler, IStub> factory, List<string> modules)
        {
            var listener = new TcpListener(allowRemote ? IPAddress.Any : IPAddress.Loopback, Port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            mListener = listener;
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    var ch = new ConnectionHandler(client, true, modules);
                    ch.Closed += closed => { lock (mConnections) { mConnections.Remove(closed); } };
                    lock (mConnections)
                    {
                        mConnections.Add(ch);
                    }
                    try
                    {
                        ch.GetOrCreateStub(instance, type, factory);
                        ch.Greet(name, mChecksum);
                        ch.Start();
                    }
                    catch (Exception)
                    {
                        ch.Close();
                    }
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and closes every connection the server has.
        /// </summary>
        public void UnregisterServerImpl()
        {
            mListener?.Stop();
            mListener = null;
            List<ConnectionHandler> open;
            lock (mConnections)
            {
                open = new List<ConnectionHandler>(mConnections);
            }
            foreach (var ch in open)
            {
                ch.Close();
            }
        }

        /// <summary>
        /// Connects to the server on host, or on this machine when host is null, and checks its
        /// greeting.
        /// </summary>
        public ConnectionHandler ConnectImpl(string name, string host, List<string> modules)
        {
            var client = new TcpClient(host ?? "localhost", Port);
            var ch = new ConnectionHandler(client, false, modules);
            try
            {
                ch.CheckGreeting(name, mChecksum);
            }
            catch (Exception)
            {
                ch.Close();
                throw;
            }
            ch.Start();
            return ch;
        }

        public void DisconnectImpl(ConnectionHandler ch)
        {
            ch.Close();
        }
    }
}
