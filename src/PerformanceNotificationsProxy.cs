using System;
using Ixvera.IFace.Pmmi;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
namespace Ixvera.IFace.Pmmi {
  internal class PerformanceNotificationsProxy : Ixvera.IFace.Pmmi.IPerformanceNotifications, IProxy
{
    private bool mDisposed = false;
    private ConnectionHandler mConnectionHandler;
    private readonly IInterfaceBrokers mBrokers;

    internal PerformanceNotificationsProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
    {
      StubId = stubId;
      mConnectionHandler = connectionHandler;
      mBrokers = brokers;
      mModuleId = mConnectionHandler.GetModuleId("pmmi");
    }
    public int StubId { get; }
    /// <summary>
    /// Finalizer safety net when ReleaseReferences was never called, so the remote stub still gets
    /// its count dropped.
    /// </summary>
    ~PerformanceNotificationsProxy()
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
      // Set first, so a later finalizer run does not send a second release even if the send below
      // throws.
      mDisposed = true;
      // Only send the Remove_Ref message if the connection is still active. If the called object has died already,
      // it is no longer valid to send anything through the connection, because it possibly has been shut down due
      // to timeout etc.

      if (mConnectionHandler.IsConnected)
      {
        ByteStream request = mConnectionHandler.Allocate(sizeof(int) + sizeof(byte) + sizeof(int) + sizeof(int));
        IntMarshaller.Encode(request.Writer, StubId, mConnectionHandler);
        ByteMarshaller.Encode(request.Writer, mModuleId, mConnectionHandler);
        IntMarshaller.Encode(request.Writer, (int)FunctionID.PERFORMANCENOTIFICATIONS__REMOVE_REF, mConnectionHandler);
        // Sends the whole local count at once; the stub subtracts it, so each
        // IncreaseReferenceCount must have matched one stub-side increment.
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
    /// Starts at one for the reference that created the proxy; IncreaseReferenceCount adds one each
    /// time the same id is handed out again.
    /// </summary>
    private int mReferenceCount = 1;
    public void IncreaseReferenceCount()
    {
      lock (this)
      {
        mReferenceCount += 1;
      }
    }

    public void PerformancePenaltyChanged(int performancePenalty)
    {
      // Layout: 4-byte stub id, 1-byte module id, 4-byte function id, then arguments; 4 + 1 + 4 +
      // 4 = 13 bytes here.
      int _sizeNeeded = 0;
      _sizeNeeded += sizeof(int); /* StubId of target instance */
      _sizeNeeded += 1; /* moduleId of target instance */
      _sizeNeeded += sizeof(int); /* functionId of target method */
      _sizeNeeded += IntMarshaller.SizeOf(performancePenalty);
      ByteStream _data = mConnectionHandler.Allocate(_sizeNeeded);
      IntMarshaller.Encode(_data.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(_data.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(_data.Writer, (int)FunctionID.PERFORMANCENOTIFICATIONS_PERFORMANCE_PENALTY_CHANGED, mConnectionHandler);
      IntMarshaller.Encode(_data.Writer, performancePenalty, mConnectionHandler);
      ByteStream result = mConnectionHandler.Send(_data, true);
      mConnectionHandler.Free(result);
      // Stops the finalizer from releasing the remote reference while the call is still in flight.
      GC.KeepAlive(this);
    }
  }
}
