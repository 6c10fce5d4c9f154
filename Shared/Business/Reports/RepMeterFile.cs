/*
 * Holds one saved meter session as a tree of plain objects that XmlSerializer turns into XML and
 * back. The root RepMeterFile gathers the user, the connection stack as layers of key and value
 * properties, the meter's identification, object definitions and values, a data readout, the
 * archives, the schedulers and the error codes. Nearly every value is kept as a string, so text
 * goes into the file as it was read, without parsing. Each child object and list starts out
 * created, so a new file can be filled by adding to its lists without null checks.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Shared.Business.Reports {
	/// <summary>
	/// A saved session: who read which meter over which stack, and everything read. Written and read
	/// with XmlSerializer; the File connection plays a meter from it.
	/// </summary>
	[Serializable]
	public class RepMeterFile {
		public RepUser User { get; set; } = new RepUser();
		public RepConnectionStack ConnectionStack { get; set; } = new RepConnectionStack();
		public RepMeter RepMeter { get; set; } = new RepMeter();
		public List<RepMeterObjectDefinition> MeterObjectDefinitions { get; set; } = new List<RepMeterObjectDefinition>();
		public List<RepMeterObjectValue> ProgrammingMode { get; set; } = new List<RepMeterObjectValue>();
		public RepDataReadOut DataReadOut { get; set; } = new RepDataReadOut();
		/// <summary>
		/// XmlSerializer must know every concrete type that may sit in this list of the abstract
		/// RepLogger; each listed type is written under its own element name and read back as that
		/// type. A logger of a type not listed here cannot be serialized.
		/// </summary>
		[XmlArrayItem(typeof(RepHistoricalLogger)), XmlArrayItem(typeof(RepIntervalLogger)), XmlArrayItem(typeof(RepMetrologicalLogger)), XmlArrayItem(typeof(RepOperationalLogger))]
		public List<RepLogger> Archives { get; set; } = new List<RepLogger>();
		public List<RepScheduler> Schedulers { get; set; } = new List<RepScheduler>();
		public List<RepErrorCode> ErrorCodes { get; set; } = new List<RepErrorCode>();
	}

	public class RepUser {
		public string UserName { get; set; }
	}

	public class RepConnectionStack {
		public string StackName { get; set; }
		public List<RepConnectionLayer> LayerList { get; set; } = new List<RepConnectionLayer>();
	}

	public class RepConnectionLayer {
		/// <summary>
		/// XmlSerializer builds the object through the parameterless constructor when reading; the
		/// other constructor is a shortcut for code that builds a file.
		/// </summary>
		public RepConnectionLayer() { }
		public RepConnectionLayer(string layerType) { LayerType = layerType; }
		/// <summary>
		/// Written as an attribute of the layer element rather than as a child element.
		/// </summary>
		[XmlAttribute] public string LayerType { get; set; }
		public List<RepConnectionProperty> PropertyList { get; set; } = new List<RepConnectionProperty>();
	}

	public class RepConnectionProperty {
		public RepConnectionProperty() { }
		public RepConnectionProperty(string key, string value) { Key = key; Value = value; }
		/// <summary>
		/// Key is written as an attribute and Value as a child element, so each pair becomes one
		/// property element.
		/// </summary>
		[XmlAttribute] public string Key { get; set; }
		public string Value { get; set; }
	}

	public class RepMeter {
		public string IdentificationLine { get; set; }
		public string ManufactererId { get; set; }
		public string TypeId { get; set; }
		public string TypeDescription { get; set; }
		public string SerialNumber { get; set; }
		public string Speed { get; set; }
		public string MeterObjectCode { get; set; }
		public string MeterObjectValue { get; set; }
	}

	public class RepMeterObjectDefinition {
		public string Code { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string Type { get; set; }
		public string Format { get; set; }
		public string Unit { get; set; }
		public string Factor { get; set; }
		public string Category { get; set; }
		public string Function { get; set; }
		public bool UserSelected { get; set; }
	}

	public class RepMeterObjectValue {
		public string Code { get; set; }
		public string Value { get; set; }
		public string AccessDate { get; set; }
		public string Date { get; set; }
		public string Time { get; set; }
		public string ReadTime { get; set; }
	}

	public class RepDataReadOut {
		public string Date { get; set; }
		public string Time { get; set; }
		public string ReadTime { get; set; }
		public List<RepArchiveDataReadoutMeterObjectValue> MeterObjectValues { get; set; } = new List<RepArchiveDataReadoutMeterObjectValue>();
	}

	public class RepArchiveDataReadoutMeterObjectValue {
		public string Code { get; set; }
		public string Value { get; set; }
		public string AccessDate { get; set; }
	}

	public class RepScheduler {
		public string Code { get; set; }
		public int N0 { get; set; }
		public int N1 { get; set; }
		public int N2 { get; set; }
		public int N3 { get; set; }
		public string ErrorMessage { get; set; }
		/// <summary>
		/// Computed, not stored: each of the four numbers is padded to five digits and they are
		/// joined with dots, so N0 = 1, N1 = 23, N2 = 0, N3 = 4500 gives 00001.00023.00000.04500.
		/// XmlIgnore keeps it out of the XML, where only the four numbers are written.
		/// </summary>
		[XmlIgnore] public string Value { get { return string.Format("{0:00000}.{1:00000}.{2:00000}.{3:00000}", N0, N1, N2, N3); } }
	}

	/// <summary>
	/// Abstract, so each archive in a file has a concrete type, and that type decides its element
	/// name inside Archives.
	/// </summary>
	public abstract class RepLogger {
		public string MeterObjectCode { get; set; }
		public string ReadTime { get; set; }
		public List<RepArchiveSection> Sections { get; set; } = new List<RepArchiveSection>();
	}

	public class RepHistoricalLogger : RepLogger { }

	public class RepMetrologicalLogger : RepLogger { }

	public class RepOperationalLogger : RepLogger { }

	/// <summary>
	/// The only logger type with fields of its own: a start date and a start time, both kept as
	/// text.
	/// </summary>
	public class RepIntervalLogger : RepLogger {
		public string StartDate { get; set; }
		public string StartTime { get; set; }
	}

	/// <summary>
	/// One block of an archive: a header with its fields, then the rows that belong to it.
	/// </summary>
	public class RepArchiveSection {
		public RepArchiveHeader Header { get; set; } = new RepArchiveHeader();
		public List<RepArchiveRow> Rows { get; set; } = new List<RepArchiveRow>();
	}

	public class RepArchiveHeader {
		public string LogInterval { get; set; }
		public string NrOfFields { get; set; }
		public string StatusRegister { get; set; }
		public string TimeStamp { get; set; }
		public string TimeStampNoFormat { get; set; }
		public List<RepArchiveSimpleMOV> SimpleMeterObjectValueList { get; set; } = new List<RepArchiveSimpleMOV>();
	}

	public class RepArchiveSimpleMOV {
		public string Code { get; set; }
		public string Unit { get; set; }
		public string Name { get; set; }
	}

	public class RepArchiveRow {
		public string TimeStamp { get; set; }
		public string VDEW { get; set; }
		public List<RepArchiveCell> Cells { get; set; } = new List<RepArchiveCell>();
	}

	public class RepArchiveCell {
		public RepArchiveCell() { }
		/// <summary>
		/// Used when building a row in code; XmlSerializer reads through the parameterless
		/// constructor.
		/// </summary>
		public RepArchiveCell(string cellValue, string access) { CellValue = cellValue; Access = access; }
		public string CellValue { get; set; }
		public string Access { get; set; }
	}
}
