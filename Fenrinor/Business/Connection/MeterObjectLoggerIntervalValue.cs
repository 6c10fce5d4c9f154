/*
 * Turns interval-logger messages from the meter into an archive of sections and rows, and then
 * into a DataView for a grid. Parse walks the data lines: each header line opens a section, and
 * the lines after it become rows timestamped from the header's start time and interval. The field
 * codes of the first header seen are resolved once into dicMOV and tempHeaderMOV, and every later
 * line is matched against them. A value starting with "ER" raises a read error and leaves the
 * archive null. ShowArchiveInDataGrid rebuilds dataTable from the stored archive, taking the
 * column layout from the first section's header.
 */
using System;
using log4net;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Windows.Forms;
using Fenrinor.Business.Archives;
using Fenrinor.ConnectionFramework;
using Fenrinor.Infra;
using Fenrinor.Infra.UTEnums;
using Fenrinor.MeterDatabase.Business;
using Fenrinor.UserGroupDatabase.Business;
namespace Fenrinor.Business.Connection
{
	public class MeterObjectLoggerIntervalValue : MeterObjectArchiveValue
	{

		public MeterObjectArchive Archive {
			get { return archive; }
		}

		/// <summary>
		/// Creates the archive and the DataSet with its single DataTable, which
		/// ShowArchiveInDataGrid clears and refills on each call.
		/// </summary>
		public MeterObjectLoggerIntervalValue(string meterType, string userGroup)
		{
			archive = new MeterObjectArchive();
			dataSet = new DataSet();
			dataTable = new DataTable();
			dataSet.Tables.Add(dataTable);
			this.meterType = meterType;
			this.userGroup = userGroup;
		}

		protected override Fenrinor.Infra.UTEnums.ReadCommands ReadCommand {
			get { return Infra.UTEnums.ReadCommands.LoggerInterval; }
		}

		#region parse
		public override void Parse(UtDatamessage message)
		{
			// Each call starts a fresh archive, so Parse(List) keeps only the last message's
			// result. timestamps lives only for this call and drops any row whose summer-time flag
			// plus formatted timestamp has already been added.
			archive = new MeterObjectArchive();
			List<string> timestamps = new List<string>();
			MeterObjectArchiveSection currentSection = null;

			if(!CheckErrorInMessage(message)){
				List<UtDataLine> DataLines = message.GetDataLines();    // get all dataLines

				// Parse the archive
				int currentRow = 0;
				for(int i = 0; i < DataLines.Count; i++)
				{
                    // Create and fill a section for every header found
                    if (IsHeader(DataLines[i]))
                    {
                        // A header resets the row counter and sets Code from its first dataset's
                        // address id. Data lines before the first header are skipped because
                        // currentSection is still null.
                        MeterObjectArchiveSection currentMeterObjectArchiveSection = new MeterObjectArchiveSection();
                        currentMeterObjectArchiveSection.Header = ParseHeader(DataLines[i]);
                        this.Code = DataLines[i].GetDataSets()[0].AddressId.ToString();
                        archive.Sections.Add(currentMeterObjectArchiveSection);
                        currentSection = currentMeterObjectArchiveSection;
                        currentRow = 0;
                    }
                    // Fill in all data lines
                    else if (currentSection != null)
                    {
                        MeterObjectArchiveRow currentRowData = ParseDataLine(DataLines[i]);
                        // Row n of a section is stamped with the start time plus n times
                        // LogInterval minutes: with a 10:00 start and an interval of 15, the third
                        // row (currentRow 2) gets 10:30. The text uses the system culture's "g"
                        // pattern, so rows that fall in the same minute share a key in the
                        // duplicate check.
                        currentRowData.TimeStamp = currentSection.Header.TimeStamp.AddMinutes(currentRow * currentSection.Header.LogInterval).ToString("g", LocalizationManager.Instance.SystemCulture);
						currentRowData.VDEW = currentSection.Header.StatusRegister;
                        currentRow++;
						if(!timestamps.Contains(currentSection.Header.SummerTime+currentRowData.TimeStamp)){
							currentSection.Rows.Add(currentRowData);
							timestamps.Add(currentSection.Header.SummerTime+currentRowData.TimeStamp);

						}
                    }
				}
			}else{
				// BuildErrorArchive then sets the archive to null, so ShowArchiveInDataGrid
				// returns null.
				if(archive!=null){
					archive.Clear();
				}
				BuildErrorArchive(message);
			}

            if(this.Cache != null)
            {
                this.StoreInCache();
            }


		}
		#endregion parse

		#region archive
		// PRIVATE METHODS //

		private bool IsHeader(UtDataLine dataLine)
		{
			bool isHeader = false;
            if (!dataLine.ToString().StartsWith("("))
            {
                isHeader = true;
            }

			return isHeader;
		}
		private void BuildErrorArchive(UtDatamessage message)
		{
            archive = null;
		}

		/// <summary>
		/// Returns the last dataset whose value starts with "ER", or null if there is none.
		/// </summary>
		private UtDataSet GetErrorMessage(UtDatamessage message)
		{
			UtDataSet value = null;
			foreach(UtDataSet utDataSet in message.GetDataSets())
			{
				if(utDataSet.Value.StartsWith("ER"))
				{
					value = utDataSet;
				}
			}
			return value;
		}

        /// <summary>
        /// Dataset i is paired with the i-th code of the first header through tempHeaderMOV.
        /// Columns whose code is not in dicMOV get no cell, so a row holds one cell per known
        /// column in header order, each with a new value object from the factory filled by
        /// TrySetValue.
        /// </summary>
        private MeterObjectArchiveRow ParseDataLine(UtDataLine dataLine)
        {
            MeterObjectArchiveRow answer = new MeterObjectArchiveRow();

            List<UtDataSet> dataSets = dataLine.GetDataSets();

            for (int i = 0; i < dataSets.Count; i++ )
            {
                MeterObjectArchiveRowCell cell = new MeterObjectArchiveRowCell();
                cell.Cellvalue = dataSets[i].Value.ToString();

				if(dicMOV.ContainsKey(tempHeaderMOV[i])){
					string code = dicMOV[tempHeaderMOV[i]].Code;
					cell.CellMov = MeterObjectValueFactory.Instance.CreateMeterObjectValue(code, this.meterType, this.userGroup, false, true);
					TrySetValue(cell);
					answer.Cells.Add(cell);
				}
            }
            return answer;
        }

		/// <summary>
		/// Every "ER" dataset sets ReadError and raises OnReadError with its error entry; the
		/// result is true if at least one was found.
		/// </summary>
		private bool CheckErrorInMessage(UtDatamessage message){
			bool error = false;
			foreach(UtDataSet utDataSet in message.GetDataSets())
			{
				if(utDataSet.Value.StartsWith("ER"))
				{
					State = MeterObjectValueStates.ReadError;
					ErrorObject eo = ErrorList.Instance.GetErrorByID(utDataSet.Value);
					OnReadError(eo);
					error = true;
				}
			}

			return error;
		}

		/// <summary>
		/// Dataset 0 holds a one-character summer-time flag followed by the start date, [1] the
		/// status register, [2] the interval in minutes and [3] the field count, with code and unit
		/// pairs from index 4. Only codes found in dicMOV become SimpleMOV columns.
		/// </summary>
		private MeterObjectArchiveHeader ParseHeader(UtDataLine headerLine)
		{
			MeterObjectArchiveHeader answer = new MeterObjectArchiveHeader();
			List<UtDataSet> dataSets = headerLine.GetDataSets();

			answer.SummerTime = dataSets[0].Value.Substring(0,1);

			answer.TimeStamp = Convertion.ParseStringToDate(dataSets[0].Value.Substring(1,dataSets[0].Value.Length-1));
			answer.TimeStampNoFormat = dataSets[0].Value.ToString();
			answer.StatusRegister = dataSets[1].Value.ToString();
			answer.LogInterval = Int32.Parse(dataSets[2].Value.ToString());
			answer.NumberOfFields = Int32.Parse(dataSets[3].Value.ToString());

			ParseHeaderMov(dataSets);

			//Parse the simpleMovs
				for(int i = 4; i<dataSets.Count; i+=2){
					MeterObjectArchiveSimpleMOV simpleMov = new MeterObjectArchiveSimpleMOV();
					simpleMov.Language = this.Language;
					simpleMov.Code = dataSets[i].Value;
					simpleMov.Unit = dataSets[i + 1].Value;
					if(dicMOV.ContainsKey(simpleMov.Code)){
						answer.SimpleMOVList.Add(simpleMov);
					}
				}
			return answer;
		}

		// Parse headers with mov's to check if they exist in dictionary
		private void ParseHeaderMov(List<UtDataSet> DataSets){
			// The tables are built only from the first header this object sees, and later headers
			// reuse them. tempHeaderMOV keeps every header code in order, including codes the
			// factory could not create, so its positions match dataset positions in data lines.
			if (dicMOV == null)
			{
				tempHeaderMOV = new StringCollection();
				dicMOV = new Dictionary<string, MeterObjectValue>();
				for (int i = 4; i < DataSets.Count; i+=2)
				{
					string headerMOVCode = DataSets[i].Value;
					tempHeaderMOV.Add(headerMOVCode);
					MeterObjectValue mov = MeterObjectValueFactory.Instance.CreateMeterObjectValue(headerMOVCode, this.meterType, this.userGroup, false, true);
					if(mov != null){
						dicMOV[mov.Code] = mov;
					}
				}
			}
		}

		#endregion archive



		public void Parse(List<UtDatamessage> Messages)
		{
			for(int i = 0 ; i< Messages.Count; i++)
			{
                Parse(Messages[i]);
			}
		}

		public override System.Data.DataView ShowArchiveInDataGrid()
		{
			dataTable.Rows.Clear();
			dataTable.Columns.Clear();
			
			DataView dv = null;
			
			if(archive!=null && archive.Sections.Count > 0){
				// When ErrorInMessage is set it is cleared, and this call returns no view;
				// otherwise the table is rebuilt from the archive.
				if(this.ErrorInMessage){
					this.ErrorInMessage = false;
				}else{
					BuildArchiveDataSet();
					dv = dataSet.Tables[0].DefaultView;
				}
			}
			return dv;
		}

		private void BuildArchiveDataSet()
		{
			PrepareDataSetColumns();

			for(int i = 0; i < archive.Sections.Count; i++)
			{
				ParseSection(archive.Sections[i]);
			}
		}

		private void PrepareDataSetColumns()
		{
			// Columns come from the first section's header only: TimeStamp, one per SimpleMOV,
			// then VDEW.
			if(archive.Sections[0].Header != null)
			{
				MeterObjectArchiveHeader header = archive.Sections[0].Header;
				dataTable.Columns.Add("TimeStamp", typeof(string));
				for(int i = 0; i < header.SimpleMOVList.Count; i++)
				{
					String columnname = header.SimpleMOVList[i].Name;
					if(!String.IsNullOrEmpty(header.SimpleMOVList[i].Unit))
					{
						// No need to decode units any more - the mov decoding does this
						columnname = columnname.ToString() + " (" + header.SimpleMOVList[i].Unit + ")";
					}
					// A name that is already used gains i+1 trailing spaces for each matching
					// column, so a repeat at i=2 gains three spaces.
					foreach(DataColumn col in dataTable.Columns)
					{
						if(col.ColumnName == columnname)
						{
							for(int j = 0; j <= i; j++)
							{
								columnname += " ";
							}
						}
					}
					DataColumn column = new DataColumn();
					// An empty name falls back to the column index, and dots become middle dots in
					// the final name.
					if(String.IsNullOrEmpty(columnname))
					{
						columnname = i.ToString();
					}
					columnname = columnname.Replace('.', Char.Parse("·"));
					column.ColumnName = columnname;
					dataTable.Columns.Add(column);
				}
			    dataTable.Columns.Add("VDEW",typeof(string));
			}
		}

		private void ParseSection(MeterObjectArchiveSection section)
		{
			// Each row gets the timestamp in column 0, cells in columns 1 to n, and the status
			// register in the last column. A cell's value object in UI format is used when the
			// cell has one. One cell is read per SimpleMOV, so every row needs at least that many
			// cells.
			if(section.Rows.Count > 0)
			{
				MeterObjectArchiveHeader header = section.Header;
				int i = 0;
				for(int j = 0; j < section.Rows.Count; j++)
				{
					DataRow row = dataTable.NewRow();
					row[0] = section.Rows[j].TimeStamp;
					int k = 0;
					for(int l = 1; l < header.SimpleMOVList.Count+1; l++)
					{
						if(section.Rows[j].Cells[k].CellMov != null){
							// get the format of meterObjectValue
							row[l] = ((MeterObjectValue)section.Rows[j].Cells[k].CellMov).ToString(ToStringParam.UserInterface);

						}else{
							row[l] = section.Rows[j].Cells[k].Cellvalue;
						}
						k++;
					}
					int m = 1 + header.SimpleMOVList.Count;
					if(header.StatusRegister != null)
					{
						row[m] = header.StatusRegister.ToString();
					}
					else
					{
						row[m] = string.Empty;
					}

					dataTable.Rows.Add(row);
					i++;
				}
			}
		}
	}
}
