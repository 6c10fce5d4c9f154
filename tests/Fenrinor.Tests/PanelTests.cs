/*
 * Exercises the data panels the main window creates for functions of the tree. It covers reading,
 * row colours by state, saved view settings, edit forms with their limits, Write all, the billing
 * readout, the interval logger with its reset, and error replies. Each test opens a
 * ProgramSession, shows a panel with Show and drives it with the private helpers. Read and
 * WriteAll click a button, then poll until Idle and the value states say the loop has ended. Edit
 * opens a DataEditForm through a simulated cell click. Mouse and RowColours reach into the Telerik
 * grid by hit test and by a forced paint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Fenrinor.UI.DataControls;
using Fenrinor.UI.DataControls.DataEditForms;
using Shared.Business.Connection;
using Shared.Infra;
using Telerik.WinControls.UI;
using Xunit;
using static Shared.Infra.UTEnums;

namespace Fenrinor.Tests
{
    /// <summary>
    /// The data panels the main window shows for a function of the tree, driven through their buttons, grid and
    /// edit dialogs against the stand-in meter.
    /// </summary>
    public class PanelTests
    {
        [Fact]
        public void KeyValuePanelReadsAllValuesShowsStatesInColoursAndKeepsItsViewSettings()
        {
            using (var p = new ProgramSession())
            {
                // The panel must be shown before Read, which clicks the button of the panel it is
                // given.
                var panel = Show(p, "Parameters");
                var grid = Find<RadGridView>(panel, "radGridView1");
                var values = Read(p, panel, "Parameters");
                Assert.Equal("150.00", Item(values, "1.35.0").Value);
                // The secondary value 150000 is the same threshold as 150.00 in the secondary
                // unit.
                Assert.Equal("150000", Item(values, "1.35.0").SecondaryValue);
                Assert.Equal(MeterObjectValueStates.read, Item(values, "0.4.2").State);
                // A value the user has no right to read ends in notReadableByRights rather than
                // staying in init, which Read relies on.
                Assert.Equal(MeterObjectValueStates.notReadableByRights, Item(values, "C.3.1").State);

                // A double-click marks a read value for rewrite; "Write all" is then on.
                p.Run(() => Mouse(grid, "OnMouseDoubleClick", Item(values, "0.4.2"), "Name"));
                Assert.Equal(MeterObjectValueStates.rewrite, Item(values, "0.4.2").State);
                Assert.True(p.Run(() => Find<Button>(panel, "btnWriteAll").Enabled));
                // Colours are captured from a forced paint, so they are the ones RowFormatting
                // gives, not stored cell styles.
                var colours = p.Run(() => RowColours(grid));
                // A row marked for rewrite is painted white on medium grey; a row without read
                // rights is painted black on light grey.
                Assert.Equal(Tuple.Create(GlobalSettings.MediumGrey, Color.White), Colours(colours, Item(values, "0.4.2")));
                Assert.Equal(Tuple.Create(GlobalSettings.LightGrey, Color.Black), Colours(colours, Item(values, "C.3.1")));
                Assert.Equal(Tuple.Create(Color.White, Color.Black), Colours(colours, Item(values, "1.35.0")));

                // Category view, the OBIS column and a sort by name clicked on its header are saved with the user's settings.
                p.Run(() => Find<RadioButton>(panel, "rbCategory").Checked = true);
                p.Run(() => Find<CheckBox>(panel, "cbShowObisCode").Checked = true);
                // A null item makes Mouse hit the Name column header instead of a data row.
                p.Run(() => Mouse(grid, "OnMouseClick", null, "Name"));
                Assert.True(p.Run(() => grid.MasterGridViewTemplate.Columns.FindByDataField("Code").IsVisible));
                var names = p.Run(() => RowColours(grid)).Select(r => r.Item1.Name).ToList();
                // After the header click, the names as painted from top to bottom must already be
                // in ascending current-culture order.
                Assert.Equal(names.OrderBy(n => n, StringComparer.CurrentCulture).ToList(), names);

                // A new UTUserSettings reads what the panel stored, the way a restarted program
                // would.
                var restarted = new UTUserSettings();
                Assert.Equal(UTUserSettings.SortingType.Category, restarted.Sorting);
                Assert.True(restarted.ShowObisCode);
                Assert.Equal("Name", restarted.GridSorting);
                Assert.Equal("Ascending", restarted.GridSortingDirection);
                // Assigned globally so the panel built next takes its view settings from the
                // reloaded object.
                GlobalSettings.UTUserSettings = restarted;
                panel = Show(p, "Parameters");
                grid = Find<RadGridView>(panel, "radGridView1");
                Assert.True(p.Run(() => Find<RadioButton>(panel, "rbCategory").Checked && Find<CheckBox>(panel, "cbShowObisCode").Checked));
                Assert.True(p.Run(() => grid.MasterGridViewTemplate.Columns.FindByDataField("Code").IsVisible));
                // The restored sort must come back as an ascending sort expression on the Name
                // field.
                Assert.Equal(RadSortOrder.Ascending, p.Run(() => grid.MasterGridViewTemplate.SortExpressions.Single(s => s.FieldName == "Name").SortOrder));
                Assert.Empty(p.Messages);
            }
        }

        [Fact]
        public void EditFormsChangeValuesThatWriteAllSendsAndRefuseValuesOutsideTheirIntervalOrFormat()
        {
            using (var p = new ProgramSession())
            {
                var panel = Show(p, "Date and time");
                var grid = Find<RadGridView>(panel, "radGridView1");
                var values = Read(p, panel, "Date and time");
                Edit(p, grid, Item(values, "0.9.2"), "Value", form => Find<DateTimePicker>(form, "dateTimePicker1").Value = new DateTime(2024, 4, 15));
                // Today plus 8.5 hours picks the time 08:30, which is expected to be written
                // ending in 083000.
                Edit(p, grid, Item(values, "0.9.1"), "Value", form => Find<DateTimePicker>(form, "dateTimePicker1").Value = DateTime.Today.AddHours(8.5));
                Assert.Equal(MeterObjectValueStates.dirty, Item(values, "0.9.2").State);
                WriteAll(p, panel, values);
                // 15 April 2024 is expected to be written ending in 240415, its two-digit year,
                // month and day.
                Assert.EndsWith("240415", p.Server.Data.Values["0.9.2"]);
                Assert.EndsWith("083000", p.Server.Data.Values["0.9.1"]);

                panel = Show(p, "Parameters");
                grid = Find<RadGridView>(panel, "radGridView1");
                values = Read(p, panel, "Parameters");
                // The threshold is entered in W, its secondary unit; the formula gives kW, and 600 kW is outside 0..500.
                Edit(p, grid, Item(values, "1.35.0"), "SecondaryValue", form =>
                {
                    Find<NumericTextbox>(form, "txtNewSecondaryValue").Text = "600000";
                    // Typing 600000 W gives 600 kW, outside 0..500, so OK is disabled; 120000 W
                    // gives 120 kW, and OK is enabled again as Edit asserts.
                    Assert.Equal("600", Find<NumericTextbox>(form, "txtNewValue").Text);
                    Assert.False(Find<Button>(form, "btnOk").Enabled);
                    Find<NumericTextbox>(form, "txtNewSecondaryValue").Text = "120000";
                    Assert.Equal("120", Find<NumericTextbox>(form, "txtNewValue").Text);
                });
                // I4 takes at most four digits.
                Edit(p, grid, Item(values, "0.4.2"), "Value", form =>
                {
                    Find<NumericTextbox>(form, "txtNewValue").Text = "12345";
                    Assert.False(Find<Button>(form, "btnOk").Enabled);
                    // 200 fits, and the meter later holds it padded to four digits as 0200.
                    Find<NumericTextbox>(form, "txtNewValue").Text = "200";
                });
                // Display mode is an enumeration: its texts are offered, and the key of the one chosen is written.
                Edit(p, grid, Item(values, "C.51.0"), "Value", form => Find<ComboBox>(form, "cbNewValue").SelectedItem = "Extended");
                WriteAll(p, panel, values);
                // The written threshold carries two decimals, four integer digits and its unit
                // after an asterisk.
                Assert.Equal("0120.00*kW", p.Server.Data.Values["1.35.0"]);
                Assert.Equal("0200", p.Server.Data.Values["0.4.2"]);
                Assert.Equal("2", p.Server.Data.Values["C.51.0"]);

                panel = Show(p, "Identification");
                grid = Find<RadGridView>(panel, "radGridView1");
                values = Read(p, panel, "Identification");
                // The identification value is edited in a plain TextBox, not a NumericTextbox.
                Edit(p, grid, Item(values, "0.0.0"), "Value", form => Find<TextBox>(form, "txtNewValue").Text = "87650000");
                WriteAll(p, panel, values);
                Assert.Equal("87650000", p.Server.Data.Values["0.0.0"]);
                Assert.Empty(p.Messages);
            }
        }

        [Fact]
        public void BillingPanelShowsTheReadoutAndLoggerPanelReadsARangeAndResets()
        {
            using (var p = new ProgramSession())
            {
                // The billing function must produce a DataReadOutControl, or IsType fails here.
                var billing = Assert.IsType<DataReadOutControl>(Show(p, "Billing data"));
                p.Run(() => Find<Button>(billing, "btnRead").PerformClick());
                var lines = Find<RadGridView>(billing, "gvDataReadOut");
                // The readout is done when rows exist and the progress bar is hidden again.
                ProgramSession.WaitUntil(() => p.Run(() => lines.Rows.Count > 0 && !Find<ProgressBar>(billing, "pbReadBillingData").Visible), "billing readout");
                var readout = p.Run(() => Enumerable.Range(0, lines.Rows.Count).Select(i => (MeterObjectValue)lines.Rows[i].DataBoundItem).ToList());
                // The grid must hold as many rows as the server's readout has entries.
                Assert.Equal(p.Server.Data.Readout.Count, readout.Count);
                Assert.Contains(readout, v => v.Code == "1.8.0" && v.Value.Contains("12345.678"));

                var logger = Assert.IsType<IntervalLoggerControl>(Show(p, "Interval logger"));
                p.Run(() =>
                {
                    Find<DateTimePicker>(logger, "dtpStart").Value = new DateTime(2024, 3, 9, 0, 0, 0);
                    Find<DateTimePicker>(logger, "dtpEnd").Value = new DateTime(2024, 3, 9, 2, 30, 0);
                    // The range covers 00:00 to 02:30 on 9 March 2024, read in blocks of 4.
                    Find<NumericUpDown>(logger, "nudBlockSize").Value = 4;
                    Find<Button>(logger, "btnRead").PerformClick();
                });
                var rows = Find<RadGridView>(logger, "radGridView1");
                ProgramSession.WaitUntil(() => p.Run(() => rows.Visible && Find<Button>(logger, "btnRead").Enabled), "logger rows");
                // The expected row count comes from the server's P.01 entries, one fewer than it
                // holds.
                Assert.Equal(p.Server.Data.Loggers["P.01"].Count - 1, p.Run(() => rows.Rows.Count));
                // The block size typed in the panel is saved to the user settings.
                Assert.Equal(4, new UTUserSettings().BlockSize);

                // Reset asks first; the user answers Yes.
                p.Form.BeginInvoke((Action)(() => Find<Button>(logger, "btnReset").PerformClick()));
                Form question = null;
                // The first visible open form other than the main window is taken as the question.
                ProgramSession.WaitUntil(() => (question = p.Run(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != p.Form && f.Visible))) != null, "reset question");
                // Setting DialogResult on a form shown modally closes it with that answer.
                p.Run(() => question.DialogResult = DialogResult.Yes);
                ProgramSession.WaitUntil(() => p.Run(() => Find<Button>(logger, "btnRead").Enabled && Find<Label>(logger, "lblHelpText").Visible), "reset");
                Assert.Equal("Reset of the logger was successful.", p.Run(() => Find<Label>(logger, "lblHelpText").Text));
                // The reset must have emptied the logger on the server.
                Assert.Empty(p.Server.Data.Loggers["P.01"]);
                Assert.Empty(p.Messages);
            }
        }

        [Fact]
        public void ErrorReplyShowsTheDatabasesErrorText()
        {
            using (var p = new ProgramSession())
            {
                // The stand-in answers (ER01) for a code it does not hold.
                p.Server.Data.Values.Remove("C.5.0");
                var panel = Show(p, "Parameters");
                var grid = Find<RadGridView>(panel, "radGridView1");
                var status = Item(Read(p, panel, "Parameters"), "C.5.0");
                Assert.Equal(MeterObjectValueStates.readErrorFromMeter, status.State);
                // A value the meter answered with an error is painted on red with Gainsboro text.
                Assert.Equal(Tuple.Create(Color.FromArgb(183, 0, 0), Color.Gainsboro), Colours(p.Run(() => RowColours(grid)), status));
                p.Run(() => Mouse(grid, "OnMouseClick", status, "Value"));
                // Clicking the error cell puts the database's text for the error into the help
                // box.
                Assert.EndsWith("The meter does not know this object code.", p.Run(() => Find<TextBox>(panel, "tbContextHelp").Text));
            }
        }

        /// <summary>Clicks an item's cell, lets enter type into the edit form that opens, clicks its OK and waits until the panel took the value.</summary>
        private static void Edit(ProgramSession p, RadGridView grid, MeterObjectValue item, string field, Action<Form> enter)
        {
            // done becomes true only when the queued click has returned; the final wait uses it so
            // Edit does not return before the panel has taken the value.
            bool done = false;
            p.Form.BeginInvoke((Action)(() => { Mouse(grid, "OnMouseClick", item, field); done = true; }));
            Form form = null;
            // Only a visible DataEditForm counts, so a form already closed but still listed is
            // skipped.
            ProgramSession.WaitUntil(() => (form = p.Run(() => Application.OpenForms.OfType<DataEditForm>().FirstOrDefault(f => f.Visible))) != null, "edit form of " + item.Code);
            p.Run(() => enter(form));
            // An entry that leaves OK disabled fails the test here, before the click.
            Assert.True(p.Run(() => Find<Button>(form, "btnOk").Enabled));
            p.Run(() => Find<Button>(form, "btnOk").PerformClick());
            ProgramSession.WaitUntil(() => done, "edit of " + item.Code);
        }

        /// <summary>Clicks "Write all" and waits until no value waits to be written and the panel is idle again.</summary>
        private static void WriteAll(ProgramSession p, DataControl panel, List<MeterObjectValue> values)
        {
            p.Run(() => Find<Button>(panel, "btnWriteAll").PerformClick());
            // Both dirty and rewrite mean a value still waiting to be written; this loop is given
            // 30 seconds instead of the default 15.
            ProgramSession.WaitUntil(() => p.Run(() => Idle(panel) && values.All(v => v.State != MeterObjectValueStates.dirty && v.State != MeterObjectValueStates.rewrite)), "write", 30000);
        }

        /// <summary>The panel's loop has ended: it is enabled again and, with nothing left to write, "Write all" is off.</summary>
        private static bool Idle(DataControl panel)
        {
            // The help label lblAction being hidden, together with an enabled grid, marks the end
            // of the panel's loop.
            return Find<RadGridView>(panel, "radGridView1").Enabled && !Find<Label>(panel, "lblAction").Visible && !Find<Button>(panel, "btnWriteAll").Enabled;
        }

        private static DataControl Show(ProgramSession p, string function)
        {
            var values = Values(p, function);
            // The panel is built with the OBIS column setting currently in the user settings,
            // which the restart check depends on.
            p.Run(() => p.Form.ShowDataControl(p.Form.Factory.CreateDataControl(values, GlobalSettings.UTUserSettings.ShowObisCode)));
            return (DataControl)p.Form.CurrentDataControl;
        }

        private static List<MeterObjectValue> Values(ProgramSession p, string function)
        {
            var tree = p.Form.Session.MeterFunctionTree.Nodes;
            // Groups and their functions are searched together; the first node with this name that
            // holds values wins, so a group of the same name without values is passed over.
            return tree.Concat(tree.SelectMany(g => g.Nodes)).First(n => n.Name == function && n.MeterObjectValues.Count > 0).MeterObjectValues;
        }

        private static MeterObjectValue Item(List<MeterObjectValue> values, string code)
        {
            // Single fails the test when the code is missing or appears twice.
            return values.Single(v => v.Code == code);
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            // The search goes through all nested controls, and exactly one control must bear the
            // name.
            return (T)root.Controls.Find(name, true).Single();
        }

        /// <summary>Clicks "Read" and waits until every readable value has an answer and the panel is idle again.</summary>
        private static List<MeterObjectValue> Read(ProgramSession p, DataControl panel, string function)
        {
            var values = Values(p, function);
            p.Run(() => Find<Button>(panel, "btnRead").PerformClick());
            // Values that cannot be read are skipped; every readable one must have left init.
            ProgramSession.WaitUntil(() => p.Run(() => Idle(panel) && values.All(v => !v.IsReadable || v.State != MeterObjectValueStates.init)), "read");
            return values;
        }

        /// <summary>A mouse event at the grid cell of an item's field (item null: the column header).</summary>
        private static void Mouse(RadGridView grid, string handler, object item, string field)
        {
            // HitTest is not public, so it is reached by reflection; its out arguments come back
            // in the args array, the row at index 1 and the column index at index 2.
            var hitTest = typeof(RadGridView).GetMethod("HitTest", BindingFlags.NonPublic | BindingFlags.Instance);
            // The header is probed from y = 5 and data rows from y = 30, in steps of 20 down and 4
            // across; for example, the first probe for a header is at (2, 5).
            for (int y = item == null ? 5 : 30; y < grid.ClientSize.Height; y += 20)
            {
                for (int x = 2; x < grid.ClientSize.Width; x += 4)
                {
                    var args = new object[] { new Point(x, y), null, -1 };
                    hitTest.Invoke(grid, args);
                    var row = (GridViewRowInfo)args[1];
                    int column = (int)args[2];
                    // A hit needs a column bound to the field and, for a header, no row; for a
                    // data row, the row bound to this very item.
                    if (column >= 0 && grid.MasterGridViewTemplate.Columns.ElementAt(column).IsBoundToFieldName(field) && (item == null ? row == null : row?.DataBoundItem == item))
                    {
                        // The protected mouse handler is called directly with a single left click
                        // at the hit point, so no real mouse input is needed.
                        typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
                        return;
                    }
                }
            }
            // Reached only when no probed point matched, for instance when the row is scrolled out
            // of view.
            throw new Exception("no cell " + field + " for " + item);
        }

        private static Tuple<Color, Color> Colours(List<Tuple<MeterObjectValue, Color, Color>> rows, MeterObjectValue item)
        {
            // Single fails the test when the item was not painted, or was painted twice.
            var row = rows.Single(r => r.Item1 == item);
            return Tuple.Create(row.Item2, row.Item3);
        }

        /// <summary>The data rows as the grid paints them, top to bottom, with the back and fore colours the panel's RowFormatting gives them.</summary>
        private static List<Tuple<MeterObjectValue, Color, Color>> RowColours(RadGridView grid)
        {
            var colours = new List<Tuple<MeterObjectValue, Color, Color>>();
            // The handler records each data row as RowFormatting styles it, keeping the colours
            // that formatting leaves.
            RowFormattingEventHandler record = (s, e) => colours.Add(Tuple.Create((MeterObjectValue)e.RowElement.RowInfo.DataBoundItem, e.RowElement.BackColor, e.RowElement.ForeColor));
            grid.RowFormatting += record;
            using (var bitmap = new Bitmap(grid.Width, grid.Height))
            {
                // Drawing to a bitmap forces a paint, which raises RowFormatting for the rows in
                // view.
                grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
            }
            // Unsubscribing stops later paints from adding to the list.
            grid.RowFormatting -= record;
            return colours;
        }
    }
}
