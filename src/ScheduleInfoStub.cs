/*
 * Dispatches incoming calls on a schedule-info object to the wrapped instance: registering and
 * unregistering schedule-info observers, and handling the remove-ref message sent when a proxy is
 * released. The observer argument is decoded from its stub id by
 * ScheduleInfoNotificationsMarshaller, whose side roles differ from those of
 * ScheduleInfoMarshaller.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using Ixvera.IFace.Pmmi;
namespace Ixvera.IFace.Pmmi {
  internal class ScheduleInfoStub : IStub
{
    internal IScheduleInfo Instance { get; }
    private readonly byte mModuleId;

    public int Id { get; }

    private readonly ConnectionHandler mConnection;
    private readonly IInterfaceBrokers mBrokers;
    public object Key { get; }

    /// <summary>
    /// Every method id is reported as loggable.
    /// </summary>
    public bool LogCall(int methodId) => true;

    internal ScheduleInfoStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IScheduleInfo instance)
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
      ByteMarshaller.Decode(data.Reader, ch);
      int functionId = IntMarshaller.Decode(data.Reader, ch);
      FunctionID functionIdEnummed = (FunctionID)functionId;
      switch (functionIdEnummed)
      {
        case FunctionID.SCHEDULEINFO__REMOVE_REF: {
          int amount = IntMarshaller.Decode(data.Reader, ch);
          // The count change goes through the connection handler rather than
          // DecreaseReferenceCount directly, passing the interface type along with the stub.
          DecreaseReferenceCountLocked(amount);
          sendStream = ch.Allocate(0);
          ch.Free(data);
          break;
        }
        case FunctionID.SCHEDULEINFO_REGISTER_SCHEDULE_INFO_OBSERVER: {
          IScheduleInfoNotifications client = ScheduleInfoNotificationsMarshaller.Decode(data.Reader, ch, mBrokers);
          // The argument is fully decoded before the request is freed, and the free happens before
          // the instance method runs, so the buffer is not held during that call.
          ch.Free(data);
          Instance.RegisterScheduleInfoObserver(client);
          sendStream = ch.Allocate(0);
          break;
        }
        case FunctionID.SCHEDULEINFO_UNREGISTER_SCHEDULE_INFO_OBSERVER: {
          IScheduleInfoNotifications client = ScheduleInfoNotificationsMarshaller.Decode(data.Reader, ch, mBrokers);
          ch.Free(data);
          Instance.UnregisterScheduleInfoObserver(client);
          sendStream = ch.Allocate(0);
          break;
        }
        default:
          Dus.Fatal("Unsupported method: " + functionId);
          break;
      }
      return sendStream;
    }

    /// <summary>
    /// Starts at 1 for the reference that exists when the stub is created; IncreaseReferenceCount
    /// adds one per further reference.
    /// </summary>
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
      mConnection.DecreaseStubReferenceCount(this, amount, typeof(IScheduleInfo));
    }
}
}
