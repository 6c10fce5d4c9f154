/*
 * Shows one meter function's scheduler value as check boxes, pickers and an interval choice, and
 * reads it from or writes it to the meter together with the function's other objects. The
 * constructor picks out the scheduler, and ShowValue decodes its four parts into the controls.
 * While the user edits, intervalSteps and recallEditedLast follow the interval and time controls.
 * Write runs Validate, then StoreValue encodes the screen back into the scheduler. StartAction
 * then sends the objects one at a time: DoAction hooks an object's event and calls the session,
 * and the handler unhooks it and calls Next. When the list ends, Next refreshes the screen on the
 * window's thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Fenrinor.Business.MeterSession;
using Shared.Business.Connection;
using Shared.Connection;
using Shared.Infra;
using Shared.MeterDatabase.Collections;

namespace Fenrinor.UI.DataControls
{
    /// <summary>
    /// Edits the scheduler object of a function (a MeterObjectSchedulerValue) and reads and writes
    /// the objects shown with it. Its four parts are five-digit numbers; times are counted in steps
    /// of five minutes (the INTERVAL_TIME form of MeterObjectSchedulerProperty), and a day has 288
    /// steps:
    ///   N0 = starting date, in days since 1 January 2000;
    ///   N1 = flags × 288 + daily start time (flags: 1 scheduler enabled, 2 reconnect enabled,
    ///        4 monthly synchronisation);
    ///   N2 = interval;
    ///   N3 = recall window × 288 + scheduler active time (each below one day).
    /// For example "00002.00001.00000.00000" is a disabled scheduler starting on 3 January 2000 at
    /// 00:05.
    /// </summary>
    public class SchedulerControl : DataControl
    {
        /// <summary>
        /// 24 hours × 60 minutes / 5-minute steps = 288. The flag and recall-window parts are
        /// multiplied by this, so each time of day stays below it.
        /// </summary>
        private const int StepsPerDay = 288;
        /// <summary>
        /// Day 0 of N0; the start date picker is bounded from here, so N0 can never be negative.
        /// </summary>
        private static readonly DateTime DayZero = new DateTime(2000, 1, 1);

        /// <summary>
        /// The interval presets: resource key of TextSchedulerControl and length in minutes. "OTHER"
        /// takes a number of days.
        /// </summary>
        private static readonly KeyValuePair<string, int>[] IntervalPresets =
        {
            new KeyValuePair<string, int>("FIVE_MINUTES", 5),
            new KeyValuePair<string, int>("TEN_MINUTES", 10),
            new KeyValuePair<string, int>("FIFTEEN_MINUTES", 15),
            new KeyValuePair<string, int>("THIRTY_MINUTES", 30),
            new KeyValuePair<string, int>("SIXTY_MINUTES", 60),
            new KeyValuePair<string, int>("ONE_HOUR", 60),
            new KeyValuePair<string, int>("TWO_HOURS", 120),
            new KeyValuePair<string, int>("HALF_A_DAY", 720),
            new KeyValuePair<string, int>("TWO_DAYS", 2880),
            new KeyValuePair<string, int>("THREE_DAYS", 4320),
            new KeyValuePair<string, int>("FOUR_DAYS", 5760),
            new KeyValuePair<string, int>("FIVE_DAYS", 7200),
            new KeyValuePair<string, int>("ONE_WEEK", 10080),
            new KeyValuePair<string, int>("THIRTY_ONE_DAYS", 44640),
            new KeyValuePair<string, int>("OTHER", 0)
        };

        /// <summary>
        /// Set once in the constructor; Read, Write and DataHasChanged all go through it.
        /// </summary>
        private MeterSession MeterSession { get; set; }
        /// <summary>
        /// Null when the function has no MeterObjectSchedulerValue; every method that reads its
        /// parts is reached only when it is set.
        /// </summary>
        private MeterObjectSchedulerValue Scheduler { get; set; }

        /// <summary>
        /// The scheduler and the objects shown with it, scheduler first.
        /// </summary>
        private readonly List<MeterObjectValue> movs = new List<MeterObjectValue>();

        /// <summary>
        /// The objects of the current read or write, and the position in it.
        /// </summary>
        private List<MeterObjectValue> actionList = new List<MeterObjectValue>();
        /// <summary>
        /// Index into actionList of the object whose read or write is under way; Next advances it.
        /// </summary>
        private int index;
        /// <summary>
        /// Chooses in DoAction between the write path and the read path for the whole run.
        /// </summary>
        private bool writing;

        /// <summary>
        /// Interval in steps; kept apart from the combo box so that an interval read from the meter
        /// that is no preset and no whole number of days is written back unchanged.
        /// </summary>
        private int intervalSteps;

        /// <summary>
        /// True when the recall window was changed after the active time; chooses between the two
        /// texts of the same rule.
        /// </summary>
        private bool recallEditedLast;

        private Label lblScheduler;
        private CheckBox cbEnableScheduler;
        private CheckBox cbEnableReconnect;
        private Label lblStartDate;
        private DateTimePicker dtpStartDate;
        private Label lblStartTime;
        private DateTimePicker dtpStartTime;
        private Label lblInterval;
        private ComboBox cbInterval;
        /// <summary>
        /// Enabled only while the last preset, OTHER, is chosen; its value is whole days.
        /// </summary>
        private NumericUpDown nudOtherDays;
        private Label lblDays;
        private Label lblRecallWindow;
        private DateTimePicker dtpRecallWindow;
        private Label lblActiveTime;
        private DateTimePicker dtpActiveTime;
        private CheckBox cbMonthSync;
        private Button btnRead;
        private Button btnWrite;

        /// <summary>
        /// The third argument is passed as null by DataControlFactory and not used.
        /// </summary>
        public SchedulerControl(List<MeterObjectValue> movList, MeterSession meterSession, object unused)
        {
            // Must come first, because Translate and ShowValue below set the controls it creates.
            InitializeComponent();
            MeterSession = meterSession;
            // Only the first scheduler object in the list is edited.
            Scheduler = movList.OfType<MeterObjectSchedulerValue>().FirstOrDefault();
            // The scheduler goes first; the other objects of the function are read and written
            // with it.
            if (Scheduler != null)
            {
                movs.Add(Scheduler);
            }
            // Keeps the list order of the other objects; when Scheduler is null, m != null keeps
            // every object.
            movs.AddRange(movList.Where(m => m != Scheduler));
            // Unhooked in Dispose, so the session does not keep calling a disposed control.
            meterSession.HideActionControlsOnDataControl += meterSession_HideStatusControls;

            Translate(this, EventArgs.Empty);
            LocalizationManager.Instance.LanguageChanged += Translate;

            // Without a scheduler the control stays read-only: EnableControl(false) turns off both
            // buttons, and ShowValue, which uses Scheduler's parts, is skipped.
            if (Scheduler == null)
            {
                lblScheduler.Text = TextSchedulerControl.ErrorThisIsNotASchedulerObject;
                EnableControl(false);
                return;
            }
            ShowValue();
        }

        private void Translate(object sender, EventArgs e)
        {
            // Also run on each language change, so the label keeps matching whether a scheduler
            // was found.
            lblScheduler.Text = Scheduler == null ? TextSchedulerControl.ErrorThisIsNotASchedulerObject : TextSchedulerControl.Scheduler;
            cbEnableScheduler.Text = TextSchedulerControl.EnableScheduler;
            cbEnableReconnect.Text = TextSchedulerControl.EnableReconnect;
            lblStartDate.Text = TextSchedulerControl.txtStartDate;
            lblStartTime.Text = TextSchedulerControl.txtStartTime;
            lblInterval.Text = TextSchedulerControl.txtInterval;
            lblDays.Text = TextSchedulerControl.DAY;
            lblRecallWindow.Text = TextSchedulerControl.txtRecallWindow;
            lblActiveTime.Text = TextSchedulerControl.lblActiveTime;
            cbMonthSync.Text = TextSchedulerControl.txtMonthSync;
            btnRead.Text = TextSchedulerControl.txtRead;
            btnWrite.Text = TextSchedulerControl.txtWrite;

            // The first call finds -1 and restores -1, leaving no preset chosen until ShowValue
            // runs.
            int selected = cbInterval.SelectedIndex;
            // The handler is unhooked while the items are replaced and the index restored.
            // Otherwise it would recompute intervalSteps from the preset, and an interval that is
            // no preset and no whole number of days would be lost.
            cbInterval.SelectedIndexChanged -= cbInterval_SelectedIndexChanged;
            cbInterval.Items.Clear();
            // The items follow IntervalPresets in order, so a combo index is also an index into
            // the preset table.
            cbInterval.Items.AddRange(IntervalPresets.Select(p => (object)TextSchedulerControl.ResourceManager.GetString(p.Key, TextSchedulerControl.Culture)).ToArray());
            cbInterval.SelectedIndex = selected;
            cbInterval.SelectedIndexChanged += cbInterval_SelectedIndexChanged;
        }

        #region Value <-> screen

        /// <summary>
        /// Puts the scheduler's four parts on the screen.
        /// </summary>
        private void ShowValue()
        {
            // Example: N1 = 384 gives flags 384 / 288 = 1, scheduler enabled only, and a start of
            // 384 % 288 = 96 steps × 5 = 480 minutes, 08:00.
            int flags = Scheduler.N1.Value / StepsPerDay;
            cbEnableScheduler.Checked = (flags & 1) != 0;
            cbEnableReconnect.Checked = (flags & 2) != 0;
            cbMonthSync.Checked = (flags & 4) != 0;
            dtpStartDate.Value = DayZero.AddDays(Scheduler.N0.Value);
            dtpStartTime.Value = DateTime.Today.AddMinutes(Scheduler.N1.Value % StepsPerDay * 5);
            ShowInterval(Scheduler.N2.Value);
            // Example: N3 = 3462 = 12 × 288 + 6 gives a recall window of 12 steps, 01:00. The last
            // % 288 drops any part above one day.
            dtpRecallWindow.Value = DateTime.Today.AddMinutes(Scheduler.N3.Value / StepsPerDay % StepsPerDay * 5);
            // With the N3 above, the active time is 6 steps, 00:30.
            dtpActiveTime.Value = DateTime.Today.AddMinutes(Scheduler.N3.Value % StepsPerDay * 5);
            // Run last, so the fields' enabled state matches the checkbox just set from the flags.
            EnableFields();
        }

        /// <summary>
        /// Both handlers are unhooked so that setting the combo and the day count does not
        /// overwrite intervalSteps, which is set directly from the meter's value.
        /// </summary>
        private void ShowInterval(int steps)
        {
            cbInterval.SelectedIndexChanged -= cbInterval_SelectedIndexChanged;
            nudOtherDays.ValueChanged -= nudOtherDays_ValueChanged;
            // Only the first match counts, so a 60-minute interval (12 steps) shows as
            // SIXTY_MINUTES, never ONE_HOUR. A value of 0 steps matches OTHER.
            int preset = Array.FindIndex(IntervalPresets, p => p.Value == steps * 5);
            // An interval with no preset, e.g. 100 steps (500 minutes), shows as OTHER.
            cbInterval.SelectedIndex = preset >= 0 ? preset : IntervalPresets.Length - 1;
            // Whole days only, clamped to the picker's range: 100 steps gives 0 days, and 864
            // steps gives 3.
            nudOtherDays.Value = Math.Max(nudOtherDays.Minimum, Math.Min(nudOtherDays.Maximum, steps / StepsPerDay));
            // Keeps the exact value, e.g. the 100 steps above, which neither the combo nor the day
            // count can show.
            intervalSteps = steps;
            cbInterval.SelectedIndexChanged += cbInterval_SelectedIndexChanged;
            nudOtherDays.ValueChanged += nudOtherDays_ValueChanged;
        }

        /// <summary>
        /// Drops any minutes past a 5-minute step: 08:07 is 487 minutes, and 487 / 5 = 97 steps,
        /// the same as 08:05.
        /// </summary>
        private static int Steps(DateTimePicker timeOfDay)
        {
            return (int)timeOfDay.Value.TimeOfDay.TotalMinutes / 5;
        }

        /// <summary>
        /// Checks the three rules; returns the text of the first one broken, or null.
        /// </summary>
        private string Validate()
        {
            // A disabled scheduler keeps whatever times it has.
            if (!cbEnableScheduler.Checked)
                return null;
            // Two checks, in this order: the active time may not exceed the interval, and the
            // recall window may not be shorter than the active time. Example: a 15-minute interval
            // (3 steps) with 00:20 active (4 steps) fails the first check.
            int active = Steps(dtpActiveTime);
            if (active > intervalSteps)
                return TextSchedulerControl.ValidationRule2;
            // Which text is shown depends only on which of the two pickers the user changed last.
            if (Steps(dtpRecallWindow) < active)
                return recallEditedLast ? TextSchedulerControl.ValidationRule1 : TextSchedulerControl.ValidationRule3;
            return null;
        }

        /// <summary>
        /// Sets the scheduler from the screen; SetValue marks it changed when the text differs.
        /// </summary>
        private void StoreValue()
        {
            // Example: scheduler and monthly synchronisation checked gives flags 1 | 4 = 5, and
            // with a start of 08:00 N1 = 5 × 288 + 96 = 1536.
            int flags = (cbEnableScheduler.Checked ? 1 : 0) | (cbEnableReconnect.Checked ? 2 : 0) | (cbMonthSync.Checked ? 4 : 0);
            // The date pickers' bounds keep N0 between 0 and 99999. The interval goes in as
            // intervalSteps, not re-read from the combo, so an unmatched value read from the meter
            // is written back as it was.
            Scheduler.SetValue(
                (int)(dtpStartDate.Value.Date - DayZero).TotalDays,
                flags * StepsPerDay + Steps(dtpStartTime),
                intervalSteps,
                Steps(dtpRecallWindow) * StepsPerDay + Steps(dtpActiveTime));
        }

        /// <summary>
        /// With the scheduler unchecked, every field but the checkbox itself is disabled, though
        /// its value is kept and still written.
        /// </summary>
        private void EnableFields()
        {
            bool enabled = cbEnableScheduler.Checked;
            foreach (Control c in new Control[] { cbEnableReconnect, dtpStartDate, dtpStartTime, cbInterval, dtpRecallWindow, dtpActiveTime, cbMonthSync })
            {
                c.Enabled = enabled;
            }
            // The day count is enabled only for the last preset, OTHER, and only while the
            // scheduler is enabled.
            nudOtherDays.Enabled = enabled && cbInterval.SelectedIndex == IntervalPresets.Length - 1;
        }

        #endregion

        #region Read and write

        /// <summary>
        /// Reads or writes actionList[index]; the handlers move on to the next object. Items are
        /// hooked just before their action and unhooked in the handlers.
        /// </summary>
        private void DoAction()
        {
            // Hooked only for this one object; the handler unhooks it before the next object is
            // hooked, so no object keeps a stale subscription.
            MeterObjectValue mov = actionList[index];
            // Passed to the session so it knows whether more objects follow in this run.
            bool last = index == actionList.Count - 1;
            if (writing)
            {
                mov.ValueWritten += mov_ValueWritten;
                MeterSession.Write(mov, last, !mov.IsReadable);
            }
            else
            {
                mov.ValueRead += mov_ValueRead;
                mov.ReadError += mov_ReadError;
                MeterSession.Read(mov, last);
            }
        }

        /// <summary>
        /// An empty list leaves the buttons as they are and starts nothing.
        /// </summary>
        private void StartAction(bool write, List<MeterObjectValue> list)
        {
            if (list.Count == 0)
                return;
            actionList = list;
            writing = write;
            index = 0;
            // Both buttons stay off until Next ends the run, so a second run cannot overwrite
            // actionList or index mid-way.
            EnableControl(false);
            DoAction();
        }

        /// <summary>
        /// Only ReadError is unhooked here. Moving on is left to mov_ValueRead, which unhooks both
        /// events of the object.
        /// </summary>
        private void mov_ReadError(ErrorObject e)
        {
            actionList[index].ReadError -= mov_ReadError;
            OnShowErrorWindow(e.Description, e.Caption);
        }

        /// <summary>
        /// A broken connection ends the run after this object; any other result goes on with the
        /// next one.
        /// </summary>
        private void mov_ValueRead(ReadOrWriteResult result)
        {
            actionList[index].ValueRead -= mov_ValueRead;
            actionList[index].ReadError -= mov_ReadError;
            Next(result != ReadOrWriteResult.ConnectionBroken);
        }

        /// <summary>
        /// A failed write is reported but does not stop the run; the next object is still written.
        /// </summary>
        private void mov_ValueWritten(bool success)
        {
            actionList[index].ValueWritten -= mov_ValueWritten;
            if (!success)
            {
                OnShowErrorWindow(TextSchedulerControl.ErrorOccuredWriting, TextSchedulerControl.Scheduler);
            }
            Next(true);
        }

        /// <summary>
        /// While objects remain, the next action starts from the handler's own thread; only the
        /// final step is posted to the window.
        /// </summary>
        private void Next(bool goOn)
        {
            index++;
            if (goOn && index < actionList.Count)
            {
                DoAction();
                return;
            }
            // Callbacks come from the connection's thread.
            BeginInvoke((Action)(() =>
            {
                // A scheduler in the Error state keeps the screen as the user left it instead of
                // showing the failed value.
                if (Scheduler.State != UTEnums.MeterObjectValueStates.Error)
                {
                    ShowValue();
                }
                EnableControl(true);
                // Lets the session raise its own change notice, which the main window uses to
                // refresh the function tree.
                MeterSession.DataHasChanged();
            }));
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Objects that cannot be read are left out. If none can be read, StartAction returns and
        /// nothing happens.
        /// </summary>
        private void btnRead_Click(object sender, EventArgs e)
        {
            StartAction(false, movs.Where(m => m.IsReadable).ToList());
        }

        /// <summary>
        /// Nothing is stored or sent while a rule is broken; the scheduler keeps its previous
        /// value.
        /// </summary>
        private void btnWrite_Click(object sender, EventArgs e)
        {
            string broken = Validate();
            if (broken != null)
            {
                OnShowErrorWindow(broken, TextSchedulerControl.Scheduler);
                return;
            }
            // StoreValue runs before the list is built, so the scheduler's new state is set first.
            // The scheduler itself is in the list in any case.
            StoreValue();
            // The scheduler is always written; the objects shown with it only when changed.
            StartAction(true, movs.Where(m => m == Scheduler ||
                m.State == UTEnums.MeterObjectValueStates.Dirty || m.State == UTEnums.MeterObjectValueStates.ReWrite).ToList());
        }

        private void cbEnableScheduler_CheckedChanged(object sender, EventArgs e)
        {
            EnableFields();
        }

        /// <summary>
        /// Example: TWO_HOURS is 120 minutes, giving 24 steps. OTHER has 0 minutes, so 3 days gives
        /// 3 × 288 = 864 steps.
        /// </summary>
        private void cbInterval_SelectedIndexChanged(object sender, EventArgs e)
        {
            int minutes = IntervalPresets[cbInterval.SelectedIndex].Value;
            intervalSteps = minutes > 0 ? minutes / 5 : (int)nudOtherDays.Value * StepsPerDay;
            EnableFields();
        }

        /// <summary>
        /// Reached by the user only while OTHER is chosen, as EnableFields disables the day count
        /// otherwise.
        /// </summary>
        private void nudOtherDays_ValueChanged(object sender, EventArgs e)
        {
            intervalSteps = (int)nudOtherDays.Value * StepsPerDay;
        }

        private void dtpRecallWindow_ValueChanged(object sender, EventArgs e)
        {
            recallEditedLast = true;
        }

        private void dtpActiveTime_ValueChanged(object sender, EventArgs e)
        {
            recallEditedLast = false;
        }

        #endregion

        /// <summary>
        /// The buttons also depend on the scheduler's own rights: Read needs a readable scheduler
        /// and Write a writeable one.
        /// </summary>
        public override void EnableControl(bool enable)
        {
            btnRead.Enabled = enable && Scheduler != null && Scheduler.IsReadable;
            btnWrite.Enabled = enable && Scheduler != null && Scheduler.IsWriteable;
        }

        /// <summary>
        /// The session may raise this from another thread, so the call is reposted to the control's
        /// thread before touching the buttons.
        /// </summary>
        protected override void meterSession_HideStatusControls()
        {
            if (InvokeRequired)
            {
                BeginInvoke((Action)meterSession_HideStatusControls);
                return;
            }
            EnableControl(true);
        }

        /// <summary>
        /// Both subscriptions are on objects that outlive this control: the localization manager
        /// and the session.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LocalizationManager.Instance.LanguageChanged -= Translate;
                MeterSession.HideActionControlsOnDataControl -= meterSession_HideStatusControls;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The date picker's range, DayZero up to DayZero + 99999 days, keeps N0 within five
        /// digits. The day count's maximum, 99999 / 288 = 347 days, keeps N2 within five digits
        /// too: 347 × 288 = 99936.
        /// </summary>
        private void InitializeComponent()
        {
            lblScheduler = new Label { Name = "lblScheduler", Location = new System.Drawing.Point(10, 10), AutoSize = true, Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold) };
            cbEnableScheduler = new CheckBox { Name = "cbEnableScheduler", Location = new System.Drawing.Point(10, 35), Width = 200 };
            cbEnableReconnect = new CheckBox { Name = "cbEnableReconnect", Location = new System.Drawing.Point(220, 35), Width = 200 };
            lblStartDate = new Label { Name = "lblStartDate", Location = new System.Drawing.Point(10, 68), Width = 150 };
            dtpStartDate = new DateTimePicker { Name = "dtpStartDate", Location = new System.Drawing.Point(170, 65), Width = 150, Format = DateTimePickerFormat.Short, MinDate = DayZero, MaxDate = DayZero.AddDays(99999) };
            lblStartTime = new Label { Name = "lblStartTime", Location = new System.Drawing.Point(10, 98), Width = 150 };
            dtpStartTime = new DateTimePicker { Name = "dtpStartTime", Location = new System.Drawing.Point(170, 95), Width = 150, Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true };
            lblInterval = new Label { Name = "lblInterval", Location = new System.Drawing.Point(10, 128), Width = 150 };
            cbInterval = new ComboBox { Name = "cbInterval", Location = new System.Drawing.Point(170, 125), Width = 150, DropDownStyle = ComboBoxStyle.DropDownList };
            nudOtherDays = new NumericUpDown { Name = "nudOtherDays", Location = new System.Drawing.Point(330, 125), Width = 60, Minimum = 0, Maximum = 99999 / StepsPerDay };
            lblDays = new Label { Name = "lblDays", Location = new System.Drawing.Point(395, 128), AutoSize = true };
            lblRecallWindow = new Label { Name = "lblRecallWindow", Location = new System.Drawing.Point(10, 158), Width = 150 };
            dtpRecallWindow = new DateTimePicker { Name = "dtpRecallWindow", Location = new System.Drawing.Point(170, 155), Width = 150, Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true };
            lblActiveTime = new Label { Name = "lblActiveTime", Location = new System.Drawing.Point(10, 188), Width = 150 };
            dtpActiveTime = new DateTimePicker { Name = "dtpActiveTime", Location = new System.Drawing.Point(170, 185), Width = 150, Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true };
            cbMonthSync = new CheckBox { Name = "cbMonthSync", Location = new System.Drawing.Point(10, 215), Width = 300 };
            btnRead = new Button { Name = "btnRead", Location = new System.Drawing.Point(10, 250), Width = 100 };
            btnWrite = new Button { Name = "btnWrite", Location = new System.Drawing.Point(120, 250), Width = 100 };

            cbEnableScheduler.CheckedChanged += cbEnableScheduler_CheckedChanged;
            cbInterval.SelectedIndexChanged += cbInterval_SelectedIndexChanged;
            nudOtherDays.ValueChanged += nudOtherDays_ValueChanged;
            dtpRecallWindow.ValueChanged += dtpRecallWindow_ValueChanged;
            dtpActiveTime.ValueChanged += dtpActiveTime_ValueChanged;
            btnRead.Click += btnRead_Click;
            btnWrite.Click += btnWrite_Click;

            SuspendLayout();
            Controls.AddRange(new Control[] { lblScheduler, cbEnableScheduler, cbEnableReconnect, lblStartDate, dtpStartDate, lblStartTime, dtpStartTime,
                lblInterval, cbInterval, nudOtherDays, lblDays, lblRecallWindow, dtpRecallWindow, lblActiveTime, dtpActiveTime, cbMonthSync, btnRead, btnWrite });
            Name = "SchedulerControl";
            Size = new System.Drawing.Size(500, 290);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
