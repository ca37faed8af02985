/*
 * Dispatches incoming calls on a performance object to the wrapped local instance: observer
 * registration and removal, plus the remove-ref message from a proxy. Each observer argument
 * arrives as a stub id and is turned into a usable notifications object by
 * PerformanceNotificationsMarshaller before the instance sees it; every handled call answers with
 * an empty reply.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using Ixvera.IFace.Pmmi;
namespace Ixvera.IFace.Pmmi {
  internal class PerformanceStub : IStub
{
    internal IPerformance Instance { get; }
    private readonly byte mModuleId;

    public int Id { get; }

    private readonly ConnectionHandler mConnection;
    private readonly IInterfaceBrokers mBrokers;
    public object Key { get; }

    public bool LogCall(int methodId) => true;

    internal PerformanceStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IPerformance instance)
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
        case FunctionID.PERFORMANCE__REMOVE_REF: {
          int amount = IntMarshaller.Decode(data.Reader, ch);
          DecreaseReferenceCountLocked(amount);
          sendStream = ch.Allocate(0);
          ch.Free(data);
          break;
        }
        case FunctionID.PERFORMANCE_REGISTER_PERFORMANCE_OBSERVER: {
          // On the server side this yields a proxy through which the instance can call back to the
          // client's observer; on the client, the original local observer.
          IPerformanceNotifications client = PerformanceNotificationsMarshaller.Decode(data.Reader, ch, mBrokers);
          ch.Free(data);
          Instance.RegisterPerformanceObserver(client);
          sendStream = ch.Allocate(0);
          break;
        }
        case FunctionID.PERFORMANCE_UNREGISTER_PERFORMANCE_OBSERVER: {
          IPerformanceNotifications client = PerformanceNotificationsMarshaller.Decode(data.Reader, ch, mBrokers);
          ch.Free(data);
          Instance.UnregisterPerformanceObserver(client);
          sendStream = ch.Allocate(0);
          break;
        }
        default:
          // Unknown ids are reported through Dus.Fatal; sendStream stays null on this path.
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
      // Worked example: a stub shared twice has a count of 2 (1 at creation plus one increase); a
      // remove-ref carrying 2 brings it to 0, which is returned to the caller, while a larger
      // amount trips the assertion.
      mReferenceCount -= amount;
      Dus.Assert(mReferenceCount >= 0, "Negative reference count");
      return mReferenceCount;
    }

    private void DecreaseReferenceCountLocked(int amount)
    { 
      mConnection.DecreaseStubReferenceCount(this, amount, typeof(IPerformance));
    }
}
}
