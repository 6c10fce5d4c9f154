/*
 * Turns metrological-logger messages into an archive in which each data line is its own section
 * with a header and at most one row, and shows those changes in a grid. Each line carries a
 * timestamp, a status, a field count N, N code/unit pairs and then the values. ParseHeaderMov adds
 * newly seen codes to dicMOV, ParseHeader lists the known codes, and ParseDataLine pairs each
 * value with its code. DetectFixedValue runs on the first line and sets how many trailing value
 * columns the grid gets. A value starting with "ER" sets ErrorInMessage and leaves the archive
 * null.
 */
using System;
using log4net;
using System.Collections.Generic;
using System.Data;
using Fenrinor.Business.Archives;
using Fenrinor.ConnectionFramework;
using Fenrinor.Infra;
using Fenrinor.Infra.UTEnums;
using Fenrinor.MeterDatabase.Business;
using Fenrinor.UserGroupDatabase.Business;
namespace Fenrinor.Business.Connection
{
	/// <summary>
	/// Description of MeterObjectLoggerMetrologicalValue.
	/// </summary>
	public class MeterObjectLoggerMetrologicalValue : MeterObjectArchiveValue
	{
		#region declarations
		/// <summary>
		/// Number of trailing SimpleMOV columns shown in the grid, computed by DetectFixedValue
		/// from the first data line of the last parsed message.
		/// </summary>
		int detectFixedValues = 0;
		#endregion

		protected override Fenrinor.Infra.UTEnums.ReadCommands ReadCommand {
			get { return Infra.UTEnums.ReadCommands.LoggerInterval; }
		}
		
		public Fenrinor.Business.Archives.MeterObjectArchive  Archive {
			get { return archive; }
			set { archive = value; }
		}

		public MeterObjectLoggerMetrologicalValue(string meterType, string userGroup)
		{
			archive = new MeterObjectArchive();
			dataSet = new DataSet();
			dataTable = new DataTable();
			dataSet.Tables.Add(dataTable);
			this.meterType = meterType;
			this.userGroup = userGroup;
		}

		public override void Parse(UtDatamessage message)
		{
			// Each call starts a fresh archive, so Parse(List) leaves only the last message's
			// sections.
			archive = new MeterObjectArchive();
			
			if(!CheckErrorInMessage(message)){
				List<UtDataLine> DataLines = message.GetDataLines();    // get all dataLines

				// Parse the archive
				if(DataLines.Count>0){
					detectFixedValues = DetectFixedValue(DataLines[0]);
					for(int i = 0; i < DataLines.Count; i++)
					{	
						MeterObjectArchiveSection currentMeterObjectArchiveSection = new MeterObjectArchiveSection();
						ParseSectionToArchive(DataLines[i], currentMeterObjectArchiveSection);
					}
				}
			}else{
				BuildErrorArchive(message);
			}

			if(this.Cache != null)
			{
				this.StoreInCache();
			}
		}

		private void ParseSectionToArchive(UtDataLine utDataLine, MeterObjectArchiveSection section)
		{
			// Codes must be registered before ParseHeader and ParseDataLine run, since both look
			// them up in dicMOV. A line with an unknown code still adds a section, but one with no
			// row.
			ParseHeaderMov(utDataLine.GetDataSets());
			section.Header = ParseHeader(utDataLine);
			MeterObjectArchiveRow row = ParseDataLine(utDataLine);
			if(row != null){
				section.Rows.Add(row);
			}

			archive.Sections.Add(section);
		}

		#region archive
		// PRIVATE METHODS //

		private void BuildErrorArchive(UtDatamessage message)
		{
			archive = null;
		}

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



		public void Parse(List<UtDatamessage> list)
		{
			for(int i = 0; i < list.Count; i++)
			{
                Parse(list[i]);
			}
		}

		/// <summary>
		/// Besides raising OnReadError for every "ER" dataset, this sets ErrorInMessage, which
		/// ShowArchiveInDataGrid consumes.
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
					ErrorInMessage = true;
					error = true;
				}
			}

			return error;
		}

		private MeterObjectArchiveHeader ParseHeader(UtDataLine headerLine)
		{
			MeterObjectArchiveHeader answer = new MeterObjectArchiveHeader();
			List<UtDataSet> dataSets = headerLine.GetDataSets();

			// Datastring is always timestamp and it starts second at 00
			answer.TimeStamp = Convertion.ParseStringToDate(dataSets[0].Value.Substring(1,dataSets[0].Value.Length-1));
			answer.StatusRegister = dataSets[1].Value.ToString();
			// LogInterval is 0 because each line is a single record; only codes present in dicMOV
			// become SimpleMOV entries.
			answer.LogInterval = 0;
			answer.NumberOfFields = Int32.Parse(dataSets[3].Value.ToString());

			int startIndex = 4;

			int endIndex = startIndex + (Int32.Parse(dataSets[3].Value) * 2);

			for(int i = startIndex; i < endIndex; i += 2)
			{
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

		// Method to detect if last values in a datapacket are fixed i.e. metrological constants
		// Only works for one datapacket, as longing as the datapackets are generated in the same order this can be used
		// to only view metrological changes
		private int DetectFixedValue(UtDataLine dataLine){
			List<UtDataSet> dataSets = dataLine.GetDataSets();
			int startIndex = 4;
			
			// endIndex stops one pair early so the compared code at i+2 stays inside the pairs. A
			// code equal to the next code but not to the one after adds to count, and near the end
			// only the next code is compared. With N=3 and codes A, B, B, endIndex is 8, i=6 finds
			// B equal to B, count is 1, and the result is 3-2=1.
			int endIndex = startIndex + (Int32.Parse(dataSets[3].Value) * 2)-2;
			//Check last rows in memory to see if they are equal
			int count = 0;
			for(int i = startIndex; i < endIndex; i += 2)
			{
				if((i+4)< endIndex){
					if(dataSets[i].Value == dataSets[i+2].Value && dataSets[i].Value == dataSets[i+4].Value){
						
						
					}else if(dataSets[i].Value == dataSets[i+2].Value){
						
						count++;
					}
				}
				else if(dataSets[i].Value == dataSets[i+2].Value)
				{
					count++;
				}
				
			}
			return Int32.Parse(dataSets[3].Value)-(count*2);
		}
		
		// Parse headers with mov's to see if they exist
		private void ParseHeaderMov(List<UtDataSet> DataSets){
			// Codes are added from every line, so dicMOV grows as new codes appear, and codes the
			// factory could not create are tried again on later lines.
			if (dicMOV == null)
			{
				dicMOV = new Dictionary<string, MeterObjectValue>();
			}

			int startIndex = 4;
			int endIndex = startIndex + (Int32.Parse(DataSets[3].Value) * 2);
			for (int i = startIndex; i < endIndex; i += 2)
			{
				string headerMOVCode = DataSets[i].Value;
				if(!dicMOV.ContainsKey(headerMOVCode))
				{
					MeterObjectValue mov = MeterObjectValueFactory.Instance.CreateMeterObjectValue(headerMOVCode, this.meterType, this.userGroup, false, true);
					if(mov != null){
						dicMOV[mov.Code] = mov;
					}
				}
			}
		}
		private MeterObjectArchiveRow ParseDataLine(UtDataLine dataLine)
		{
			MeterObjectArchiveRow answer = new MeterObjectArchiveRow();

			List<UtDataSet> dataSets = dataLine.GetDataSets();
			int count = dataSets.Count;
			
			int startIndex = 4;
			// Values start right after the N code/unit pairs: with N=2, codes sit at 4 and 6,
			// units at 5 and 7, and values start at 8. j steps through the codes, so value k pairs
			// with the code at 4+2k.
			int endIndex = startIndex + (Int32.Parse(dataSets[3].Value) * 2);
			int j = 0;
			for(int i = endIndex; i < count; i++)
			{
				MeterObjectArchiveRowCell cell = new MeterObjectArchiveRowCell();
				cell.Cellvalue = dataSets[i].Value;
				
				int index = startIndex + j;
				if(dicMOV.ContainsKey(dataSets[index].Value))
				{
					// A clone of the template object is filled, turned to text by its ToString,
					// and dropped, so each cell keeps only the string. A single value with an
					// unknown code discards the whole row.
					cell.CellMov = dicMOV[dataSets[index].Value].Clone();
					TrySetValue(cell);
					cell.Cellvalue = cell.CellMov.ToString();
					cell.CellMov = null;
					j += 2;
					answer.Cells.Add(cell);
				}else{
					answer = null;
					break;
				}
			}
			return answer;
		}
		#endregion archive

		public override System.Data.DataView ShowArchiveInDataGrid()
		{

			dataTable.Rows.Clear();
			dataTable.Columns.Clear();
			
			System.Data.DataView dv = null;
			
			// The first call after an error clears the flag and returns null without building the
			// table.
			if(this.ErrorInMessage){
				this. ErrorInMessage = false;
			}else if(archive!=null && archive.Sections.Count > 0){
				BuildArchiveDataSet();
				dv = dataSet.Tables[0].DefaultView;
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
			if(archive.Sections[0].Header != null)
			{
				MeterObjectArchiveHeader header = archive.Sections[0].Header;
				dataTable.Columns.Add("Timestamp", typeof(string));
				dataTable.Columns.Add("Name", typeof(string));
				dataTable.Columns.Add("Old value", typeof(string));
				dataTable.Columns.Add("New value", typeof(string));
				
				// Four fixed columns come first, then one for each of the last detectFixedValues
				// SimpleMOV entries of the first header; with 5 entries and detectFixedValues 1,
				// only index 4 gets a column. Repeated names gain i+1 spaces per clash, empty
				// names become the index, and dots become middle dots.
				for(int i = header.SimpleMOVList.Count-detectFixedValues; i < header.SimpleMOVList.Count; i++)
				{
					String columnname = header.SimpleMOVList[i].Name;
					if(!String.IsNullOrEmpty(header.SimpleMOVList[i].Unit))
					{
						// No need to decode units any more - the mov decoding does this
						columnname = columnname.ToString() + " (" + header.SimpleMOVList[i].Unit + ")";
					}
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
					if(String.IsNullOrEmpty(columnname))
					{
						columnname = i.ToString();
					}
					columnname = columnname.Replace('.', Char.Parse("·"));
					column.ColumnName = columnname;
					dataTable.Columns.Add(column);
				}
			}
		}

		private void ParseSection(MeterObjectArchiveSection section)
		{
			// Writes one grid row per section that has a row: the full "G" timestamp, the first
			// SimpleMOV name, then the cell texts from column 2 on. The table therefore needs at
			// least two more columns than the row has cells.
			if(section.Rows.Count > 0 && section.Rows[0] != null)
			{
				MeterObjectArchiveHeader header = section.Header;
				MeterObjectArchiveRow metrologicalChange = section.Rows[0];

				DataRow row = dataTable.NewRow();
				row[0] = header.TimeStamp.ToString("G",LocalizationManager.Instance.SystemCulture);
				row[1] = header.SimpleMOVList[0].Name;

				for(int i = 0; i < metrologicalChange.Cells.Count; i++)
				{
					int j = 2 + i;
					row[j] = metrologicalChange.Cells[i].Cellvalue;
				}

				dataTable.Rows.Add(row);
			}
		}
	}
}
