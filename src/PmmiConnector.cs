/*
 * Connects clients to a PMMI server object and lets PMMI interfaces travel over the connection as
 * 4-byte stub ids. PmmiConnector registers the server under the name 'PMMI', or opens a connection
 * and asks for the root IPmmi, which arrives as a PmmiProxy. PmmiMarshaller writes a proxy's
 * StubId or a server stub's id, and reads an id back as a cached proxy or as the local instance.
 * Each PmmiProxy call sends a header of stub id, module byte and function id plus parameters,
 * waits, then decodes the returned interface. The same InterfaceBrokers object travels along every
 * path and builds every proxy and stub.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

//---Interface pmmi
namespace Ixvera.IFace.Pmmi
{
    /// <summary>
    /// Factory for every proxy and stub of the PMMI interfaces. All members are virtual, so a
    /// subclass handed in through the UsingBrokers entry points can replace any of them. Each
    /// Make…Proxy wraps a remote stub id, each Make…Stub wraps a local instance, and each
    /// Get…Instance unwraps a stub back to its instance. For a stub of another type the 'as' cast
    /// gives null, and the member access then throws.
    /// </summary>
    public class InterfaceBroker
    {
        public virtual IProxy MakePmmiProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers) {
            return new PmmiProxy(id, ch, brokers);
        }
        /// <summary>
        /// The key is what GetOrCreateStub matches existing stubs by, compared by reference.
        /// </summary>
        public virtual IStub MakePmmiStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IPmmi instance) {
            return new PmmiStub(key, id, ch, brokers, instance);
        }
        public virtual IPmmi GetPmmiInstance(IStub stub) {
            return (stub as PmmiStub).Instance;
        }
        public virtual IProxy MakeSettingsProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers) {
            return new SettingsProxy(id, ch, brokers);
        }
        public virtual IStub MakeSettingsStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, ISettings instance) {
            return new SettingsStub(key, id, ch, brokers, instance);
        }
        public virtual ISettings GetSettingsInstance(IStub stub) {
            return (stub as SettingsStub).Instance;
        }
        public virtual IProxy MakePrinterStateProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers) {
            return new PrinterStateProxy(id, ch, brokers);
        }
        public virtual IStub MakePrinterStateStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IPrinterState instance) {
            return new PrinterStateStub(key, id, ch, brokers, instance);
        }
        public virtual IPrinterState GetPrinterStateInstance(IStub stub) {
            return (stub as PrinterStateStub).Instance;
        }
        public virtual IProxy MakePrinterStateNotificationsProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers) {
            return new PrinterStateNotificationsProxy(id, ch, brokers);
        }
        public virtual IStub MakePrinterStateNotificationsStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IPrinterStateNotifications instance) {
            return new PrinterStateNotificationsStub(key, id, ch, brokers, instance);
        }
        public virtual IPrinterStateNotifications GetPrinterStateNotificationsInstance(IStub stub) {
            return (stub as PrinterStateNotificationsStub).Instance;
        }
        public virtual IProxy MakeTransactionPrintingControlProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers) {
            return new TransactionPrintingControlProxy(id, ch, brokers);
        }
        public virtual IStub MakeTransactionPrintingControlStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, ITransactionPrintingControl instance) {
            return new TransactionPrintingControlStub(key, id, ch, brokers, instance);
        }
        public virtual ITransactionPrintingControl GetTransactionPrintingControlInstance(IStub stub) {
            return (stub as TransactionPrintingControlStub).Instance;
        }
        public virtual IProxy MakeTransactionPrintingNotificationsProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers) {
            return new TransactionPrintingNotificationsProxy(id, ch, brokers);
        }
        public virtual IStub MakeTransactionPrintingNotificationsStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, ITransactionPrintingNotifications instance) {
            return new TransactionPrintingNotificationsStub(key, id, ch, brokers, instance);
        }
        public virtual ITransactionPrintingNotifications GetTransactionPrintingNotificationsInstance(IStub stub) {
            return (stub as TransactionPrintingNotificationsStub).Instance;
        }
        public virtual IProxy MakeFinishingProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers) {
            return new FinishingProxy(id, ch, brokers);
        }
        public virtual IStub MakeFinishingStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IFinishing instance) {
            return new FinishingStub(key, id, ch, brokers, instance);
        }
        public virtual IFinishing GetFinishingInstance(IStub stub) {
            return (stub as FinishingStub).Instance;
        }
        public virtual IProxy MakeFinishingNotificationsProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers) {
            return new FinishingNotificationsProxy(id, ch, brokers);
        }
        public virtual IStub MakeFinishingNotificationsStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IFinishingNotifications instance) {
            return new FinishingNotificationsStub(key, id, ch, brokers, instance);
        }
        public virtual IFinishingNotifications GetFinishingNotificationsInstance(IStub stub) {
            return (stub as FinishingNotificationsStub).Instance;
        }
        public virtual IProxy MakePerformanceProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers) {
            return new PerformanceProxy(id, ch, brokers);
        }
        public virtual IStub MakePerformanceStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IPerformance instance) {
            return new PerformanceStub(key, id, ch, brokers, instance);
        }
        public virtual IPerformance GetPerformanceInstance(IStub stub) {
            return (stub as PerformanceStub).Instance;
        }
        public virtual IProxy MakePerformanceNotificationsProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers) {
            return new PerformanceNotificationsProxy(id, ch, brokers);
        }
        public virtual IStub MakePerformanceNotificationsStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IPerformanceNotifications instance) {
            return new PerformanceNotificationsStub(key, id, ch, brokers, instance);
        }
        public virtual IPerformanceNotifications GetPerformanceNotificationsInstance(IStub stub) {
            return (stub as PerformanceNotificationsStub).Instance;
        }
        public virtual IProxy MakeScheduleInfoProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers) {
            return new ScheduleInfoProxy(id, ch, brokers);
        }
        public virtual IStub MakeScheduleInfoStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IScheduleInfo instance) {
            return new ScheduleInfoStub(key, id, ch, brokers, instance);
        }
        public virtual IScheduleInfo GetScheduleInfoInstance(IStub stub) {
            return (stub as ScheduleInfoStub).Instance;
        }
        public virtual IProxy MakeScheduleInfoNotificationsProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers) {
            return new ScheduleInfoNotificationsProxy(id, ch, brokers);
        }
        public virtual IStub MakeScheduleInfoNotificationsStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IScheduleInfoNotifications instance) {
            return new ScheduleInfoNotificationsStub(key, id, ch, brokers, instance);
        }
        public virtual IScheduleInfoNotifications GetScheduleInfoNotificationsInstance(IStub stub) {
            return (stub as ScheduleInfoNotificationsStub).Instance;
        }
    }
    /// <summary>
    /// Holds one broker. The same InterfaceBrokers object is passed into every proxy and stub, so
    /// interfaces returned later in a session are built by the same broker.
    /// </summary>
    public class InterfaceBrokers : IInterfaceBrokers
    {
        public InterfaceBrokers() {
            Pmmi = new InterfaceBroker();
        }
        public InterfaceBroker Pmmi { get; }
    }
    public class PmmiConnector : Connector
    {
        /// <summary>
        /// Compared with the version string the server sends in reply to the connect request.
        /// </summary>
        private const string CLIENT_VERSION = "21.2.0";
        /// <summary>
        /// Single connector shared by all the static members, so registration and every connection
        /// go through one Connector object.
        /// </summary>
        private static PmmiConnector sInstance = new PmmiConnector();
        public static void RegisterServer(IPmmi instance)
        {
            RegisterServerUsingBrokers(instance, false, new InterfaceBrokers());
        }
        public static void RegisterServer(IPmmi instance, bool allowRemote)
        {
            RegisterServerUsingBrokers(instance, allowRemote, new InterfaceBrokers());
        }
        public static void RegisterServerUsingBrokers(IPmmi instance, IInterfaceBrokers brokers)
        {
            RegisterServerUsingBrokers(instance, false, brokers);
        }
        public static void RegisterServerUsingBrokers(IPmmi instance, bool allowRemote, IInterfaceBrokers brokers)
        {
            // The protocol checksum is set before registering. CheckGreeting compares the two
            // sides' checksums and skips the comparison when either one is empty.
            sInstance.SetProtocolChksum("BCA562E079C505AD5E12789C630320E4");
            // GetModuleId returns a name's index in this list, so 'pmmi' is module 0 on both
            // sides.
            var modules = new List<string> { "pmmi" };
            // 'PMMI' must match the name Connect uses, or the name assert in CheckGreeting fails.
            // Each time the factory is invoked, it makes a fresh PmmiStub around the same
            // instance, using the key, id and handler the runtime supplies.
            sInstance.RegisterServerImpl(
                "PMMI",
                allowRemote,
                typeof(IPmmi),
                instance,
                (key, id, ch) => brokers.Pmmi.MakePmmiStub(key, id, ch, brokers, instance), modules);
        }
        public static void UnregisterServer()
        {
            sInstance.UnregisterServerImpl();
        }
        public static IPmmi Connect()
        {
            return ConnectUsingBrokers(null, new InterfaceBrokers());
        }
        public static IPmmi Connect(string host)
        {
            return ConnectUsingBrokers(host, new InterfaceBrokers());
        }
        public static IPmmi ConnectUsingBrokers(IInterfaceBrokers brokers)
        {
            return ConnectUsingBrokers(null, brokers);
        }
        public static IPmmi ConnectUsingBrokers(string host, IInterfaceBrokers brokers)
        {
            var modules = new List<string> { "pmmi" };
            // Connect() and ConnectUsingBrokers(brokers) arrive here with a null host.
            var ch = sInstance.ConnectImpl("PMMI", host, modules);
            // The connect request is only the 9-byte header: stub id 0, module 0 and the connect
            // function id. Every proxy call lays out its header the same way, but this request has
            // no parameters.
            var connectionEstablishment = ch.Allocate(4 + 1 + 4);
            IntMarshaller.Encode(connectionEstablishment.Writer, 0, ch);
            ByteMarshaller.Encode(connectionEstablishment.Writer, 0, ch);
            IntMarshaller.Encode(connectionEstablishment.Writer, (int)FunctionID.PMMI__CONNECT, ch);
            // Blocks until the reply, which holds the root object's stub id and then the server's
            // version string, read in that order.
            ByteStream retval = ch.Send(connectionEstablishment, true);
            // On this client side the id becomes a new PmmiProxy, or the live proxy already held
            // for that id with its count raised.
            var pmmiProxy = PmmiMarshaller.Decode(retval.Reader, ch, brokers);
            string version = StringMarshaller.Decode(retval.Reader, ch);
            // The reply buffer is freed before the version check, so a mismatch does not leave it
            // held.
            ch.Free(retval);
            Dus.Assert(version == CLIENT_VERSION, "Server version differs from client version (" + version + " != " + CLIENT_VERSION + ")");
            return pmmiProxy;
        }
        public static void Disconnect(IPmmi connectorProxy)
        {
            // Only a proxy made through this connector works here, because the cast to PmmiProxy
            // supplies the connection handler passed to DisconnectImpl.
            sInstance.DisconnectImpl((connectorProxy as PmmiProxy).GetConnectionHandler());
        }
    }
    /// <summary>
    /// Moves an IPmmi across the connection as its stub id. What the id refers to depends on which
    /// side the handler is on.
    /// </summary>
    public static class PmmiMarshaller
    {
        public static int SizeOf(IPmmi value) {
            // An IPmmi always takes one int32 stub id in a message.
            return 4;
        }
        public static void Encode(BinaryWriter toSend, IPmmi pmmi, ConnectionHandler ch, IInterfaceBrokers brokers) {
            // A client holds only proxies, so it sends back the id of the stub that the proxy
            // stands for.
            if (!ch.IsServer) {
                IProxy proxy = pmmi as IProxy;
                toSend.Write(proxy.StubId);
            } else {
                // A server sends a stub for the local object. GetOrCreateStub reuses the stub
                // already registered for this exact object and type and raises its count, or makes
                // one with the next id, counting from 0.
                var stub = ch.GetOrCreateStub(
                    pmmi,
                    typeof(IPmmi),
                    (key, id, handler) => brokers.Pmmi.MakePmmiStub(key, id, handler, brokers, pmmi));
                toSend.Write(stub.Id);
            }
        }
        public static IPmmi Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers) {
            IPmmi retval = null;
            int stubId = data.ReadInt32();
            // On a client the id names a server stub and becomes a proxy. GetOrCreateProxy reuses
            // a live proxy for the same id and raises its count, so one id maps to one live proxy
            // per handler.
            if (!ch.IsServer) {
                retval = ch.GetOrCreateProxy(
                    stubId,
                    (int id, ConnectionHandler handler) => brokers.Pmmi.MakePmmiProxy(id, handler, brokers)) as IPmmi;
            } else {
                // On a server the id names one of its own stubs, and the caller gets the local
                // instance back. An unknown id fails the assert in GetStub.
                var stub = ch.GetStub(stubId);
                retval = brokers.Pmmi.GetPmmiInstance(stub);
            }
            return retval;
        }
    }
    // Proxy class represents remote object
    class PmmiProxy : IPmmi, IProxy
    {
        /// <summary>
        /// Set before the release request is sent, so the finalizer does not release a second time.
        /// </summary>
        private bool mDisposed;
        ConnectionHandler mConnectionHandler;
        private readonly IInterfaceBrokers mBrokers;
        /// <summary>
        /// Index of 'pmmi' in the connection's module list, written after the stub id in every
        /// request.
        /// </summary>
        byte mModuleId;
        public int StubId { get; }
        internal PmmiProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers) {
            StubId = stubId;
            mConnectionHandler = connectionHandler;
            mBrokers = brokers;
            mModuleId = mConnectionHandler.GetModuleId("pmmi");
        }
        /// <summary>
        /// A collected proxy releases its remote stub from the finalizer. Exceptions are swallowed
        /// because an exception escaping a finalizer ends the process.
        /// </summary>
        ~PmmiProxy() {
            try {
            if (!mDisposed) {
              ReleaseReferences();
            }
            }
            catch(Exception) {
            }
        }
        /// <summary>
        /// Starts at 1 for the creation and grows each time GetOrCreateProxy hands this proxy out
        /// again. For example, a proxy decoded three times sends 3 on release.
        /// </summary>
        private int mReferenceCount = 1;
        public void ReleaseReferences()
        {
            mDisposed = true;
            // When connected, sends the release request with the count, so the other side can
            // lower the stub's count by that many, and waits for the reply. A lost connection
            // skips the request.
            if (mConnectionHandler.IsConnected)
            {
                var parameterContainer = mConnectionHandler.Allocate(4 + 1 + 4 + 4);
                IntMarshaller.Encode(parameterContainer.Writer, StubId, mConnectionHandler);
                ByteMarshaller.Encode(parameterContainer.Writer, mModuleId, mConnectionHandler);
                // Method 1 for interface type IPmmi is release references
                IntMarshaller.Encode(parameterContainer.Writer, (int)FunctionID.PMMI__REMOVE_REF, mConnectionHandler);
                IntMarshaller.Encode(parameterContainer.Writer, mReferenceCount, mConnectionHandler);
                ByteStream retBytes = mConnectionHandler.Send(parameterContainer, true);
                mConnectionHandler.Free(retBytes);
            }
            // The handler forgets the proxy either way, so the next decode of this id builds a new
            // proxy that starts again at count 1.
            mConnectionHandler.RemoveProxy(StubId);
        }
        public void IncreaseReferenceCount()
        {
            // Locked because proxies can be handed out from several threads, since each incoming
            // request is dispatched on a thread of its own.
            lock (this)
            {
                mReferenceCount++;
            }
        }
        public ConnectionHandler GetConnectionHandler() {
            return mConnectionHandler;
        }
        //~Interface IPmmi
        // Settings GetSettingsServer(in string name);
        public ISettings GetSettingsServer(string name) {
            // The request is the 9-byte header (stub id, module byte, function id) followed by the
            // encoded name. The function id sits at byte offset 5, where
            // ConnectionHandler.Dispatch reads it.
            int paramSize = 4 + 1 + 4;
            paramSize += StringMarshaller.SizeOf(name);
            var parameterContainer = mConnectionHandler.Allocate(paramSize);
            IntMarshaller.Encode(parameterContainer.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(parameterContainer.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(parameterContainer.Writer, (int)FunctionID.PMMI_GET_SETTINGS_SERVER, mConnectionHandler);
            StringMarshaller.Encode(parameterContainer.Writer, name, mConnectionHandler);
            // Send blocks until the reply arrives and returns null once the connection is lost,
            // which the assert then reports.
            ByteStream byteResp = mConnectionHandler.Send(parameterContainer, true);
            Dus.Assert(byteResp != null, "The connection was lost unexpectedly during method call but 'Pmmi.GetSettingsServer' has a return value or out params!");
            // The reply carries the returned interface's id, which the marshaller for that
            // interface decodes.
            ISettings result = SettingsMarshaller.Decode(byteResp.Reader, mConnectionHandler, mBrokers);
            mConnectionHandler.Free(byteResp);
            // Keeps this proxy reachable until the reply is decoded, so its finalizer cannot
            // release the remote object while the call is in progress.
            GC.KeepAlive(this);
            return result;
        }
        // PrinterState GetPrinterState(in string name);
        public IPrinterState GetPrinterState(string name) {
            // Same layout and steps as GetSettingsServer, with the printer-state function id and
            // decoder.
            int paramSize = 4 + 1 + 4;
            paramSize += StringMarshaller.SizeOf(name);
            var parameterContainer = mConnectionHandler.Allocate(paramSize);
            IntMarshaller.Encode(parameterContainer.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(parameterContainer.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(parameterContainer.Writer, (int)FunctionID.PMMI_GET_PRINTER_STATE, mConnectionHandler);
            StringMarshaller.Encode(parameterContainer.Writer, name, mConnectionHandler);
            ByteStream byteResp = mConnectionHandler.Send(parameterContainer, true);
            Dus.Assert(byteResp != null, "The connection was lost unexpectedly during method call but 'Pmmi.GetPrinterState' has a return value or out params!");
            IPrinterState result = PrinterStateMarshaller.Decode(byteResp.Reader, mConnectionHandler, mBrokers);
            mConnectionHandler.Free(byteResp);
            GC.KeepAlive(this);
            return result;
        }
        // TransactionPrintingControl GetTransactionPrintingControl(in string name);
        public ITransactionPrintingControl GetTransactionPrintingControl(string name) {
            // Same layout and steps as GetSettingsServer, with the transaction-printing function
            // id and decoder.
            int paramSize = 4 + 1 + 4;
            paramSize += StringMarshaller.SizeOf(name);
            var parameterContainer = mConnectionHandler.Allocate(paramSize);
            IntMarshaller.Encode(parameterContainer.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(parameterContainer.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(parameterContainer.Writer, (int)FunctionID.PMMI_GET_TRANSACTION_PRINTING_CONTROL, mConnectionHandler);
            StringMarshaller.Encode(parameterContainer.Writer, name, mConnectionHandler);
            ByteStream byteResp = mConnectionHandler.Send(parameterContainer, true);
            Dus.Assert(byteResp != null, "The connection was lost unexpectedly during method call but 'Pmmi.GetTransactionPrintingControl' has a return value or out params!");
            ITransactionPrintingControl result = TransactionPrintingControlMarshaller.Decode(byteResp.Reader, mConnectionHandler, mBrokers);
            mConnectionHandler.Free(byteResp);
            GC.KeepAlive(this);
            return result;
        }
        // Finishing GetFinishing(in string name);
        public IFinishing GetFinishing(string name) {
            // Same layout and steps as GetSettingsServer, with the finishing function id and
            // decoder.
            int paramSize = 4 + 1 + 4;
            paramSize += StringMarshaller.SizeOf(name);
            var parameterContainer = mConnectionHandler.Allocate(paramSize);
            IntMarshaller.Encode(parameterContainer.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(parameterContainer.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(parameterContainer.Writer, (int)FunctionID.PMMI_GET_FINISHING, mConnectionHandler);
            StringMarshaller.Encode(parameterContainer.Writer, name, mConnectionHandler);
            ByteStream byteResp = mConnectionHandler.Send(parameterContainer, true);
            Dus.Assert(byteResp != null, "The connection was lost unexpectedly during method call but 'Pmmi.GetFinishing' has a return value or out params!");
            IFinishing result = FinishingMarshaller.Decode(byteResp.Reader, mConnectionHandler, mBrokers);
            mConnectionHandler.Free(byteResp);
            GC.KeepAlive(this);
            return result;
        }
        // Performance GetPerformance(in string name);
        public IPerformance GetPerformance(string name) {
            // Same layout and steps as GetSettingsServer, with the performance function id and
            // decoder.
            int paramSize = 4 + 1 + 4;
            paramSize += StringMarshaller.SizeOf(name);
            var parameterContainer = mConnectionHandler.Allocate(paramSize);
            IntMarshaller.Encode(parameterContainer.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(parameterContainer.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(parameterContainer.Writer, (int)FunctionID.PMMI_GET_PERFORMANCE, mConnectionHandler);
            StringMarshaller.Encode(parameterContainer.Writer, name, mConnectionHandler);
            ByteStream byteResp = mConnectionHandler.Send(parameterContainer, true);
            Dus.Assert(byteResp != null, "The connection was lost unexpectedly during method call but 'Pmmi.GetPerformance' has a return value or out params!");
            IPerformance result = PerformanceMarshaller.Decode(byteResp.Reader, mConnectionHandler, mBrokers);
            mConnectionHandler.Free(byteResp);
            GC.KeepAlive(this);
            return result;
        }
        // ScheduleInfo GetScheduleInfo(in string name);
        public IScheduleInfo GetScheduleInfo(string name) {
            // Same layout and steps as GetSettingsServer, with the schedule-info function id and
            // decoder.
            int paramSize = 4 + 1 + 4;
            paramSize += StringMarshaller.SizeOf(name);
            var parameterContainer = mConnectionHandler.Allocate(paramSize);
            IntMarshaller.Encode(parameterContainer.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(parameterContainer.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(parameterContainer.Writer, (int)FunctionID.PMMI_GET_SCHEDULE_INFO, mConnectionHandler);
            StringMarshaller.Encode(parameterContainer.Writer, name, mConnectionHandler);
            ByteStream byteResp = mConnectionHandler.Send(parameterContainer, true);
            Dus.Assert(byteResp != null, "The connection was lost unexpectedly during method call but 'Pmmi.GetScheduleInfo' has a return value or out params!");
            IScheduleInfo result = ScheduleInfoMarshaller.Decode(byteResp.Reader, mConnectionHandler, mBrokers);
            mConnectionHandler.Free(byteResp);
            GC.KeepAlive(this);
            return result;
        }
    }
}
