/*
 * Converts interface references to and from the 4-byte stub ids carried in IPC messages, one
 * static class per interface. On one side of a connection an object is represented by a stub
 * wrapping the real instance, on the other by a proxy that forwards calls, and only the stub id
 * crosses the wire. Encode writes the id, Decode turns it back into a proxy or into the local
 * instance behind a stub, and SizeOf lets callers size the buffer before encoding.
 */
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using Ixvera.IFace.Pmmi;
namespace Ixvera.IFace.Pmmi {
  public static class PerformanceNotificationsMarshaller
{
    /// <summary>
    /// The encoded form is one Int32 stub id, so the size is 4 bytes whatever the value.
    /// </summary>
    public static int SizeOf(Ixvera.IFace.Pmmi.IPerformanceNotifications value)
    {
        return 4;
    }

    public static void Encode(BinaryWriter toSend, Ixvera.IFace.Pmmi.IPerformanceNotifications performanceNotifications, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      // On the server the notification object is expected to be a proxy for a client-side object,
      // so its existing stub id is sent back instead of a new stub being made.
      if (ch.IsServer)
      {
        IProxy proxy = performanceNotifications as IProxy;
        toSend.Write(proxy.StubId);
      }
      else
      {
        // On the client the object is registered as a stub keyed by the instance and interface
        // type; the factory runs only when no stub exists yet, and the id written is what the
        // server later decodes into a proxy.
        IStub stub = ch.GetOrCreateStub(performanceNotifications, typeof(Ixvera.IFace.Pmmi.IPerformanceNotifications), (key, id, handler) => { return brokers.Pmmi.MakePerformanceNotificationsStub(key, id, handler, brokers, performanceNotifications); });
        toSend.Write(stub.Id);
      }
    }

    public static Ixvera.IFace.Pmmi.IPerformanceNotifications Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      Ixvera.IFace.Pmmi.IPerformanceNotifications instance = null;
      int stubID = data.ReadInt32();

      // Mirrors Encode: the server wraps the id in a proxy, reusing one the handler already holds,
      // while the client resolves its own stub back to the original instance.
      if (ch.IsServer)
      {
        instance = ch.GetOrCreateProxy(stubID, (stubId, handler) => { return brokers.Pmmi.MakePerformanceNotificationsProxy(stubId, handler, brokers); }) as Ixvera.IFace.Pmmi.IPerformanceNotifications;
      }
      else
      {
        IStub stub = ch.GetStub(stubID);
        instance = brokers.Pmmi.GetPerformanceNotificationsInstance(stub);
      }

      return instance;  
    }
}
  public static class ScheduleInfoNotificationsMarshaller
{
    public static int SizeOf(Ixvera.IFace.Pmmi.IScheduleInfoNotifications value)
    {
        return 4;
    }

    public static void Encode(BinaryWriter toSend, Ixvera.IFace.Pmmi.IScheduleInfoNotifications scheduleInfoNotifications, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      if (ch.IsServer)
      {
        IProxy proxy = scheduleInfoNotifications as IProxy;
        toSend.Write(proxy.StubId);
      }
      else
      {
        IStub stub = ch.GetOrCreateStub(scheduleInfoNotifications, typeof(Ixvera.IFace.Pmmi.IScheduleInfoNotifications), (key, id, handler) => { return brokers.Pmmi.MakeScheduleInfoNotificationsStub(key, id, handler, brokers, scheduleInfoNotifications); });
        toSend.Write(stub.Id);
      }
    }

    public static Ixvera.IFace.Pmmi.IScheduleInfoNotifications Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      Ixvera.IFace.Pmmi.IScheduleInfoNotifications instance = null;
      int stubID = data.ReadInt32();

      if (ch.IsServer)
      {
        instance = ch.GetOrCreateProxy(stubID, (stubId, handler) => { return brokers.Pmmi.MakeScheduleInfoNotificationsProxy(stubId, handler, brokers); }) as Ixvera.IFace.Pmmi.IScheduleInfoNotifications;
      }
      else
      {
        IStub stub = ch.GetStub(stubID);
        instance = brokers.Pmmi.GetScheduleInfoNotificationsInstance(stub);
      }

      return instance;  
    }
}
  public static class ScheduleInfoMarshaller
{
    public static int SizeOf(Ixvera.IFace.Pmmi.IScheduleInfo value)
    {
        return 4;
    }

    public static void Encode(BinaryWriter toSend, Ixvera.IFace.Pmmi.IScheduleInfo scheduleInfo, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      // Roles are inverted compared to the two notification marshallers: a non-server side sends a
      // proxy's stub id, and the server creates or reuses stubs.
      if (!ch.IsServer)
      {
        IProxy proxy = scheduleInfo as IProxy;
        toSend.Write(proxy.StubId);
      }
      else
      {
        IStub stub = ch.GetOrCreateStub(scheduleInfo, typeof(Ixvera.IFace.Pmmi.IScheduleInfo), (key, id, handler) => { return brokers.Pmmi.MakeScheduleInfoStub(key, id, handler, brokers, scheduleInfo); });
        toSend.Write(stub.Id);
      }
    }

    public static Ixvera.IFace.Pmmi.IScheduleInfo Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      Ixvera.IFace.Pmmi.IScheduleInfo instance = null;
      int stubID = data.ReadInt32();

      // Same inversion as Encode: a client decodes to a proxy, a server to its local instance.
      if (!ch.IsServer)
      {
        instance = ch.GetOrCreateProxy(stubID, (stubId, handler) => { return brokers.Pmmi.MakeScheduleInfoProxy(stubId, handler, brokers); }) as Ixvera.IFace.Pmmi.IScheduleInfo;
      }
      else
      {
        IStub stub = ch.GetStub(stubID);
        instance = brokers.Pmmi.GetScheduleInfoInstance(stub);
      }

      return instance;  
    }
}
}
