/*
 * Drives the main window of a ProgramSession to read chosen meter values and save the session to
 * XML. It then checks the saved file four ways: loading it with Reporter, turning it into HTML
 * through each report menu item, importing it into the tree of a new connection, and connecting to
 * it through the File stack. Values and Flatten walk the function tree depth-first so any code can
 * be found. Read blocks on the value's own events. ReadAndSave combines reading with SaveSession
 * and returns each value's ToReport text keyed by code, which the tests use as the expected text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Fenrinor.Business.MeterSession;
using Fenrinor.Business.Reports;
using Fenrinor.Business.UserSession;
using Shared.Business.Connection;
using Shared.Business.Reports;
using Shared.Infra;
using Xunit;
using static Shared.Infra.UTEnums;

namespace Fenrinor.Tests
{
    /// <summary>
    /// Save the session, make its reports, import it into the tree and play it as a meter, through the main window.
    /// </summary>
    public class SessionFileTests
    {
        /// <summary>String, fixed point, time, date, integer, scheduler, billing readout and a logger of MT100.</summary>
        private static readonly string[] Codes = { "C.1.0", "1.8.0", "1.35.0", "0.9.1", "0.9.2", "0.4.2", "C.90.12", "BD.0.0", "P.01" };

        private static List<MeterObjectValue> Values(MeterSession session)
        {
            return session.MeterFunctionTree.Nodes.SelectMany(Flatten).ToList();
        }

        /// <summary>
        /// Recursive: a node yields its own values first, then those of each child in order; a node
        /// with no values and no children yields nothing.
        /// </summary>
        private static IEnumerable<MeterObjectValue> Flatten(MeterFunctionTreeNode node)
        {
            return node.MeterObjectValues.Concat(node.Nodes.SelectMany(Flatten));
        }

        /// <summary>Reads the value as the panels do and waits for the answer.</summary>
        private static void Read(ProgramSession program, MeterObjectValue mov)
        {
            // Either handler sets the event, so a failed read ends the wait as a successful one
            // does, and callers tell them apart by State.
            var done = new ManualResetEvent(false);
            ValueReadHandler onRead = r => done.Set();
            ReadErrorHandler onError = e => done.Set();
            // Both handlers are attached before Read is called, so an answer raised at once is not
            // missed.
            mov.ValueRead += onRead;
            mov.ReadError += onError;
            program.Form.Session.Read(mov, true);
            Assert.True(done.WaitOne(15000), "no answer for " + mov.Code);
            // Detached so that later reads of the same value do not set an event nothing waits on.
            mov.ValueRead -= onRead;
            mov.ReadError -= onError;
        }

        /// <summary>Reads the values of the codes (default Codes), and saves the session as the menu item does.</summary>
        private static Dictionary<string, string> ReadAndSave(ProgramSession program, string path, params string[] codes)
        {
            // An empty params array selects the default Codes; passing any codes replaces the
            // whole default set instead of adding to it.
            codes = codes.Length > 0 ? codes : Codes;
            // Only listed codes are read, and a listed code that is not in the tree is skipped
            // without error.
            foreach (var mov in Values(program.Form.Session).Where(v => codes.Contains(v.Code)))
            {
                Read(program, mov);
                Assert.Equal(MeterObjectValueStates.Read, mov.State);
            }
            // Saving goes through program.Run like the menu command, and no message may be
            // collected while it runs.
            program.Run(() => program.Form.SaveSession(path));
            Assert.Empty(program.Messages);
            // Texts are taken after saving from the same value objects; ToDictionary throws if two
            // listed values share a code.
            return Values(program.Form.Session).Where(v => codes.Contains(v.Code)).ToDictionary(v => v.Code, v => v.ToReport());
        }

        [Theory]
        [InlineData("admin")]
        [InlineData("user")]
        public void SessionSavedAfterReadsLoadsBackWithTheValuesRead(string user)
        {
            using (var program = new ProgramSession(user))
            {
                // With P.02 removed from the server its read fails, yet the file must still hold
                // that archive, with no sections.
                program.Server.Data.Loggers.Remove("P.02");
                var failed = Values(program.Form.Session).Single(v => v.Code == "P.02");
                Read(program, failed);
                // The failure is seen only through State, since Read also returns on ReadError.
                Assert.NotEqual(MeterObjectValueStates.Read, failed.State);
                var read = ReadAndSave(program, "session.xml");
                // The bare name is saved under GlobalSettings.DataPath, and Reporter.Load is given
                // that same bare name.
                Assert.True(File.Exists(GlobalSettings.DataPath + "session.xml"));
                var reporter = new Reporter();
                reporter.Load("session.xml");
                var file = reporter.MeterFile;

                Assert.Equal(user, file.User.UserName);
                Assert.Equal("Ethernet", file.ConnectionStack.StackName);
                Assert.Equal("MT100", file.RepMeter.TypeDescription);
                // These six codes are compared as text; the scheduler, readout and logger are
                // checked below through their own structures.
                foreach (var code in new[] { "C.1.0", "1.8.0", "1.35.0", "0.9.1", "0.9.2", "0.4.2" })
                {
                    Assert.Equal(read[code], file.ProgrammingMode.Single(v => v.Code == code).Value);
                }
                Assert.Equal("12345.678", file.ProgrammingMode.Single(v => v.Code == "1.8.0").Value);
                // Exactly one scheduler is expected, and its four counters are compared as one
                // array.
                Assert.Equal(new[] { 2, 1, 0, 0 }, file.Schedulers.Select(s => new[] { s.N0, s.N1, s.N2, s.N3 }).Single());
                Assert.Contains(file.DataReadOut.MeterObjectValues, v => v.Code == "1.8.0" && v.Value == "012345.678*kWh");
                var logger = Assert.IsType<RepIntervalLogger>(file.Archives.Single(a => a.MeterObjectCode == "P.01"));
                // Rows are summed over all sections, so the count holds however the logger is
                // split.
                Assert.Equal(10, logger.Sections.Sum(s => s.Rows.Count));
                Assert.Empty(Assert.IsType<RepHistoricalLogger>(file.Archives.Single(a => a.MeterObjectCode == "P.02")).Sections);
                Assert.Contains(file.MeterObjectDefinitions, d => d.Code == "1.8.0" && d.Format == "F9(3)");
                Assert.NotEmpty(file.ErrorCodes);
            }
        }

        [Fact]
        public void EachReportMenuItemTurnsASavedSessionIntoHtmlWithTheValuesRead()
        {
            using (var program = new ProgramSession())
            {
                // A new folder keeps this session.xml apart from the file other tests write.
                string path = Path.Combine(TestData.NewFolder(), "session.xml");
                ReadAndSave(program, path);
                // Menu.xml comes from the Reports folder beside the test binaries and must hold
                // exactly two entries.
                var menu = (UTMenuItemSettings)UTSerializer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "Menu.xml"), typeof(UTMenuItemSettings));
                Assert.Equal(2, menu.MenuItems.Count);
                foreach (var item in menu.MenuItems)
                {
                    // Cleared so the single message that follows belongs to this item; that
                    // message is read as the path of the HTML written.
                    program.Messages.Clear();
                    program.Run(() => program.Form.MakeReport(path, item));
                    // Polls until a message appears instead of relying on Run having returned with
                    // one.
                    ProgramSession.WaitUntil(() => program.Messages.Count > 0, "report " + item.MenuEntryName);
                    string html = File.ReadAllText(program.Messages.Single());
                    Assert.StartsWith("<html>", html);
                    Assert.Contains("<td>1.8.0</td>", html);
                    Assert.Contains("<td>12345.678</td>", html);
                    Assert.Contains("<td>012345.678*kWh</td>", html);
                    Assert.Contains("<td>012345.600</td>", html);
                }
            }
        }

        /// <summary>
        /// Connected, the import is online: the values the user may write take the saved values and wait to be written,
        /// the read-only ones are left as they are. The en-US user's file holds the time as "12:18:46 PM".
        /// </summary>
        [Theory]
        [InlineData("admin")]
        [InlineData("user")]
        public void SavedSessionIsImportedIntoTheTreeOfANewConnection(string user)
        {
            // Declared outside both sessions so the second connection imports the file the first
            // one wrote.
            string path = Path.Combine(TestData.NewFolder(), "session.xml");
            Dictionary<string, string> read;
            using (var program = new ProgramSession(user))
            {
                read = ReadAndSave(program, path);
            }
            using (var program = new ProgramSession(user))
            {
                // Taken before the import, so the asserts show that ImportSession updates these
                // same objects.
                var values = Values(program.Form.Session).Where(v => Codes.Contains(v.Code)).ToDictionary(v => v.Code);
                program.Run(() => program.Form.ImportSession(path));
                // Each must carry the first session's saved text, wait to be written and have
                // Imported as its source.
                foreach (var code in new[] { "0.9.1", "0.9.2", "0.4.2", "1.35.0", "C.90.12" })
                {
                    Assert.Equal(read[code], values[code].ToReport());
                    Assert.Equal(MeterObjectValueStates.WaitingToBeWrittenToMeter, values[code].State);
                    Assert.Equal("Imported", values[code].UpdateSource);
                }
                // 1.8.0 is left alone: it stays unknown with text 0.000, although the file holds
                // 12345.678.
                Assert.Equal(MeterObjectValueStates.ValueUnknown, values["1.8.0"].State);
                Assert.Equal("0.000", values["1.8.0"].ToReport());
            }
        }

        /// <summary>
        /// The user saves the session read from the meter, points the File stack at it and connects again: the program
        /// discovers the meter from the file and reads the same values from it (date and time too); a value written is
        /// saved into the file.
        /// </summary>
        [Theory]
        [InlineData("admin")]
        [InlineData("user")]
        public void FileStackPlaysASessionSavedByTheProgramAsTheMeter(string user)
        {
            using (var program = new ProgramSession(user))
            {
                string path = Path.Combine(TestData.NewFolder(), "session.xml");
                // 0.9.3 is added to the defaults so that the replay can be compared for it too.
                var read = ReadAndSave(program, path, Codes.Concat(new[] { "0.9.3" }).ToArray());
                var settings = new UserConnectionSettings();
                settings.SelectedStack = settings.AvailableConnectionStacks.Single(s => s.csName == "File");
                settings.SetProperty("FileLocation", path, LayerType.File);
                // Saved so that the following Connect uses the File stack pointing at the saved
                // session.
                settings.SaveSettings();

                program.Run(() => program.Form.Connect());
                // Connecting shows the meter type chooser, and MT100 is then picked from the meter
                // types in the database.
                ProgramSession.WaitUntil(() => program.Form.Overlay is Fenrinor.UI.UserControls.MeterTypeControl, "meter type chooser");
                var type = Shared.MeterDatabase.SQLiteUnitOfWork.Instance.MeterTypeRepository.GetAll().Single(t => t.mtDescription == "MT100");
                program.Run(() => program.Form.SelectMeterType(type));
                // Values dereferences MeterFunctionTree, so nothing is read until it is set.
                ProgramSession.WaitUntil(() => program.Form.Session.MeterFunctionTree != null, "function tree");
                var codes = new[] { "C.1.0", "1.8.0", "1.35.0", "0.9.1", "0.9.2", "0.9.3", "0.4.2" };
                // The replay is saved to its own file, apart from path, which is being played.
                var replay = ReadAndSave(program, Path.Combine(TestData.NewFolder(), "replay.xml"), codes.Concat(new[] { "BD.0.0" }).ToArray());
                foreach (var code in codes)
                {
                    Assert.Equal(read[code], replay[code]);
                }
                // Only the 1.8.0 entry is required to appear in the readout's report text.
                Assert.Contains("012345.678*kWh", replay["BD.0.0"]);

                var threshold = Values(program.Form.Session).Single(v => v.Code == "1.35.0");
                var written = new ManualResetEvent(false);
                bool success = false;
                // success is set before the event is signalled, so it is read only after the wait
                // returns.
                threshold.ValueWritten += ok => { success = ok; written.Set(); };
                threshold.SetValue("160.50");
                program.Form.Session.Write(threshold, true);
                Assert.True(written.WaitOne(15000), "no ValueWritten");
                Assert.True(success);
                // The write lands in the played file: reloading path shows the new threshold.
                var file = (RepMeterFile)UTSerializer.Load(path, typeof(RepMeterFile));
                Assert.Equal("160.50", file.ProgrammingMode.Single(v => v.Code == "1.35.0").Value);
                Assert.Empty(program.Messages);
            }
        }
    }
}
