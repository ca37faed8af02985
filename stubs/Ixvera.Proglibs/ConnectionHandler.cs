// Stand-in for the outside IPC runtime (Ixvera.Proglibs.Ipc2): one TCP connection, either side,
// with its stubs (local objects the other side calls) and proxies (objects on the other side).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixvera.Proglibs.Ipc2.Logging;

namespace Ixvera.Proglibs.Ipc2
{
    /// <summary>
    /// A frame is a 4-byte call number, a kind byte (request or reply), a 4-byte length and the
    /// bytes. One thread reads the frames; each request runs on a thread of its own, so a called
    /// object may call back over the same connection while its caller waits.
    /// </summary>
    public class ConnectionHandler
    {
        private const byte REQUEST = 0;
        private const byte REPLY = 1;
        private readonly TcpClient mClient;
        private readonly BinaryReader mReader;
        private readonly BinaryWriter mWriter;
        private readonly List<string> mModules;
        private readonly object mLock = new object();
        private readonly Dictionary<int, TaskCompletionSource<byte[]>> mPending = new Dictionary<int, TaskCompletionSource<byte[]>>();
        private readonly Dictionary<int, (IStub Stub, Type Type)> mStubs = new Dictionary<int, (IStub Stub, Type Type)>();
        private readonly Dictionary<int, WeakReference<IProxy>> mProxies = new Dictionary<int, WeakReference<IProxy>>();
        private int mNextCall;
        private int mNextStubId;
        private bool mConnected = true;

        internal ConnectionHandler(TcpClient client, bool isServer, List<string> modules)
        {
            client.NoDelay = true;
            mClient = client;
            mReader = new BinaryReader(client.GetStream(), Encoding.UTF8, true);
            mWriter = new BinaryWriter(new BufferedStream(client.GetStream()), Encoding.UTF8, true);
            mModules = modules;
            IsServer = isServer;
        }

        internal event Action<ConnectionHandler> Closed;

        public bool IsServer { get; }

        public bool IsConnected
        {
            get { lock (mLock) { return mConnected; } }
        }

        public byte GetModuleId(string name) => (byte)mModules.IndexOf(name);

        public ByteStream Allocate(int size) => new ByteStream(new byte[size]);

        public void Free(ByteStream data) => data?.Dispose();

        /// <summary>
        /// Sends a request and gives the reply, or null once the connection is lost.
        /// </summary>
        public ByteStream Send(ByteStream data, bool wait = true)
        {
            var reply = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            int call;
            lock (mLock)
            {
                if (!mConnected)
                {
                    return null;
                }
                call = ++mNextCall;
                if (wait)
                {
                    mPending[call] = reply;
                }
            }
            if (!Write(call, REQUEST, data.ToArray()) || !wait)
            {
                return null;
            }
            byte[] bytes = reply.Task.Result;
            return bytes == null ? null : new ByteStream(bytes);
        }

        /// <summary>
        /// Reuses the stub of the same object and type, raising its count, or makes one with a new
        /// id.
        /// </summary>
        public IStub GetOrCreateStub(object key, Type type, Func<object, int, ConnectionHandler, IStub> factory)
        {
            lock (mLock)
            {
                foreach (var entry in mStubs.Values)
                {
                    if (ReferenceEquals(entry.Stub.Key, key) && entry.Type == type)
                    {
                        entry.Stub.IncreaseReferenceCount();
                        return entry.Stub;
                    }
                }
                IStub stub = factory(key, mNextStubId, this);
                mStubs[mNextStubId++] = (stub, type);
                return stub;
            }
        }

        public IStub GetStub(int id)
        {
            lock (mLock)
            {
                Dus.Dus.Assert(mStubs.TryGetValue(id, out var entry), "Unknown stub id " + id);
                return entry.Stub;
            }
        }

        /// <summary>
        /// Drops the stub once its count reaches zero.
        /// </summary>
        public void DecreaseStubReferenceCount(IStub stub, int amount, Type type)
        {
            lock (mLock)
            {
                if (stub.DecreaseReferenceCount(amount) == 0 && mStubs.TryGetValue(stub.Id, out var entry) && entry.Type == type)
                {
                    mStubs.Remove(stub.Id);
                }
            }
        }

        /// <summary>
        /// Reuses a live proxy for the id, raising its count, or makes one. Proxies are held
        /// weakly, so an unused one is collected and its finalizer releases the stub.
        /// </summary>
        public IProxy GetOrCreateProxy(int id, Func<int, ConnectionHandler, IProxy> factory)
        {
            lock (mLock)
            {
                if (mProxies.TryGetValue(id, out var weak) && weak.TryGetTarget(out IProxy proxy))
                {
                    proxy.IncreaseReferenceCount();
                    return proxy;
                }
                proxy = factory(id, this);
                mProxies[id] = new WeakReference<IProxy>(proxy);
                return proxy;
            }
        }

        public void RemoveProxy(int id)
        {
            lock (mLock)
            {
                mProxies.Remove(id);
            }
        }

        internal void Greet(string name, string checksum)
        {
            mWriter.Write(name);
            mWriter.Write(checksum);
            mWriter.Flush();
        }

        internal void CheckGreeting(string name, string checksum)
        {
            string serverName = mReader.ReadString();
            string serverChecksum = mReader.ReadString();
            Dus.Dus.Assert(serverName == name, "The server is '" + serverName + "', not '" + name + "'");
            Dus.Dus.Assert(checksum == "" || serverChecksum == "" || serverChecksum == checksum, "Protocol checksum differs (" + serverChecksum + " != " + checksum + ")");
        }

        internal void Start()
        {
            new Thread(ReadFrames) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Closes the connection; every call still waiting gets null.
        /// </summary>
        internal void Close()
        {
            List<TaskCompletionSource<byte[]>> waiting;
            lock (mLock)
            {
                if (!mConnected)
                {
                    return;
                }
                mConnected = false;
                waiting = new List<TaskCompletionSource<byte[]>>(mPending.Values);
                mPending.Clear();
            }
            mClient.Close();
            foreach (var reply in waiting)
            {
                reply.TrySetResult(null);
            }
            Closed?.Invoke(this);
        }

        private void ReadFrames()
        {
            try
            {
                while (true)
                {
                    int call = mReader.ReadInt32();
                    byte kind = mReader.ReadByte();
                    int length = mReader.ReadInt32();
                    byte[] bytes = mReader.ReadBytes(length);
                    if (bytes.Length != length)
                    {
                        break;
                    }
                    if (kind == REQUEST)
                    {
                        new Thread(() => Dispatch(call, bytes)) { IsBackground = true }.Start();
                        continue;
                    }
                    TaskCompletionSource<byte[]> reply;
                    lock (mLock)
                    {
                        mPending.Remove(call, out reply);
                    }
                    reply?.TrySetResult(bytes);
                }
            }
            catch (Exception)
            {
                // The other side closed the connection, or this side did.
            }
            Close();
        }

        /// <summary>
        /// Runs one request on its stub; an unknown stub or a stub that throws closes the
        /// connection.
        /// </summary>
        private void Dispatch(int call, byte[] bytes)
        {
            try
            {
                var data = new ByteStream(bytes);
                IStub stub = GetStub(data.Reader.ReadInt32());
                int methodId = BinaryPrimitives.ReadInt32LittleEndian(bytes.AsSpan(5));
                if (stub.LogCall(methodId))
                {
                    CallLog.Write((IsServer ? "server: " : "client: ") + stub.GetType().Name + " " + stub.Id + " method " + methodId);
                }
                ByteStream result = stub.Receive(data, this);
                Write(call, REPLY, result.ToArray());
            }
            catch (Exception e)
            {
                CallLog.Write("closing the connection: " + e.Message);
                Close();
            }
        }

        private bool Write(int call, byte kind, byte[] bytes)
        {
            try
            {
                lock (mWriter)
                {
                    mWriter.Write(call);
                    mWriter.Write(kind);
                    mWriter.Write(bytes.Length);
                    mWriter.Write(bytes);
                    mWriter.Flush();
                }
                return true;
            }
            catch (Exception)
            {
                Close();
                return false;
            }
        }
    }
}
