using System;
using Ixvera.IFace.Pmmi;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
namespace Ixvera.IFace.Pmmi {
  internal class PerformanceProxy : Ixvera.IFace.Pmmi.IPerformance, IProxy
{
    private bool mDisposed = false;
    private ConnectionHandler mConnectionHandler;
    private readonly IInterfaceBrokers mBrokers;

    internal PerformanceProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
    {
      StubId = stubId;
      mConnectionHandler = connectionHandler;
      mBrokers = brokers;
      mModuleId = mConnectionHandler.GetModuleId("pmmi");
    }
    public int StubId { get; }
    /// <summary>
    /// Finalizer safety net; exceptions are swallowed because they must not escape a finalizer.
    /// </summary>
    ~PerformanceProxy()
    {
      try
      {
        if (!mDisposed)
        {
          ReleaseReferences();
        }
      }
      catch (Exception /*e*/)
      {
        // Could be thrown if the main application thread exits while another thread is running in the proxy.
        // Exception must never leave the desctructor!
      }
    }

    public void ReleaseReferences()
    {
      // Marks the proxy released before sending, so the finalizer cannot send a second release.
      mDisposed = true;
      // Only send the Remove_Ref message if the connection is still active. If the called object has died already,
      // it is no longer valid to send anything through the connection, because it possibly has been shut down due
      // to timeout etc.

      if (mConnectionHandler.IsConnected)
      {
        ByteStream request = mConnectionHandler.Allocate(sizeof(int) + sizeof(byte) + sizeof(int) + sizeof(int));
        IntMarshaller.Encode(request.Writer, StubId, mConnectionHandler);
        ByteMarshaller.Encode(request.Writer, mModuleId, mConnectionHandler);
        IntMarshaller.Encode(request.Writer, (int)FunctionID.PERFORMANCE__REMOVE_REF, mConnectionHandler);
        // The whole accumulated count goes in one message, so the stub drops by exactly as many
        // references as this proxy was given.
        IntMarshaller.Encode(request.Writer, mReferenceCount, mConnectionHandler);
        ByteStream acknowledge = mConnectionHandler.Send(request, true);
        mConnectionHandler.Free(acknowledge);
      }
      // Release the proxy from the ConnectionHandler's management, so it will be garbage
      // collected
      mConnectionHandler.RemoveProxy(StubId);
    }
    private byte mModuleId;
    /// <summary>
    /// One for the creating reference plus one for each repeat decode of the same stub id.
    /// </summary>
    private int mReferenceCount = 1;
    public void IncreaseReferenceCount()
    {
      lock (this)
      {
        mReferenceCount += 1;
      }
    }

    /// <summary>
    /// The observer is sent as a stub id; its local stub keeps the observer reachable for later
    /// callbacks.
    /// </summary>
    public void RegisterPerformanceObserver(IPerformanceNotifications client)
    {
      int _sizeNeeded = 0;
      _sizeNeeded += sizeof(int); /* StubId of target instance */
      _sizeNeeded += 1; /* moduleId of target instance */
      _sizeNeeded += sizeof(int); /* functionId of target method */
      // 4 + 1 + 4 header plus 4 for the observer id: 13 bytes.
      _sizeNeeded += PerformanceNotificationsMarshaller.SizeOf(client);
      ByteStream _data = mConnectionHandler.Allocate(_sizeNeeded);
      IntMarshaller.Encode(_data.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(_data.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(_data.Writer, (int)FunctionID.PERFORMANCE_REGISTER_PERFORMANCE_OBSERVER, mConnectionHandler);
      PerformanceNotificationsMarshaller.Encode(_data.Writer, client, mConnectionHandler, mBrokers);
      ByteStream result = mConnectionHandler.Send(_data, true);
      mConnectionHandler.Free(result);
      // Keeps client alive until the reply, so it is not collected before its stub is in use.
      GC.KeepAlive(client);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Encode finds the existing stub for client, so the server receives the same id it got at
    /// registration and can match it.
    /// </summary>
    public void UnregisterPerformanceObserver(IPerformanceNotifications client)
    {
      int _sizeNeeded = 0;
      _sizeNeeded += sizeof(int); /* StubId of target instance */
      _sizeNeeded += 1; /* moduleId of target instance */
      _sizeNeeded += sizeof(int); /* functionId of target method */
      _sizeNeeded += PerformanceNotificationsMarshaller.SizeOf(client);
      ByteStream _data = mConnectionHandler.Allocate(_sizeNeeded);
      IntMarshaller.Encode(_data.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(_data.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(_data.Writer, (int)FunctionID.PERFORMANCE_UNREGISTER_PERFORMANCE_OBSERVER, mConnectionHandler);
      PerformanceNotificationsMarshaller.Encode(_data.Writer, client, mConnectionHandler, mBrokers);
      ByteStream result = mConnectionHandler.Send(_data, true);
      mConnectionHandler.Free(result);
      GC.KeepAlive(client);
      GC.KeepAlive(this);
    }
  }
}
