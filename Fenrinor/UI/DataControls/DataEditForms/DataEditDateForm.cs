/*
 * Edits one date or time meter value in a dialog. The constructor shows the stored value in both
 * pickers; the second picker is disabled and shows the old value, while the first takes the new
 * one. An optional checkbox switches the value to "use current" and disables the first picker.
 * When OK is clicked, the value is written back only if the picker or checkbox raised a change
 * event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Shared.Business.Connection;
using Shared.Infra;
using Fenrinor.UI.UserControls;

namespace Fenrinor.UI.DataControls.DataEditForms
{
	public class DataEditDateForm : DataEditForm
	{
		/// <summary>
		/// IsTime selects the mode and must match the runtime type of mov: a MeterObjectTimeValue
		/// when true, otherwise a MeterObjectDateValue, because the matching cast result is
		/// dereferenced straight away.
		/// </summary>
		public DataEditDateForm( MeterObjectValue mov, bool IsTime )
		{
			isTime = IsTime;
			// Create the form controls
			InitializeComponent();

			meterObjectValue = mov;
			MeterObjectValue = mov;

		  DateTime d = new DateTime();
      translate( this, EventArgs.Empty );
      // The handler is removed again in Dispose, so the shared LocalizationManager does not keep
      // referencing this form after it closes.
      LocalizationManager.Instance.LanguageChanged += translate;

			dateTimePicker1.Format = DateTimePickerFormat.Custom;
			dateTimePicker2.Format = DateTimePickerFormat.Custom;

			if ( IsTime )
			{
				dateTimePicker1.ShowUpDown = true;
        dateTimePicker1.CustomFormat = LocalizationManager.Instance.SystemCulture.DateTimeFormat.LongTimePattern;

				dateTimePicker2.ShowUpDown = true;
        dateTimePicker2.CustomFormat = LocalizationManager.Instance.SystemCulture.DateTimeFormat.LongTimePattern;

				motv = mov as MeterObjectTimeValue;
				dateTimePicker1.Enabled = !(motv.UseCurrentDateTime);
				cbUseCurrent.Visible = motv.IsCurrentDateTime;
				cbUseCurrent.Checked = motv.UseCurrentDateTime;

				// Years below 2000 are shifted up by 2000 before they reach the pickers, so a
				// stored year of 5 is shown as 2005.
				if( motv.ValueInMeter.Year < 2000 ) // CR404
					d = motv.ValueInMeter.AddYears(2000);
				else
					d = motv.ValueInMeter;
				
				dateTimePicker1.Value = d;
				dateTimePicker2.Value = d;
			}
			else
			{
				dateTimePicker1.CustomFormat = LocalizationManager.Instance.SystemCulture.DateTimeFormat.LongDatePattern;
				dateTimePicker2.CustomFormat = LocalizationManager.Instance.SystemCulture.DateTimeFormat.LongDatePattern;

        modv = mov as MeterObjectDateValue;
				cbUseCurrent.Visible = modv.IsCurrentDateTime;
				cbUseCurrent.Checked = modv.UseCurrentDateTime;
				dateTimePicker1.Enabled = !(modv.UseCurrentDateTime);

				// Two-digit years are widened with a pivot at 73: year 24 becomes 2024, and year
				// 85 becomes 1985.
				if( modv.ValueInMeter.Year < 73 ) // CR404
					d = modv.ValueInMeter.AddYears(2000);
				else if( modv.ValueInMeter.Year < 100 )
					d = modv.ValueInMeter.AddYears(1900);
				else
				  d = modv.ValueInMeter;
				
				dateTimePicker1.Value = d;
				dateTimePicker2.Value = d;
			}

			// These handlers are attached only after the initial values are set, so filling the
			// controls does not set valueChanged.
			dateTimePicker1.ValueChanged += new EventHandler(dateTimePicker1_ValueChanged);
			cbUseCurrent.CheckedChanged += new EventHandler(cbUseCurrent_CheckedChanged);
		}

    private void translate(object sender, EventArgs e)
    {
      UIHelperFuncs.SetControlText(this, TextDataEditForm.ResourceManager);
    }

		/// <summary>
		/// This handler keeps the picker's enabled state and the value's UseCurrentDateTime flag in
		/// step with the checkbox.
		/// </summary>
		private void cbUseCurrent_CheckedChanged(object sender, EventArgs e)
		{
			// To be sure. Checkbox could have been checked by clicking on it or by calling the checked property.
			valueChanged = true; 

			dateTimePicker1.Enabled = ! cbUseCurrent.Checked;
			if( isTime )
				motv.UseCurrentDateTime = cbUseCurrent.Checked;
			else
				modv.UseCurrentDateTime = cbUseCurrent.Checked;
		}

		private void dateTimePicker1_ValueChanged(object sender, EventArgs e)
		{
			valueChanged = true;
		}

		protected override void btnOk_Click(object sender, EventArgs e)
		{
			// If nothing changed, the value is left untouched and the form just closes through the
			// base handler.
			if (valueChanged)
			{
			  DateTime date = dateTimePicker1.Value;

			  if ( isTime )
				{
					// A checked box sets the state to Current instead of storing the picker date.
					if ( ! cbUseCurrent.Checked )
					{
						((MeterObjectTimeValue)meterObjectValue).SetValue( date );
					}
					else
						((MeterObjectValue)(MeterObjectTimeValue)meterObjectValue).State = Shared.Infra.UTEnums.MeterObjectValueStates.Current;
				}
				else
				{
					if ( ! cbUseCurrent.Checked )
					{
						((MeterObjectDateValue)meterObjectValue).SetValue( date );
					}
					else
						((MeterObjectValue)(MeterObjectDateValue)meterObjectValue).State = Shared.Infra.UTEnums.MeterObjectValueStates.Current;
				}
			}

			base.btnOk_Click (sender, e);
		}

		#region Dispose

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				LocalizationManager.Instance.LanguageChanged -= translate;
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion Dispose
		#region Designer generated code

		Shared.Business.Connection.MeterObjectValue meterObjectValue;
		Shared.Business.Connection.MeterObjectTimeValue motv;
		Shared.Business.Connection.MeterObjectDateValue modv;
		/// <summary>
		/// Set by either change handler and read in btnOk_Click to decide whether to write the
		/// value back.
		/// </summary>
		bool valueChanged = false;
		bool isTime = false;

		private System.ComponentModel.IContainer components = null;
		private DateTimePicker dateTimePicker1;
		private GroupBox grpbxEditValue;
		private DateTimePicker dateTimePicker2;
		private Label lblNewValue;
		private Label lblOldValue;
		private CheckBox cbUseCurrent;

		private void InitializeComponent()
		{
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.grpbxEditValue = new System.Windows.Forms.GroupBox();
			this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
			this.lblNewValue = new System.Windows.Forms.Label();
			this.lblOldValue = new System.Windows.Forms.Label();
			this.cbUseCurrent = new System.Windows.Forms.CheckBox();
			this.grpbxEditValue.SuspendLayout();
			this.SuspendLayout();
			// 
			// dateTimePicker1
			// 
			this.dateTimePicker1.Location = new System.Drawing.Point(6, 79);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.Size = new System.Drawing.Size(245, 20);
			this.dateTimePicker1.TabIndex = 8;
			// 
			// grpbxEditValue
			// 
			this.grpbxEditValue.Controls.Add(this.cbUseCurrent);
			this.grpbxEditValue.Controls.Add(this.dateTimePicker2);
			this.grpbxEditValue.Controls.Add(this.lblNewValue);
			this.grpbxEditValue.Controls.Add(this.lblOldValue);
			this.grpbxEditValue.Controls.Add(this.dateTimePicker1);
			this.grpbxEditValue.Location = new System.Drawing.Point(12, 117);
			this.grpbxEditValue.Name = "grpbxEditValue";
			this.grpbxEditValue.Size = new System.Drawing.Size(257, 153);
			this.grpbxEditValue.TabIndex = 9;
			this.grpbxEditValue.TabStop = false;
			this.grpbxEditValue.Text = "groupBox1";
			// 
			// dateTimePicker2
			// 
			this.dateTimePicker2.Enabled = false;
			this.dateTimePicker2.Location = new System.Drawing.Point(6, 32);
			this.dateTimePicker2.Name = "dateTimePicker2";
			this.dateTimePicker2.Size = new System.Drawing.Size(245, 20);
			this.dateTimePicker2.TabIndex = 15;
			// 
			// lblNewValue
			// 
			this.lblNewValue.AutoSize = true;
			this.lblNewValue.Location = new System.Drawing.Point(6, 63);
			this.lblNewValue.Name = "lblNewValue";
			this.lblNewValue.Size = new System.Drawing.Size(54, 13);
			this.lblNewValue.TabIndex = 14;
			this.lblNewValue.Text = "lblNewVal";
			// 
			// lblOldValue
			// 
			this.lblOldValue.AutoSize = true;
			this.lblOldValue.Location = new System.Drawing.Point(6, 16);
			this.lblOldValue.Name = "lblOldValue";
			this.lblOldValue.Size = new System.Drawing.Size(48, 13);
			this.lblOldValue.TabIndex = 13;
			this.lblOldValue.Text = "lblOldVal";
			// 
			// cbUseCurrent
			// 
			this.cbUseCurrent.AutoSize = true;
			this.cbUseCurrent.Location = new System.Drawing.Point(7, 119);
			this.cbUseCurrent.Name = "cbUseCurrent";
			this.cbUseCurrent.Size = new System.Drawing.Size(80, 17);
			this.cbUseCurrent.TabIndex = 16;
			this.cbUseCurrent.Text = "checkBox1";
			this.cbUseCurrent.UseVisualStyleBackColor = true;
			// 
			// DataEditDateForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(281, 311);
			this.Controls.Add(this.grpbxEditValue);
			this.Name = "DataEditDateForm";
			this.Controls.SetChildIndex(this.grpbxEditValue, 0);
			this.grpbxEditValue.ResumeLayout(false);
			this.grpbxEditValue.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion Designer generated code
	}
}
