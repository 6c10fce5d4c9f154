using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Fenrinor.Business.UserSession;
using Fenrinor.UI.DataControls;
using Shared.Business.Connection;
using Xunit;

namespace Fenrinor.Tests
{
    /// <summary>
    /// The scheduler panel and the user-selected parameters, through the controls the main window creates, on a session
    /// connected to the stand-in meter.
    /// </summary>
    public class SchedulerAndSelectedParameterTests
    {
        private static IEnumerable<Control> All(Control root)
        {
            return root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            return All(root).OfType<T>().Single(c => c.Name == name);
        }

        /// <summary>A user's click: buttons are pressed, other controls (the function buttons) get their Click.</summary>
        private static void Click(Control control)
        {
            if (control is Button button)
            {
                button.PerformClick();
                return;
            }
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>Clicks the function button with this caption in the main window's function list.</summary>
        private static void ClickFunction(ProgramSession program, string caption)
        {
            program.Run(() => Click(All(program.Form.FunctionGroup).OfType<CheckBox>().First(c => c.Text.Trim() == caption)));
        }

        [Fact]
        public void SchedulerIsReadEditedAndWrittenAndABadEntryIsRefused()
        {
            using (var program = new ProgramSession())
            {
                ClickFunction(program, "Tariff scheduler");
                var panel = program.Run(() => program.Form.CurrentDataControl) as SchedulerControl;
                Assert.NotNull(panel);

                // Read: "00002.00001.00000.00000" is a disabled scheduler starting on 3 January 2000 at 00:05.
                program.Run(() => Click(Find<Button>(panel, "btnRead")));
                ProgramSession.WaitUntil(() => program.Run(() => Find<Button>(panel, "btnRead").Enabled
                    && Find<DateTimePicker>(panel, "dtpStartDate").Value.Date == new DateTime(2000, 1, 3)), "scheduler read");
                program.Run(() =>
                {
                    Assert.False(Find<CheckBox>(panel, "cbEnableScheduler").Checked);
                    Assert.Equal(new TimeSpan(0, 5, 0), Find<DateTimePicker>(panel, "dtpStartTime").Value.TimeOfDay);
                    Assert.False(Find<DateTimePicker>(panel, "dtpStartTime").Enabled);
                });

                // Edit and write: enabled with reconnect, from 1 May 2024 06:30 every 60 minutes, recall window 30 minutes, active 15 minutes.
                program.Run(() =>
                {
                    Find<CheckBox>(panel, "cbEnableScheduler").Checked = true;
                    Find<CheckBox>(panel, "cbEnableReconnect").Checked = true;
                    Find<DateTimePicker>(panel, "dtpStartDate").Value = new DateTime(2024, 5, 1);
                    Find<DateTimePicker>(panel, "dtpStartTime").Value = DateTime.Today.AddHours(6.5);
                    var interval = Find<ComboBox>(panel, "cbInterval");
                    interval.SelectedIndex = interval.Items.IndexOf("60 Minutes");
                    Find<DateTimePicker>(panel, "dtpRecallWindow").Value = DateTime.Today.AddMinutes(30);
                    Find<DateTimePicker>(panel, "dtpActiveTime").Value = DateTime.Today.AddMinutes(15);
                    Click(Find<Button>(panel, "btnWrite"));
                });
                // 8887 days after 1 January 2000; flags 3 × 288 + 78 steps; 12 steps; 6 × 288 + 3 steps.
                ProgramSession.WaitUntil(() => program.Server.Data.Values["C.90.12"] == "08887.00942.00012.01731", "scheduler written");
                ProgramSession.WaitUntil(() => program.Run(() => Find<Button>(panel, "btnWrite").Enabled), "write finished");
                Assert.Empty(program.Messages);

                // A bad entry: an active time longer than the recall window is refused with its message, nothing is written.
                program.Run(() =>
                {
                    Find<DateTimePicker>(panel, "dtpActiveTime").Value = DateTime.Today.AddMinutes(45);
                    Click(Find<Button>(panel, "btnWrite"));
                });
                ProgramSession.WaitUntil(() => program.Messages.Count > 0, "validation message");
                Assert.Equal(new[] { "Re-Call Window must be larger or equal to Scheduler Active Time. Please adjust the Scheduler Active time or the Re-Call Window so it matches." }, program.Messages);
                Assert.Equal("08887.00942.00012.01731", program.Server.Data.Values["C.90.12"]);
            }
        }

        [Fact]
        public void ChosenParametersAreReadAndWrittenInTheCombinedViewAndKeptAfterARestart()
        {
            string folder = TestData.NewFolder();
            using (var program = new ProgramSession(folder: folder))
            {
                // Menu "select parameters": the dialog with the parameter list; ticking stores the choice.
                program.Form.BeginInvoke((Action)program.Form.SelectParameters);
                EditParameterListControl editor = null;
                ProgramSession.WaitUntil(() => (editor = program.Run(() => Application.OpenForms.Cast<Form>()
                    .SelectMany(f => f.Controls.OfType<EditParameterListControl>()).FirstOrDefault())) != null, "parameter list");
                program.Run(() =>
                {
                    foreach (DataGridViewRow row in Find<DataGridView>(editor, "dgvParameters").Rows)
                    {
                        if (new[] { "0.4.2", "1.8.0" }.Contains((string)row.Cells["Code"].Value))
                            row.Cells["Include"].Value = true;
                    }
                    editor.FindForm().Close();
                });
                Assert.Equal(new[] { "0.4.2", "1.8.0" }, new UserMeterSelectedParameterSettings().GetProperty("MT100").Item2.OrderBy(c => c));

                // The function list offers the choice; the combined view reads both values and writes the changed one.
                ProgramSession.WaitUntil(() => program.Run(() => All(program.Form.FunctionGroup).OfType<CheckBox>().Any(c => c.Text.Trim() == "Read/write selected parameters")), "selected parameters group");
                ClickFunction(program, "Read/write selected parameters");
                var panel = program.Run(() => program.Form.CurrentDataControl) as CombinedKeyValueDataControl;
                Assert.NotNull(panel);
                var values = program.Form.Session.MeterFunctionTree.Nodes.SelectMany(g => g.Nodes).SelectMany(n => n.MeterObjectValues).ToList();
                MeterObjectValue ratio = values.Single(v => v.Code == "0.4.2"), energy = values.Single(v => v.Code == "1.8.0");
                program.Run(() => Click(Find<Button>(panel, "btnRead")));
                ProgramSession.WaitUntil(() => ratio.Value == "100" && energy.Value.StartsWith("12345.678") && program.Run(() => Find<Button>(panel, "btnRead").Enabled), "values read");

                // As the edit form does: the value is set and the panel shows it.
                ratio.SetValue("250");
                program.Run(() => panel.InvalidateUi());
                program.Run(() => Click(Find<Button>(panel, "btnWriteAll")));
                ProgramSession.WaitUntil(() => program.Server.Data.Values["0.4.2"] == "0250", "value written");
                Assert.Empty(program.Messages);
            }

            // Restart: the settings are loaded anew and the choice is still there, in the list and in the function list.
            using (var program = new ProgramSession(folder: folder))
            {
                Assert.Equal(new[] { "0.4.2", "1.8.0" }, new UserMeterSelectedParameterSettings().GetProperty("MT100").Item2.OrderBy(c => c));
                ProgramSession.WaitUntil(() => program.Run(() => All(program.Form.FunctionGroup).OfType<CheckBox>().Any(c => c.Text.Trim() == "Read/write selected parameters")), "selected parameters group");
                var editor = program.Run(() => program.Form.Factory.CreateEditParameterListControl(
                    program.Form.Session.MeterFunctionTree.Nodes.SelectMany(g => g.Nodes).SelectMany(n => n.MeterObjectValues).ToList(), "", "MT100"));
                Assert.Equal(new[] { "0.4.2", "1.8.0" }, program.Run(() => editor.SelectedCodes.OrderBy(c => c).ToList()));
            }
        }
    }
}
