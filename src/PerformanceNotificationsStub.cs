/*
 * Receives calls for a performance-notification object on the side that owns it and invokes the
 * wrapped instance. Receive reads the function id, decodes arguments, frees the request, calls the
 * instance and returns an empty reply; a remove-ref message instead lowers the stub's reference
 * count through the connection handler, which is given the interface type.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using Ixvera.IFace.Pmmi;
namespace Ixvera.IFace.Pmmi {
  internal class PerformanceNotificationsStub : IStub
{
    internal IPerformanceNotifications Instance { get; }
    private readonly byte mModuleId;

    public int Id { get; }

    private readonly ConnectionHandler mConnection;
    private readonly IInterfaceBrokers mBrokers;
    public object Key { get; }

    public bool LogCall(int methodId) => true;

    internal PerformanceNotificationsStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IPerformanceNotifications instance)
    {
      mModuleId = ch.GetModuleId("pmmi");
      Key = key;
      Id = id;
      mConnection = ch;
      mBrokers = brokers;
      Instance = instance;
    }
    public Ixvera.Proglibs.Ipc2.ByteStream Receive(Ixvera.Proglibs.Ipc2.ByteStream data, Ixvera.Proglibs.Ipc2.ConnectionHandler ch)
    {
      ByteStream sendStream = null;
      // Reading starts at the module byte, after the stub id the proxy writes first; the module
      // byte is read only to advance the stream.
      ByteMarshaller.Decode(data.Reader, ch);
      int functionId = IntMarshaller.Decode(data.Reader, ch);
      FunctionID functionIdEnummed = (FunctionID)functionId;
      switch (functionIdEnummed)
      {
        case FunctionID.PERFORMANCENOTIFICATIONS__REMOVE_REF: {
          // The amount is the sending proxy's own reference count, so one message releases every
          // reference that proxy held.
          int amount = IntMarshaller.Decode(data.Reader, ch);
          DecreaseReferenceCountLocked(amount);
          sendStream = ch.Allocate(0);
          ch.Free(data);
          break;
        }
        case FunctionID.PERFORMANCENOTIFICATIONS_PERFORMANCE_PENALTY_CHANGED: {
          int performancePenalty = IntMarshaller.Decode(data.Reader, ch);
          // The request buffer is freed once the arguments are decoded, before the instance's
          // method runs.
          ch.Free(data);
          Instance.PerformancePenaltyChanged(performancePenalty);
          sendStream = ch.Allocate(0);
          break;
        }
        default:
          Dus.Fatal("Unsupported method: " + functionId);
          break;
      }
      return sendStream;
    }

    private int mReferenceCount = 1;
    public void IncreaseReferenceCount()
    {
      mReferenceCount++;
    }

    public int DecreaseReferenceCount(int amount)
    {
      mReferenceCount -= amount;
      Dus.Assert(mReferenceCount >= 0, "Negative reference count");
      return mReferenceCount;
    }

    private void DecreaseReferenceCountLocked(int amount)
    { 
      mConnection.DecreaseStubReferenceCount(this, amount, typeof(IPerformanceNotifications));
    }
}
}
