/*
 * Drives PmmiConnector end to end over a real TCP connection to a served PrintMachine. Calls
 * through a client's proxy must reach the machine's controller. A disconnected client, a fully
 * released proxy and an unregistered server must each turn later calls into lost-connection
 * errors. A server that answers the handshake with another version must be refused, and brokers
 * passed in must be the ones that build the stubs and proxies. Tests that serve unregister the
 * server before they end, most of them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Ixvera.IFace.Pmmi;
using Ixvera.Proglibs.Ipc2;
using Printer;
using Xunit;

// Every test serves on the same port, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixvera.IFace.Pmmi.Tests
{
    /// <summary>
    /// Jobs 1, 2, 11 and 12: serve, connect, release, own brokers.
    /// </summary>
    public class ConnectionTests
    {
        /// <summary>
        /// The server answers GetSetting only for keys that have been set, so reading [0] also
        /// checks that an earlier SetSetting of "language" arrived.
        /// </summary>
        private static readonly List<string> KEYS = new List<string> { "language" };

        /// <summary>
        /// Writes through whichever ISettings it is given, a remote proxy or a controller used
        /// directly.
        /// </summary>
        private static void SetLanguage(ISettings settings, string value)
        {
            settings.SetSetting(new List<SettingItem> { new SettingItem { Key = "language", Value = value } });
        }

        [Fact]
        public void TwoClientsReachTheServedObjectUntilTheyDisconnect()
        {
            // The test keeps the served machine so it can read the controller directly and compare
            // that with what the clients see.
            var machine = new PrintMachine();
            PmmiConnector.RegisterServer(machine);
            try
            {
                // Connect() and Connect(null) are both expected to reach the server on this
                // machine.
                IPmmi first = PmmiConnector.Connect();
                IPmmi second = PmmiConnector.Connect(null);
                SetLanguage(first.GetSettingsServer("engine"), "nl");
                Assert.Equal("nl", machine.Controller("engine").GetSetting(KEYS)[0].Value);
                ISettings secondSettings = second.GetSettingsServer("engine");
                // The second client reads what the first one wrote, so both proxies reach the same
                // controller named "engine".
                Assert.Equal("nl", secondSettings.GetSetting(KEYS)[0].Value);

                // Disconnecting one client must leave the other client's connection working.
                PmmiConnector.Disconnect(second);
                var lost = Assert.Throws<InvalidOperationException>(() => secondSettings.GetSetting(KEYS));
                Assert.Contains("connection was lost", lost.Message);
                Assert.Equal("nl", first.GetSettingsServer("engine").GetSetting(KEYS)[0].Value);
                PmmiConnector.Disconnect(first);
            }
            finally
            {
                PmmiConnector.UnregisterServer();
            }
        }

        /// <summary>
        /// A root stub that answers the handshake with another version.
        /// </summary>
        private class OtherVersionStub : IStub
        {
            /// <summary>
            /// Reports 0, the id of the root stub.
            /// </summary>
            public int Id => 0;
            public object Key { get; set; }
            /// <summary>
            /// Reference counting does nothing here, because this stub only has to answer the
            /// handshake.
            /// </summary>
            public void IncreaseReferenceCount() { }
            public int DecreaseReferenceCount(int amount) => 0;
            public bool LogCall(int methodId) => false;

            /// <summary>
            /// Ignores the request and always replies with an int 0 followed by the version string.
            /// The reply is sized 4 + (4 + 6) = 14 bytes.
            /// </summary>
            public ByteStream Receive(ByteStream data, ConnectionHandler ch)
            {
                ByteStream reply = ch.Allocate(4 + StringMarshaller.SizeOf("21.1.0"));
                IntMarshaller.Encode(reply.Writer, 0, ch);
                StringMarshaller.Encode(reply.Writer, "21.1.0", ch);
                return reply;
            }
        }

        private class OtherVersionBroker : InterfaceBroker
        {
            /// <summary>
            /// Only the root IPmmi stub is replaced, so every connection to this server gets the
            /// other-version answer.
            /// </summary>
            public override IStub MakePmmiStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IPmmi instance) => new OtherVersionStub { Key = key };
        }

        private class OtherVersionBrokers : IInterfaceBrokers
        {
            public InterfaceBroker Pmmi { get; } = new OtherVersionBroker();
        }

        [Fact]
        public void ConnectRefusesAServerOfAnotherVersion()
        {
            PmmiConnector.RegisterServerUsingBrokers(new PrintMachine(), new OtherVersionBrokers());
            try
            {
                var refused = Assert.Throws<InvalidOperationException>(() => PmmiConnector.Connect());
                // The message puts the served version first and the expected version second.
                Assert.Contains("21.1.0 != 21.2.0", refused.Message);
            }
            finally
            {
                PmmiConnector.UnregisterServer();
            }
        }

        [Fact]
        public void ConnectWithoutAServerFails()
        {
            // No server is registered, so the failure is expected at the socket level; ThrowsAny
            // also accepts types derived from SocketException.
            Assert.ThrowsAny<SocketException>(() => PmmiConnector.Connect());
        }

        [Fact]
        public void ReleasingEveryReferenceRemovesTheStub()
        {
            PmmiConnector.RegisterServer(new PrintMachine());
            try
            {
                IPmmi pmmi = PmmiConnector.Connect();
                ISettings settings = pmmi.GetSettingsServer("engine");
                // The same stub handed out twice gives the same proxy, which then holds two references.
                Assert.Same(settings, pmmi.GetSettingsServer("engine"));
                ((IProxy)settings).ReleaseReferences();
                // The connection itself stays open, but a call to a stub the server has removed
                // still fails with the lost-connection message.
                var lost = Assert.Throws<InvalidOperationException>(() => settings.GetSetting(KEYS));
                Assert.Contains("connection was lost", lost.Message);
            }
            finally
            {
                PmmiConnector.UnregisterServer();
            }
        }

        /// <summary>
        /// Keeps the proxy local to this method, so nothing on the test's own stack frame holds it
        /// once the method returns and the collector can reclaim it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int StubIdOfADroppedProxy(IPmmi pmmi)
        {
            return ((IProxy)pmmi.GetSettingsServer("engine")).StubId;
        }

        [Fact]
        public void ADroppedProxyIsReleasedByItsFinalizer()
        {
            PmmiConnector.RegisterServer(new PrintMachine());
            try
            {
                IPmmi pmmi = PmmiConnector.Connect();
                int dropped = StubIdOfADroppedProxy(pmmi);
                // WaitForPendingFinalizers makes the dropped proxy's finalizer finish, releasing
                // the stub, before the next request is sent.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // Had the stub stayed, the server would hand out the same id again.
                Assert.NotEqual(dropped, ((IProxy)pmmi.GetSettingsServer("engine")).StubId);
            }
            finally
            {
                PmmiConnector.UnregisterServer();
            }
        }

        [Fact]
        public void ACallAfterTheServerIsUnregisteredFailsAsALostConnection()
        {
            PmmiConnector.RegisterServer(new PrintMachine(), true);
            IFinishing finishing = PmmiConnector.Connect().GetFinishing("engine");
            // Unregistering closes the client's open connection, so the proxy obtained before it
            // can no longer reach the server.
            PmmiConnector.UnregisterServer();
            var lost = Assert.Throws<InvalidOperationException>(() => finishing.GetPostfusingEnabled());
            // The error names the interface and the method of the failed call in single quotes.
            Assert.Contains("'Finishing.GetPostfusingEnabled'", lost.Message);
        }

        private class CountingBroker : InterfaceBroker
        {
            /// <summary>
            /// The tests read these counts to see how many stubs and proxies this broker made.
            /// </summary>
            public int Stubs;
            public int Proxies;

            /// <summary>
            /// Counts the call, then lets the base broker build the stub, so the behaviour stays
            /// unchanged.
            /// </summary>
            public override IStub MakeSettingsStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, ISettings instance)
            {
                Stubs++;
                return base.MakeSettingsStub(key, id, ch, brokers, instance);
            }

            public override IProxy MakeSettingsProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers)
            {
                Proxies++;
                return base.MakeSettingsProxy(id, ch, brokers);
            }
        }

        private class Brokers : IInterfaceBrokers
        {
            public InterfaceBroker Pmmi { get; } = new CountingBroker();
        }

        [Fact]
        public void OwnBrokersMakeTheStubsAndProxies()
        {
            // Server and client get separate broker instances, so each count reflects one side
            // only.
            var serverBrokers = new Brokers();
            var clientBrokers = new Brokers();
            var machine = new PrintMachine();
            PmmiConnector.RegisterServerUsingBrokers(machine, serverBrokers);
            try
            {
                ISettings settings = PmmiConnector.ConnectUsingBrokers(clientBrokers).GetSettingsServer("engine");
                SetLanguage(settings, "de");
                Assert.Equal("de", machine.Controller("engine").GetSetting(KEYS)[0].Value);
                // One GetSettingsServer call gives exactly one settings stub on the server and one
                // settings proxy on the client. The root IPmmi objects go through MakePmmiStub,
                // which is not counted.
                Assert.Equal(1, ((CountingBroker)serverBrokers.Pmmi).Stubs);
                Assert.Equal(1, ((CountingBroker)clientBrokers.Pmmi).Proxies);
            }
            finally
            {
                PmmiConnector.UnregisterServer();
            }
        }
    }
}
