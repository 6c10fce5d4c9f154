using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Fenrinor.Business.MeterSession;
using Fenrinor.Business.UserSession;
using MeterStandIn;
using Shared.Connection;
using Shared.Infra;
using Xunit;
using static Shared.Infra.UTEnums;

namespace Fenrinor.Tests
{
    /// <summary>
    /// Connect, discover, keep alive and disconnect through MeterSession on the shipped stacks, against the stand-in meter.
    /// </summary>
    public class ConnectionTests
    {
        /// <summary>
        /// This is the timeout in milliseconds for every WaitOne, and the same value is passed to
        /// ProgramSession.WaitUntil, so a wait that is never signalled fails after about 8 seconds
        /// instead of hanging.
        /// </summary>
        private const int Wait = 8000;

        /// <summary>
        /// The user picks the stack and edits layer properties (saved per user), then the session builds and opens it.
        /// </summary>
        private static MeterSession Session(long stackId, List<string> errors, params (LayerType layer, string key, string value)[] properties)
        {
            var settings = new UserConnectionSettings();
            // Single throws if no stack, or more than one, has this csId, so an unknown stack id
            // fails here, before any session exists.
            settings.SelectedStack = settings.AvailableConnectionStacks.Single(s => s.csId == stackId);
            foreach (var p in properties)
            {
                settings.SetProperty(p.key, p.value, p.layer);
            }
            // The settings are saved before the MeterSession is constructed, keeping the order the
            // summary gives: the session builds its stack from what the user saved.
            settings.SaveSettings();
            var session = new MeterSession();
            // Both the connection error and the forced-disconnect error are turned into text and
            // collected, so Assert.Empty(errors) proves neither was raised, and Assert.NotEmpty
            // proves the failing connect reported one.
            session.ConnectionError += e => errors.Add(ErrorText.GetStringByID(e.ID, e.Args));
            session.ConnectionForcedDisconnectError += e => errors.Add(ErrorText.GetStringByID(e.ID, e.Args));
            return session;
        }

        private static MeterServer StandIn(bool modem)
        {
            var server = new MeterServer();
            server.Start(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "meter-data.txt"), modem);
            return server;
        }

        /// <summary>
        /// Connects, discovers the meter and disconnects; returns the discovered meter types and the billing data codes.
        /// </summary>
        private static (List<string> types, List<string> billing) ConnectDiscoverDisconnect(MeterSession session, string ident = "/KAM5MT100\r\n")
        {
            var open = new ManualResetEvent(false);
            var closed = new ManualResetEvent(false);
            var discovered = new ManualResetEvent(false);
            // The handler is attached before InitSession and the ManualResetEvents stay set once
            // signalled, so a status change raised before WaitOne is reached is not lost. True
            // sets open, false sets closed.
            session.ConnectionStatusChanged += connected => (connected ? open : closed).Set();
            session.InitSession();
            Assert.True(open.WaitOne(Wait), "not connected");
            Assert.True(session.IsConnected);

            var types = new List<string>();
            var billing = new List<string>();
            string error = null;
            // The handler is attached before DiscoverMeter so data received during discovery is
            // captured. Each data line with at least one item yields its first item as
            // "AddressId=Value", for example "1.8.0=012345.678". Lines with no items are skipped
            // so Item[0] cannot throw.
            session.CommunicationInterface.DataMessageReceived += (s, e) => billing.AddRange(e.Items.OfType<UtDataItem>()
                .SelectMany(i => i.GetDataLines()).Where(l => l.Item.Count > 0).Select(l => l.Item[0].AddressId + "=" + l.Item[0].Value));
            var discovery = new MeterDiscovery(session.CommunicationInterface);
            // Success and error both set discovered, so the wait ends on either outcome, and the
            // Assert.Null below tells the two apart.
            discovery.OnSuccessMeterDiscovery += (s, e) => { types.AddRange(e.MeterTypes.Select(t => t.mtDescription)); discovered.Set(); };
            discovery.OnErrorMeterDiscovery += (s, e) => { error = e.ErrorMessage; discovered.Set(); };
            discovery.DiscoverMeter();
            Assert.True(discovered.WaitOne(Wait), "discovery did not report");
            Assert.Null(error);
            Assert.Equal(ident, session.IdentificationLine);

            session.Disconnect();
            // Only a status change to false sets closed, so this wait proves Disconnect actually
            // reported the session as down.
            Assert.True(closed.WaitOne(Wait), "not disconnected");
            Assert.False(session.IsConnected);
            return (types, billing);
        }

        [Fact]
        public void FileStackPlaysTheShippedSessionAsTheMeter()
        {
            TestData.Start();
            var errors = new List<string>();
            var (types, billing) = ConnectDiscoverDisconnect(Session(1, errors), "/WIG5GT200\r\n");
            Assert.Equal(new[] { "GT200" }, types);
            Assert.Contains("1.8.0=004567.891", billing);
            Assert.Empty(errors);
        }

        [Fact]
        public void EthernetConnectsDiscoversTwoFittingMeterTypesWithBillingDataAndDisconnects()
        {
            TestData.Start();
            var server = StandIn(false);
            try
            {
                var errors = new List<string>();
                var session = Session(2, errors, (LayerType.Ethernet, "Port", server.Port.ToString()));
                var (types, billing) = ConnectDiscoverDisconnect(session);
                // The types are sorted before comparing, so the order in which discovery reports
                // the two MT100 variants does not matter.
                Assert.Equal(new[] { "MT100", "MT100 basic" }, types.OrderBy(t => t));
                Assert.Contains("1.8.0=012345.678", billing);
                Assert.Empty(errors);
            }
            finally
            {
                server.Stop();
            }
        }

        [Theory]
        [InlineData(4L)]
        [InlineData(5L)]
        public void ModemAndIpModemDialThroughTheStandIn(long stackId)
        {
            TestData.Start();
            var server = StandIn(true);
            try
            {
                var errors = new List<string>();
                var session = Session(stackId, errors, (LayerType.Ethernet, "Port", server.Port.ToString()));
                var (types, _) = ConnectDiscoverDisconnect(session);
                // Only the number of types is checked here, two, matching the two MT100 variants
                // the Ethernet test names.
                Assert.Equal(2, types.Count);
                Assert.Empty(errors);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void IdleSessionIsKeptAliveAndTheLoggerLayerLogsTheTrafficWhenLoggingIsOn()
        {
            string folder = TestData.NewFolder();
            // The settings file with LoggingEnabled is written into the fresh folder before
            // TestData.Start(folder) is called with that folder, so logging is on for this run.
            UTSerializer.Save(Path.Combine(folder, GlobalSettings.UTSettingsFileName), new UTSettings { LoggingEnabled = true });
            TestData.Start(folder);
            var server = StandIn(false);
            // "N" gives 32 hex digits without hyphens. The id is set on the Logger layer and used
            // to pick this run's lines out of the shared Fenrinor.log.
            string id = Guid.NewGuid().ToString("N");
            try
            {
                var errors = new List<string>();
                var session = Session(3, errors, (LayerType.Ethernet, "Port", server.Port.ToString()),
                    (LayerType.GSM5i1107, "TimeOut_KeepAlive", "300"), (LayerType.Logger, "ID", id));
                var open = new ManualResetEvent(false);
                session.ConnectionStatusChanged += connected => { if (connected) open.Set(); };
                session.InitSession();
                Assert.True(open.WaitOne(Wait), "not connected");
                string log = "";
                ProgramSession.WaitUntil(() =>
                {
                    // FileShare.ReadWrite lets the test open the log while the logger still holds
                    // it open for writing. Without it, the open can fail with a sharing error.
                    using (var reader = new StreamReader(new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "Fenrinor.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        log = reader.ReadToEnd();
                    }
                    // The check passes once at least two lines tagged with this id record a write
                    // starting "/?!". The log variable keeps the text of the last poll for the
                    // assertion further down.
                    return log.Split('\n').Count(l => l.Contains("[" + id + "] Writing string: /?!")) >= 2;
                }, "two keep-alive idents in the log", Wait);
                Assert.True(session.IsConnected);
                Assert.Empty(errors);
                session.Disconnect();
                // The log text was read before Disconnect, and it must also hold the tagged
                // receipt of the MT100 ident.
                Assert.Contains("[" + id + "] DataReceived entry, string: /KAM5MT100", log);
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// The File layer answers the keep-alive ident inside the write; a Read after some idle keep-alive periods completes.
        /// </summary>
        [Fact]
        public void FileStackReadsAfterTheIdleSessionWasKeptAlive()
        {
            TestData.Start();
            var errors = new List<string>();
            var session = Session(1, errors, (LayerType.GSM5i1107, "TimeOut_KeepAlive", "300"));
            var open = new ManualResetEvent(false);
            var finished = new ManualResetEvent(false);
            var result = ReadOrWriteResult.NotUsed;
            session.ConnectionStatusChanged += connected => { if (connected) open.Set(); };
            session.InitSession();
            Assert.True(open.WaitOne(Wait), "not connected");
            // The one-second sleep leaves the connected session idle, so keep-alive periods of 300
            // pass before the reads start.
            Thread.Sleep(1000);
            // The handler is attached once and shares result. finished is reset before each Read,
            // so each wait can only be ended by that read's own completion.
            session.CommunicationInterface.ReadOrWriteFinished += r => { result = r; finished.Set(); };
            foreach (var code in new[] { "1.8.0", "2.8.0" })
            {
                finished.Reset();
                session.CommunicationInterface.Read("R5", code, new string[0], "", code == "2.8.0");
                Assert.True(finished.WaitOne(Wait), "the read of " + code + " did not finish");
                Assert.Equal(ReadOrWriteResult.Ok, result);
            }
            Assert.Empty(errors);
            session.Disconnect();
        }

        [Fact]
        public void ConnectWithNothingListeningRaisesConnectionErrorAndLeavesTheSessionClosed()
        {
            TestData.Start();
            // A listener bound to port 0 gets a free loopback port from the system. Stopping it
            // right away leaves that port with nothing listening, so the connect must fail.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var errors = new List<string>();
            var session = Session(2, errors, (LayerType.Ethernet, "Port", port.ToString()));
            var failed = new ManualResetEvent(false);
            var closed = new ManualResetEvent(false);
            // Both the error and the change to disconnected are awaited, and both handlers are
            // attached before InitSession so neither signal is missed.
            session.ConnectionError += e => failed.Set();
            session.ConnectionStatusChanged += connected => { if (!connected) closed.Set(); };
            session.InitSession();
            Assert.True(failed.WaitOne(Wait), "no ConnectionError");
            Assert.True(closed.WaitOne(Wait), "not closed");
            Assert.False(session.IsConnected);
            Assert.NotEmpty(errors);
        }
    }
}
