/*
 * Exercises MeterSession against a server whose data the tests set and inspect. It covers the tree
 * per user and meter type, reading every kind of value, writing with read-back, refused writes,
 * the billing readout, loggers read in blocks and reset, schedulers, and the user's meter
 * password. Values and Flatten walk the tree depth-first, and Value casts the single match for a
 * code. Read and Write turn the value's events into blocking calls with a 20-second limit. Two
 * tests build values or a MessageRecompiler directly, with no session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Fenrinor.Business.MeterSession;
using Fenrinor.Business.UserSession;
using Shared.Business.Connection;
using Shared.Connection;
using Shared.Infra;
using Xunit;
using static Shared.Infra.UTEnums;

namespace Fenrinor.Tests
{
    /// <summary>
    /// The function tree and its values, read and written through MeterSession against the stand-in meter.
    /// </summary>
    public class ValueTests
    {
        private static List<MeterObjectValue> Values(MeterSession session)
        {
            return session.MeterFunctionTree.Nodes.SelectMany(Flatten).ToList();
        }

        private static IEnumerable<MeterObjectValue> Flatten(MeterFunctionTreeNode node)
        {
            return node.MeterObjectValues.Concat(node.Nodes.SelectMany(Flatten));
        }

        private static T Value<T>(MeterSession session, string code) where T : MeterObjectValue
        {
            // Single throws if the code is missing or appears twice, and the cast throws if the
            // value is of another class.
            return (T)Values(session).Single(v => v.Code == code);
        }

        /// <summary>Reads as the panels do: waits for ValueRead and returns the ReadError text, if any.</summary>
        private static string Read(MeterSession session, MeterObjectValue mov, bool last = true)
        {
            var done = new ManualResetEvent(false);
            string error = null;
            // ReadError only records its text; the wait ends on ValueRead alone, so the text
            // returned is whatever ReadError set before that.
            ReadErrorHandler onError = e => error = e.Description;
            ValueReadHandler onRead = r => done.Set();
            mov.ReadError += onError;
            mov.ValueRead += onRead;
            // last is passed straight to session.Read; the tests pass false for every code except
            // 0.9.3.
            session.Read(mov, last);
            Assert.True(done.WaitOne(20000), "no ValueRead for " + mov.Code);
            mov.ReadError -= onError;
            mov.ValueRead -= onRead;
            return error;
        }

        /// <summary>Writes as the panels do (the program reads the value back) and waits for ValueWritten.</summary>
        private static bool Write(MeterSession session, MeterObjectValue mov)
        {
            var done = new ManualResetEvent(false);
            bool success = false;
            // success is assigned before Set, so the value returned is the one the event
            // delivered.
            ValueWrittenHandler onWritten = s => { success = s; done.Set(); };
            mov.ValueWritten += onWritten;
            session.Write(mov, true);
            Assert.True(done.WaitOne(20000), "no ValueWritten for " + mov.Code);
            mov.ValueWritten -= onWritten;
            return success;
        }

        [Fact]
        public void FunctionTreeHoldsTheObjectsTheUserMayUseForTheMeterType()
        {
            using (var p = new ProgramSession())
            {
                var tree = p.Form.Session.MeterFunctionTree;
                // Top-level node names in order; 18 values in all are counted across the flattened
                // tree below.
                Assert.Equal(new[] { "Identification", "Loggers", "Measurement", "Settings" }, tree.Nodes.Select(n => n.Name));
                Assert.Equal(new[] { "Billing data", "Energy registers" }, tree.TopNode.Find("Measurement").Nodes.Select(n => n.Name));
                var energy = tree.TopNode.Find("Energy registers").MeterObjectValues;
                Assert.Equal(new[] { "1.8.0", "2.8.0" }, energy.Select(v => v.Code).OrderBy(c => c));
                Assert.All(energy, v => Assert.IsType<MeterObjectFixedPointValue>(v));
                Assert.Equal("Active energy import", energy.Single(v => v.Code == "1.8.0").Name);
                Assert.Equal(18, Values(p.Form.Session).Count);
                Assert.True(Value<MeterObjectValue>(p.Form.Session, "0.4.2").IsWriteable);
                Assert.True(Value<MeterObjectValue>(p.Form.Session, "P.01").IsResetable);
            }
            // The basic meter type has no Loggers node and no writeable value, and a guest gets an
            // empty tree.
            using (var p = new ProgramSession(meterType: "MT100 basic"))
            {
                Assert.DoesNotContain("Loggers", p.Form.Session.MeterFunctionTree.Nodes.Select(n => n.Name));
                Assert.All(Values(p.Form.Session), v => Assert.False(v.IsWriteable));
            }
            using (var p = new ProgramSession("guest"))
            {
                Assert.Empty(p.Form.Session.MeterFunctionTree.Nodes);
            }
        }

        [Fact]
        public void ValuesOfEveryKindAreReadWithTheirText()
        {
            using (var p = new ProgramSession())
            {
                var session = p.Form.Session;
                // Date and time texts are built with the program's SystemCulture, so they match in
                // any culture; in en-US 0.9.1 reads 12:18:46 PM.
                var expected = new Dictionary<string, string>
                {
                    { "0.0.0", "12345678" }, { "1.8.0", "12345.678" }, { "0.4.2", "100" }, { "1.35.0", "150.00" },
                    { "C.51.0", "Standard" }, { "C.5.0", "10" }, { "C.90.12", "00002.00001.00000.00000" },
                    { "0.9.1", new DateTime(1, 1, 1, 12, 18, 46).ToString("T", LocalizationManager.Instance.SystemCulture) },
                    { "0.9.2", new DateTime(2024, 3, 9).ToString("d", LocalizationManager.Instance.SystemCulture) },
                    { "0.9.3", new DateTime(2024, 3, 1, 6, 0, 0).ToString(LocalizationManager.Instance.SystemCulture) },
                };
                foreach (var item in expected)
                {
                    var mov = Value<MeterObjectValue>(session, item.Key);
                    // Every read must end with no ReadError text, and only 0.9.3 is read with last
                    // set.
                    Assert.Null(Read(session, mov, item.Key == "0.9.3"));
                    Assert.Equal(item.Value, mov.Value);
                    Assert.Equal(MeterObjectValueStates.read, mov.State);
                }
            }
        }

        [Fact]
        public void WrittenValueIsReadBackAndARefusedWriteShowsTheErrorText()
        {
            using (var p = new ProgramSession())
            {
                var session = p.Form.Session;
                var ratio = Value<MeterObjectIntegerValue>(session, "0.4.2");
                // The server stores 250 as 0250, and the value read back shows 250 again.
                ratio.SetValue(250);
                Assert.True(Write(session, ratio));
                Assert.Equal("0250", p.Server.Data.Values["0.4.2"]);
                Assert.Equal("250", ratio.Value);

                var dateTime = Value<MeterObjectDateTimeValue>(session, "0.9.3");
                dateTime.SetValue(new DateTime(2024, 3, 15, 12, 30, 0));
                Assert.True(Write(session, dateTime));
                // The server holds date and time as one 12-digit text made of two-digit fields,
                // year first.
                Assert.Equal("240315123000", p.Server.Data.Values["0.9.3"]);

                // With the server's value set to ER03, the next write must fail with writeError
                // state and the message shown below.
                p.Server.Data.Values["1.35.0"] = "ER03";
                var threshold = Value<MeterObjectFixedPointValue>(session, "1.35.0");
                threshold.SetValue("200.00");
                Assert.False(Write(session, threshold));
                Assert.Equal(MeterObjectValueStates.writeError, threshold.State);
                Assert.Equal("The meter rejected the value (format or range).", threshold.ErrorMessage);
            }
        }

        [Fact]
        public void BillingReadoutFillsItsValueList()
        {
            using (var p = new ProgramSession())
            {
                var readout = Value<MeterObjectDataReadout>(p.Form.Session, "BD.0.0");
                Assert.Null(Read(p.Form.Session, readout));
                var values = readout.DataReadoutMeterObjectValues;
                // There is one value for each entry of the server's readout.
                Assert.Equal(p.Server.Data.Readout.Count, values.Count);
                Assert.Equal("012345.678*kWh", values.Single(v => v.Code == "1.8.0").Value);
            }
        }

        [Fact]
        public void LoggerIsReadInBlocksIntoItsTableAndReset()
        {
            using (var p = new ProgramSession())
            {
                var session = p.Form.Session;
                var logger = Value<MeterObjectLoggerIntervalValue>(session, "P.01");
                // BlockSize is lowered before reading, and all 10 rows must still arrive.
                logger.BlockSize = 4;
                Assert.Null(Read(session, logger));
                var table = logger.ShowArchiveInDataGrid().Table;
                Assert.Equal(10, table.Rows.Count);
                // Column names are built from the object name with its unit in brackets.
                Assert.Contains(table.Columns.Cast<System.Data.DataColumn>(), c => c.ColumnName == "Active energy import (kWh)");
                foreach (var code in new[] { "P.02", "P.99", "P.98" })
                {
                    var other = Value<MeterObjectArchiveValue>(session, code);
                    Assert.Null(Read(session, other));
                    Assert.Equal(9, other.ShowArchiveInDataGrid().Table.Rows.Count);
                }

                // Writing the logger resets it, and afterwards the server's P.01 list is empty.
                Assert.True(Write(session, logger));
                Assert.Empty(p.Server.Data.Loggers["P.01"]);
            }

            // Two blocks that arrive in one read are split at the first block's EOT.
            string first = "\x02P.01(1)\r\n\x04", last = "\x02P.01(2)\r\n\x03";
            var recompiler = new MessageRecompiler();
            // Each block is followed by its BCC character; the first call returns the first block
            // up to its EOT, and bccOk reports the check.
            Assert.Equal(first, recompiler.RecompileMessage(first + (char)ISO1155.StringBCC(first) + last + (char)ISO1155.StringBCC(last), out char end, out bool bccOk));
            Assert.True(bccOk);
            // The second block stays in the recompiler and is returned when it is called with an
            // empty string.
            Assert.Equal(last, recompiler.RecompileMessage("", out end, out bccOk));
            Assert.True(bccOk);
        }

        [Fact]
        public void ZeroOfAVariableLengthIntegerAndAFixedPointWithoutOffsetAreReadAsValid()
        {
            // Built without a session, with ParseFormat called before Parse; neither 0 in I4z nor
            // 000150 in F6 may give FormatError.
            var zero = new MeterObjectIntegerValue { Code = "0.4.2", Format = "I4z" };
            zero.ParseFormat();
            zero.Parse(new UtDataSet("0.4.2", "0", ""));
            Assert.NotEqual(MeterObjectValueStates.FormatError, zero.State);

            var whole = new MeterObjectFixedPointValue { Code = "1.35.0", Format = "F6", Factor = 1 };
            whole.ParseFormat();
            whole.Parse(new UtDataSet("1.35.0", "000150", ""));
            Assert.NotEqual(MeterObjectValueStates.FormatError, whole.State);
        }

        [Fact]
        public void SchedulerIsReadAndWritten()
        {
            using (var p = new ProgramSession())
            {
                var session = p.Form.Session;
                var scheduler = Value<MeterObjectSchedulerValue>(session, "C.90.12");
                Assert.Null(Read(session, scheduler));
                // The read text 00002.00001.00000.00000 gives N0 = 2 and N1 = 1.
                Assert.Equal(2, scheduler.N0.Value);
                Assert.Equal(1, scheduler.N1.Value);
                scheduler.SetValue(10, 7, 3, 1);
                Assert.True(Write(session, scheduler));
                // The four numbers are written as five-digit fields joined by dots, and the value
                // read back has the same text.
                Assert.Equal("00010.00007.00003.00001", p.Server.Data.Values["C.90.12"]);
                Assert.Equal("00010.00007.00003.00001", scheduler.Value);
            }
        }

        [Fact]
        public void CustomMeterPasswordOfTheUserIsTheOneSent()
        {
            string folder = TestData.NewFolder();
            TestData.Start(folder);
            // GetProperty is called for admin first, and then SetProperty stores that user's
            // ModeCPassword.
            new UserMeterPasswordSettings().GetProperty("admin");
            new UserMeterPasswordSettings().SetProperty("admin", new Dictionary<string, string> { { "ModeCPassword", "12121212" } });
            GlobalSettings.UTUserSettings.Save();
            // The session starts in the same folder and loads the saved password, and the server
            // is set to expect that password.
            using (var p = new ProgramSession(folder: folder))
            {
                p.Server.Data.Password = "12121212";
                var serial = Value<MeterObjectValue>(p.Form.Session, "C.1.0");
                Assert.Null(Read(p.Form.Session, serial));
                Assert.Equal("87654321", serial.Value);
            }
        }
    }
}
