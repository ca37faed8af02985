using System;
using Ixvera.IFace.Pmmi;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
namespace Ixvera.IFace.Pmmi {
  /// <summary>
  /// Client-side proxy for the remote IScheduleInfo service.
  /// </summary>
  internal class ScheduleInfoProxy : Ixvera.IFace.Pmmi.IScheduleInfo, IProxy
{
    private bool mDisposed = false;
    private ConnectionHandler mConnectionHandler;
    private readonly IInterfaceBrokers mBrokers;

    internal ScheduleInfoProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
    {
      StubId = stubId;
      mConnectionHandler = connectionHandler;
      mBrokers = brokers;
      mModuleId = mConnectionHandler.GetModuleId("pmmi");
    }
    public int StubId { get; }
    /// <summary>
    /// Finalizer fallback; it must not throw.
    /// </summary>
    ~ScheduleInfoProxy()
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
      // Guards against a double release from the finalizer.
      mDisposed = true;
      // Only send the Remove_Ref message if the connection is still active. If the called object has died already,
      // it is no longer valid to send anything through the connection, because it possibly has been shut down due
      // to timeout etc.

      if (mConnectionHandler.IsConnected)
      {
        ByteStream request = mConnectionHandler.Allocate(sizeof(int) + sizeof(byte) + sizeof(int) + sizeof(int));
        IntMarshaller.Encode(request.Writer, StubId, mConnectionHandler);
        ByteMarshaller.Encode(request.Writer, mModuleId, mConnectionHandler);
        IntMarshaller.Encode(request.Writer, (int)FunctionID.SCHEDULEINFO__REMOVE_REF, mConnectionHandler);
        // The stub subtracts this whole count.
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
    /// Incremented each time the same stub id is decoded again.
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
    /// Sends the observer's stub id, 13 bytes in all; the client's stub keeps the observer alive
    /// for later callbacks.
    /// </summary>
    public void RegisterScheduleInfoObserver(IScheduleInfoNotifications client)
    {
      int _sizeNeeded = 0;
      _sizeNeeded += sizeof(int); /* StubId of target instance */
      _sizeNeeded += 1; /* moduleId of target instance */
      _sizeNeeded += sizeof(int); /* functionId of target method */
      _sizeNeeded += ScheduleInfoNotificationsMarshaller.SizeOf(client);
      ByteStream _data = mConnectionHandler.Allocate(_sizeNeeded);
      IntMarshaller.Encode(_data.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(_data.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(_data.Writer, (int)FunctionID.SCHEDULEINFO_REGISTER_SCHEDULE_INFO_OBSERVER, mConnectionHandler);
      ScheduleInfoNotificationsMarshaller.Encode(_data.Writer, client, mConnectionHandler, mBrokers);
      ByteStream result = mConnectionHandler.Send(_data, true);
      mConnectionHandler.Free(result);
      // The observer must stay alive until its stub exists on the server side.
      GC.KeepAlive(client);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Reuses the observer's existing stub, so the id matches the one sent at registration.
    /// </summary>
    public void UnregisterScheduleInfoObserver(IScheduleInfoNotifications client)
    {
      int _sizeNeeded = 0;
      _sizeNeeded += sizeof(int); /* StubId of target instance */
      _sizeNeeded += 1; /* moduleId of target instance */
      _sizeNeeded += sizeof(int); /* functionId of target method */
      _sizeNeeded += ScheduleInfoNotificationsMarshaller.SizeOf(client);
      ByteStream _data = mConnectionHandler.Allocate(_sizeNeeded);
      IntMarshaller.Encode(_data.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(_data.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(_data.Writer, (int)FunctionID.SCHEDULEINFO_UNREGISTER_SCHEDULE_INFO_OBSERVER, mConnectionHandler);
      ScheduleInfoNotificationsMarshaller.Encode(_data.Writer, client, mConnectionHandler, mBrokers);
      ByteStream result = mConnectionHandler.Send(_data, true);
      mConnectionHandler.Free(result);
      GC.KeepAlive(client);
      GC.KeepAlive(this);
    }
  }
}
