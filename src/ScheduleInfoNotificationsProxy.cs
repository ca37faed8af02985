using System;
using Ixvera.IFace.Pmmi;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
namespace Ixvera.IFace.Pmmi {
  /// <summary>
  /// Proxy through which the server calls back a client's IScheduleInfoNotifications; each call
  /// waits for the client to acknowledge.
  /// </summary>
  internal class ScheduleInfoNotificationsProxy : Ixvera.IFace.Pmmi.IScheduleInfoNotifications, IProxy
{
    private bool mDisposed = false;
    private ConnectionHandler mConnectionHandler;
    private readonly IInterfaceBrokers mBrokers;

    internal ScheduleInfoNotificationsProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
    {
      StubId = stubId;
      mConnectionHandler = connectionHandler;
      mBrokers = brokers;
      mModuleId = mConnectionHandler.GetModuleId("pmmi");
    }
    public int StubId { get; }
    /// <summary>
    /// Finalizer fallback that releases the remote reference if no one did so explicitly.
    /// </summary>
    ~ScheduleInfoNotificationsProxy()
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
      // Set before the send so the finalizer never repeats a release that is already in progress.
      mDisposed = true;
      // Only send the Remove_Ref message if the connection is still active. If the called object has died already,
      // it is no longer valid to send anything through the connection, because it possibly has been shut down due
      // to timeout etc.

      if (mConnectionHandler.IsConnected)
      {
        ByteStream request = mConnectionHandler.Allocate(sizeof(int) + sizeof(byte) + sizeof(int) + sizeof(int));
        IntMarshaller.Encode(request.Writer, StubId, mConnectionHandler);
        ByteMarshaller.Encode(request.Writer, mModuleId, mConnectionHandler);
        IntMarshaller.Encode(request.Writer, (int)FunctionID.SCHEDULEINFONOTIFICATIONS__REMOVE_REF, mConnectionHandler);
        // Releases all references held by this proxy in one message.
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
    /// Starts at one for the reference that created the proxy.
    /// </summary>
    private int mReferenceCount = 1;
    public void IncreaseReferenceCount()
    {
      // Locked because decodes on different threads may hand out the same proxy at the same time.
      lock (this)
      {
        mReferenceCount += 1;
      }
    }

    /// <summary>
    /// Size is 4 + 1 + 4 header plus the tray linking and string sizes, taken from their
    /// marshallers so the buffer matches what Encode writes.
    /// </summary>
    public void OutputLinkingChanged(OutputTrayLinking activeOutputLinkingState, string outputLocation)
    {
      int _sizeNeeded = 0;
      _sizeNeeded += sizeof(int); /* StubId of target instance */
      _sizeNeeded += 1; /* moduleId of target instance */
      _sizeNeeded += sizeof(int); /* functionId of target method */
      _sizeNeeded += OutputTrayLinkingMarshaller.SizeOf(activeOutputLinkingState);
      _sizeNeeded += StringMarshaller.SizeOf(outputLocation);
      ByteStream _data = mConnectionHandler.Allocate(_sizeNeeded);
      IntMarshaller.Encode(_data.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(_data.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(_data.Writer, (int)FunctionID.SCHEDULEINFONOTIFICATIONS_OUTPUT_LINKING_CHANGED, mConnectionHandler);
      // Order must match the stub's decode order: linking state, then location.
      OutputTrayLinkingMarshaller.Encode(_data.Writer, activeOutputLinkingState, mConnectionHandler);
      StringMarshaller.Encode(_data.Writer, outputLocation, mConnectionHandler);
      ByteStream result = mConnectionHandler.Send(_data, true);
      mConnectionHandler.Free(result);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Bool then string; StringMarshaller sizes the string, so the buffer length depends on
    /// outputLocation.
    /// </summary>
    public void HighVolumeModeChanged(bool activeHighVolumeModeState, string outputLocation)
    {
      int _sizeNeeded = 0;
      _sizeNeeded += sizeof(int); /* StubId of target instance */
      _sizeNeeded += 1; /* moduleId of target instance */
      _sizeNeeded += sizeof(int); /* functionId of target method */
      _sizeNeeded += BoolMarshaller.SizeOf(activeHighVolumeModeState);
      _sizeNeeded += StringMarshaller.SizeOf(outputLocation);
      ByteStream _data = mConnectionHandler.Allocate(_sizeNeeded);
      IntMarshaller.Encode(_data.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(_data.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(_data.Writer, (int)FunctionID.SCHEDULEINFONOTIFICATIONS_HIGH_VOLUME_MODE_CHANGED, mConnectionHandler);
      BoolMarshaller.Encode(_data.Writer, activeHighVolumeModeState, mConnectionHandler);
      StringMarshaller.Encode(_data.Writer, outputLocation, mConnectionHandler);
      ByteStream result = mConnectionHandler.Send(_data, true);
      mConnectionHandler.Free(result);
      // Keeps the proxy, and with it the remote reference, alive until the reply arrives.
      GC.KeepAlive(this);
    }
  }
}
