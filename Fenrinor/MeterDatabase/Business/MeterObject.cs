using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business {

	/// <summary>
	/// A meter object is an entry in a meter (e.g. billing date of the billing period 1, supply status...)
	/// </summary>
	public class MeterObject : SimpleDomainObject<int> {

		/// <summary>
		/// The internal code for this meter object, this is the key
		/// to identify and distinguish meters in the meter databse and
		/// link them to the meter implementation library if this is needed
		/// </summary>
		private string code;

		/// <summary>
		/// The internal type for this meter object, type is used as the
		/// key to identify and distinguish meters in the meter databse
		/// and link them to the meter specific implementation library 
		/// if this is needed
		/// </summary>
		private string type;

		/// <summary>
		/// The meter object unit of measure
		/// </summary>
		private string unit;

		/// <summary>
		/// The meter object format
		/// </summary>
		private string format;

		/// <summary>
		/// The meter object display name
		/// </summary>
		private string name;

		/// <summary>
		/// The meter object display default description
		/// </summary>
		private string defaultDescription;

		/// <summary>
		/// 1k factor number : indicates -1, 0, 1 etc.
		/// </summary>
		private int factor1k;

		/// <summary>
		/// List of all meter object descriptions
		/// </summary>
		private IList<MeterObjectDescription> descriptions;

		/// <summary>
		/// List of all meter object intervals
		/// </summary>
		private IList<MeterObjectInterval> intervals;

		/// <summary>
		/// List of all Meter Actions for this Meter Object
		/// </summary>
		private IList<MeterAction> meterActions;

		/// <summary>
		/// List of all MeterType_has_MeterObject's to wich belong this MeterObject
		/// </summary>
		private IList<MeterType_has_MeterObject> meterType_has_MeterObjects;
				
		/// <summary>
		/// List of all MeterObject_has_MeterTypeVersions's to wich this MeterObject belongs to
		/// </summary>
		private IList<MeterObject_has_MeterTypeVersion> meterObject_has_MeterTypeVersions;


		/// <summary>
		/// List of all MeterObjectUnusualFormats 
		/// </summary>
		private IList<MeterObjectUnusualFormat> meterObjectUnusualFormats;

		/// <summary>
		/// Retrieve the category of this MeterObject
		/// </summary>
		private MeterObjectCategory meterObjectCategory;

		/// <summary>
		/// associate an function to a object
		/// </summary>
		private MeterFunction meterFunction;

		/// <summary>
		/// type of this meter object (Key or Value..)
		/// </summary>
		private TypeEnumeration typeEnumeration;

		private MeterTypeVersion meterTypeVersion;

		public virtual MeterTypeVersion MeterTypeVersion
		{
			get
			{
				return meterTypeVersion;
			}
			set
			{
				meterTypeVersion = value;
			}
		}

		private MeterObjectDescription meterObjectDescription;
		public virtual MeterObjectDescription MeterObjectDescription
		{
			get
			{
				return meterObjectDescription;
			}
			set
			{
				meterObjectDescription = value;
			}
		}

		private string meterObjectDescriptionTranslation;
		public virtual string MeterObjectDescriptionTranslation
		{
			get
			{
				return meterObjectDescriptionTranslation;
			}
			set
			{
				meterObjectDescriptionTranslation = value;
			}
		}

		private string meterObjectNameTranslation;
		public virtual string MeterObjectNameTranslation
		{
			get
			{
				return meterObjectNameTranslation;
			}
			set
			{
				meterObjectNameTranslation = value;
			}
		}

		private string secondaryUnit = string.Empty;
		public virtual string SecondaryUnit
		{
			get
			{
				if (secondaryUnit == null)
				{
					return string.Empty;
				}
				else
					return secondaryUnit;
			}
			set
			{
				secondaryUnit = value;
			}
		}

		private string secondaryFormat = string.Empty;
		public virtual string SecondaryFormat
		{
			get
			{
				if (secondaryFormat == null)
				{
					return string.Empty;
				}
				else
					return secondaryFormat;
			}
			set
			{
				secondaryFormat = value;
			}
		}

		private string formulaPrimaryToSecondary = string.Empty;
		public virtual string FormulaPrimaryToSecondary
		{
			get
			{
				if (formulaPrimaryToSecondary == null)
				{
					return string.Empty;
				}
				else
					return formulaPrimaryToSecondary;
			}
			set
			{
				formulaPrimaryToSecondary = value;
			}
		}

		private string formulaSecondaryToPrimary = string.Empty;
		public virtual string FormulaSecondaryToPrimary
		{
			get
			{
				if (formulaSecondaryToPrimary == null)
				{
					return string.Empty;
				}
				else
					return formulaSecondaryToPrimary;
			}
			set
			{
				formulaSecondaryToPrimary = value;
			}
		}

		#region Uniprog MeterObject

		private MeterType uniprogMeterType;

		private IList<UniprogMeterObject> uniprogMeterObjects;


		public virtual MeterType UniprogMeterType
		{
			get
			{
				return uniprogMeterType;
			}
			set
			{
				uniprogMeterType = value;
			}
		}
		public virtual IList<UniprogMeterObject> UniprogMeterObjects
		{
			get
			{
				if (uniprogMeterObjects == null)
				{
					uniprogMeterObjects = new List<UniprogMeterObject>();
				}
				return uniprogMeterObjects;
			}
			set
			{
				uniprogMeterObjects = value;
			}
		}

		public virtual void AddUniProgMeterObject(UniprogMeterObject uniprog)
		{
			this.UniprogMeterObjects.Add(uniprog);
			uniprog.MeterObject = this;
		}

		public virtual void RemoveUniProgMeterObject(UniprogMeterObject uniprog)
		{
			this.UniprogMeterObjects.Remove(uniprog);
			uniprog.MeterObject = null;
		}

		/// <summary>
		/// Returns the last matching index, or -1 if none. uniprogMeterType must be set first, or
		/// reading its Id throws.
		/// </summary>
		private int getIndexOfUniprogMeterObjectForMeterType()
		{
			int index = -1;

			if (this.UniprogMeterObjects.Count > 0)
			{
				for (int i = 0; i < this.UniprogMeterObjects.Count; i++)
				{
					if (this.UniprogMeterObjects[i].MeterType.Id == uniprogMeterType.Id)
						index = i;
				}
			}
			return index;
		}

		/// <summary>
		/// Both getter and setter need MeterTypeVersion to be set, and they match links by Id, so
		/// two unsaved objects with the same default Id can count as the same link.
		/// </summary>
		public virtual bool IsMeterTypeVersionIncluded
		{
			get
			{

				bool result = false;
				foreach (MeterObject_has_MeterTypeVersion moAs in meterTypeVersion.MeterObject_has_MeterTypeVersions)
				{
					if (moAs.MeterObject.Id == this.Id && moAs.MeterTypeVersion.Id == meterTypeVersion.Id)
					{
						result = true;
						break;
					}
				}
				return result;
			}
			set
			{
				if (value)
				{
					bool isNew = true;

					foreach (MeterObject_has_MeterTypeVersion moAs in meterTypeVersion.MeterObject_has_MeterTypeVersions)
					{
						if (moAs.MeterObject.Id == this.Id && moAs.MeterTypeVersion.Id == meterTypeVersion.Id)
						{
							isNew = false;
							// An existing link is rebound to these exact instances so it does not
							// point at stale copies from another session.
							moAs.MeterObject = this;
							moAs.MeterTypeVersion = meterTypeVersion;
							break;
						}
					}

					if (isNew)
					{
						// The new link is added to both collections so both sides agree before it
						// is saved.
						MeterObject_has_MeterTypeVersion meterObjectAssignement = new MeterObject_has_MeterTypeVersion(this, meterTypeVersion);
						meterTypeVersion.MeterObject_has_MeterTypeVersions.Add(meterObjectAssignement);
						this.MeterObject_has_MeterTypeVersions.Add(meterObjectAssignement);
					}
				}
				else
				{
					// Removal must happen on both sides; the break right after Remove stops the
					// loop before the changed collection is enumerated again.
					foreach (MeterObject_has_MeterTypeVersion moAs in meterTypeVersion.MeterObject_has_MeterTypeVersions)
					{
						if (moAs.MeterObject.Id == this.Id && moAs.MeterTypeVersion.Id == meterTypeVersion.Id)
						{
							meterTypeVersion.MeterObject_has_MeterTypeVersions.Remove(moAs);
							break;
						}
					}

					foreach (MeterObject_has_MeterTypeVersion moAs in this.MeterObject_has_MeterTypeVersions)
					{
						if (moAs.MeterObject.Id == this.Id && moAs.MeterTypeVersion.Id == meterTypeVersion.Id)
						{
							this.MeterObject_has_MeterTypeVersions.Remove(moAs);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Matches by MeterType Id against UniprogMeterType, which must be set or the check throws
		/// once there are any Uniprog objects.
		/// </summary>
		public virtual bool IsUniprogIncluded
		{
			get
			{

				bool result = false;
				if (this.UniprogMeterObjects.Count > 0)
				{
					for (int i = 0; i < this.UniprogMeterObjects.Count; i++)
					{
						if (this.UniprogMeterObjects[i].MeterType.Id == uniprogMeterType.Id)
							result = true;
					}
				}
				return result;
			}
			set
			{
				if (value)
				{
					// Adds only if none exists for the current meter type, so setting true twice
					// does not make duplicates.
					if (getIndexOfUniprogMeterObjectForMeterType() < 0)
					{
						UniprogMeterObject uniprog = new UniprogMeterObject();
						uniprog.MeterType = uniprogMeterType;

						this.AddUniProgMeterObject(uniprog);
					}
				}
				else
				{
					// Matches are collected first because RemoveUniProgMeterObject changes the
					// list that is being enumerated.
					List<UniprogMeterObject> tempUniprogMeterObjects = new List<UniprogMeterObject>();

					foreach (UniprogMeterObject uniprogMeterObject in this.UniprogMeterObjects)
					{
						if (uniprogMeterObject.MeterType.Id == uniprogMeterType.Id)
							tempUniprogMeterObjects.Add(uniprogMeterObject);
					}

					foreach (UniprogMeterObject uniprogMeterObject in tempUniprogMeterObjects)
					{
						RemoveUniProgMeterObject(uniprogMeterObject);
					}

				}
			}
		}

		/// <summary>
		/// Empty when not included. This and the properties below read and write the entry for the
		/// current UniprogMeterType.
		/// </summary>
		public virtual string UniprogParamCode
		{
			get
			{
				string result = string.Empty;

				if (this.IsUniprogIncluded)
				{
					result = uniprogMeterObjects[getIndexOfUniprogMeterObjectForMeterType()].ParamCode;
				}

				return result;
			}
			set
			{
				if (this.IsUniprogIncluded)
				{
					uniprogMeterObjects[getIndexOfUniprogMeterObjectForMeterType()].ParamCode = value;
				}
				else
					throw new Exception("IsIncluded must be set first!");
			}
		}

		public virtual bool IsUniprogWriteOnce
		{
			get
			{
				bool result = false;
				if (this.IsUniprogIncluded)
				{
					result = uniprogMeterObjects[getIndexOfUniprogMeterObjectForMeterType()].WriteOnce;
				}

				return result;
			}
			set
			{
				if (this.IsUniprogIncluded)
				{
					uniprogMeterObjects[getIndexOfUniprogMeterObjectForMeterType()].WriteOnce = value;
				}
				else
					throw new Exception("IsIncluded must be set first!");
			}
		}

		public virtual bool IsUniprogReport
		{
			get
			{
				bool result = false;
				if (this.IsUniprogIncluded)
				{
					result = uniprogMeterObjects[getIndexOfUniprogMeterObjectForMeterType()].Report;
				}

				return result;
			}
			set
			{
				if (this.IsUniprogIncluded)
				{
					uniprogMeterObjects[getIndexOfUniprogMeterObjectForMeterType()].Report = value;
				}
				else
					throw new Exception("IsIncluded must be set first!");
			}
		}

		public virtual bool IsUniprogPreconditionCheck
		{
			get
			{
				bool result = false;
				if (this.IsUniprogIncluded)
				{
					result = uniprogMeterObjects[getIndexOfUniprogMeterObjectForMeterType()].PreconditionCheck;
				}

				return result;
			}
			set
			{
				if (this.IsUniprogIncluded)
				{
					uniprogMeterObjects[getIndexOfUniprogMeterObjectForMeterType()].PreconditionCheck = value;
				}
				else
					throw new Exception("IsIncluded must be set first!");
			}
		}

		public virtual bool IsUniprogProgrammable
		{
			get
			{
				bool result = false;
				if (this.IsUniprogIncluded)
				{
					result = uniprogMeterObjects[getIndexOfUniprogMeterObjectForMeterType()].Programmable;
				}

				return result;
			}
			set
			{
				if (this.IsUniprogIncluded)
				{
					uniprogMeterObjects[getIndexOfUniprogMeterObjectForMeterType()].Programmable = value;
				}
				else
					throw new Exception("IsIncluded must be set first!");
			}
		}

		public virtual int UniprogPriority
		{
			get
			{
				// -1 means there is no Uniprog entry for the current meter type.
				int result = -1;
				if (this.IsUniprogIncluded)
				{
					result = uniprogMeterObjects[getIndexOfUniprogMeterObjectForMeterType()].Priority;
				}

				return result;
			}
			set
			{
				if (this.IsUniprogIncluded)
				{
					uniprogMeterObjects[getIndexOfUniprogMeterObjectForMeterType()].Priority = value;
				}
				else
					throw new Exception("IsIncluded must be set first!");
			}
		}

		#endregion



		/// <summary>
		/// Constructor to instantiate a MeterObject with all required data
		/// </summary>
		/// <param name="code">The code this object will be identified by</param>
		/// <param name="type">This will be used to identify the meter type this is based on to distinguish meter implementation libraries</param>
		/// <param name="format">Format description string (3.5, ASCII, NUM...)</param>
		/// <param name="unit">Unit description string (kWh, kVAh, -...)</param>
		/// <param name="factor1k">1k factor : indicates -1, 0, 1 etc. to make kiloower, only ower, kilokilowatt</param>
		/// <param name="name">The meter object display name</param>
		/// <param name="defaultDescription">The meter object display default description</param>
		public MeterObject(string code,
			string type,
			string format,
			string unit,
			int factor1k,
			string name,
			string defaultDescription) {
			this.defaultDescription = defaultDescription;
			this.code = code;
			this.type = type;
			this.format = format;
			this.unit = unit;
			this.factor1k = factor1k;
			this.name = name;
		}

		/// <summary>
		/// Constructor to simply create a MeterObject
		/// </summary>
		public MeterObject()
			: this("nocode", "notype", "noformat", "nounit", 1, "noname", "nodescription") {
			// Default constructor 
		}

		public virtual string Code {
			get {
				return code;
			}
			set {
				code = value;
			}
		}

		public virtual string ObjectType {
			get {
				return type;
			}
			set {
				type = value;
			}
		}

		public virtual string Format {
			get {
				return format;
			}
			set {
				format = value;
			}
		}

		public virtual string Unit {
			get {
				return unit;
			}
			set {
				unit = value;
			}
		}

		public virtual int Factor1k {
			get {
				return factor1k;
			}
			set {
				factor1k = value;
			}
		}

		public virtual string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		public virtual string DefaultDescription {
			get {
				return defaultDescription;
			}
			set {
				defaultDescription = value;
			}
		}

		public virtual IList<MeterObjectDescription> MeterObjectDescriptions {
			get {
				// Collections are created lazily so Add and Remove work on new objects; NHibernate
				// can swap in its own lists through the setters.
				if (descriptions == null)
					descriptions = new List<MeterObjectDescription>();
				return descriptions;
			}
			set {
				descriptions = value;
			}
		}

		// this ensures bidirection relations!
		public virtual void AddDescription(MeterObjectDescription description) {
			MeterObjectDescriptions.Add(description);
			description.MeterObject = this;
		}

		// this ensures bidirection relations!
		public virtual void RemoveDescription(MeterObjectDescription description) {
			MeterObjectDescriptions.Remove(description);
			description.MeterObject = null;
		}

		public virtual IList<MeterObjectInterval> MeterObjectIntervals {
			get {
				if (intervals == null)
					intervals = new List<MeterObjectInterval>();
				return intervals;
			}
			set {
				intervals = value;
			}
		}

		// this ensures bidirection relations!
		public virtual void AddInterval(MeterObjectInterval interval) {
			MeterObjectIntervals.Add(interval);
			interval.MeterObject = this;
		}

		// this ensures bidirection relations!
		public virtual void RemoveInterval(MeterObjectInterval interval) {
			MeterObjectIntervals.Remove(interval);
			interval.MeterObject = null;
		}

		public virtual IList<MeterAction> MeterActions {
			get {
				if (meterActions == null)
					meterActions = new List<MeterAction>();
				return meterActions;
			}
			set {
				meterActions = value;
			}
		}

		public virtual void AddMeterAction(MeterAction meterAction)
		{
			this.MeterActions.Add(meterAction);
			meterAction.MeterObject = this;
		}

		public virtual void RemoveMeterAction(MeterAction meterAction)
		{
			this.MeterActions.Remove(meterAction);
			meterAction.MeterObject = null;
		}

		public virtual IList<MeterType_has_MeterObject> MeterType_has_MeterObjects {
			get {
				if (meterType_has_MeterObjects == null) {
					meterType_has_MeterObjects = new List<MeterType_has_MeterObject>();
				}
				return meterType_has_MeterObjects;
			}
			set {
				meterType_has_MeterObjects = value;
			}
		}


		public virtual void AddMeterType_has_MeterObject(MeterType_has_MeterObject meterType_has_MeterObject) {
			this.MeterType_has_MeterObjects.Add(meterType_has_MeterObject);
			meterType_has_MeterObject.MeterObject = this;
		}

		public virtual void RemoveMeterType_has_MeterObject(MeterType_has_MeterObject meterType_has_MeterObject) {
			this.MeterType_has_MeterObjects.Remove(meterType_has_MeterObject);
			meterType_has_MeterObject.MeterObject = null;
		}

		public virtual IList<MeterObject_has_MeterTypeVersion> MeterObject_has_MeterTypeVersions
		{
			get
			{
				if (meterObject_has_MeterTypeVersions == null)
				{
					meterObject_has_MeterTypeVersions = new List<MeterObject_has_MeterTypeVersion>();
				}
				return meterObject_has_MeterTypeVersions;
			}
			set
			{
				meterObject_has_MeterTypeVersions = value;
			}
		}


		/// <summary>
		/// Overload with the same name as the MeterType_has_MeterObject method, but it maintains
		/// MeterObject_has_MeterTypeVersions.
		/// </summary>
		public virtual void AddMeterType_has_MeterObject(MeterObject_has_MeterTypeVersion meterObject_has_MeterTypeVersion)
		{
			this.MeterObject_has_MeterTypeVersions.Add(meterObject_has_MeterTypeVersion);
			meterObject_has_MeterTypeVersion.MeterObject = this;
		}

		public virtual void RemoveMeterType_has_MeterObject(MeterObject_has_MeterTypeVersion meterObject_has_MeterTypeVersion)
		{
			this.MeterObject_has_MeterTypeVersions.Remove(meterObject_has_MeterTypeVersion);
			meterObject_has_MeterTypeVersion.MeterObject = null;
		}



		public virtual IList<MeterObjectUnusualFormat> MeterObjectUnusualFormats {
			get {
				if (meterObjectUnusualFormats == null) {
					meterObjectUnusualFormats = new List<MeterObjectUnusualFormat>();
				}
				return meterObjectUnusualFormats;
			}
			set {
				meterObjectUnusualFormats = value;
			}
		}

		public virtual void AddMeterObjectUnusualFormat(MeterObjectUnusualFormat meterObjectUnusualFormat) {
			this.MeterObjectUnusualFormats.Add(meterObjectUnusualFormat);
			meterObjectUnusualFormat.MeterObject = this;
		}

		public virtual void RemoveMeterObjectUnusualFormat(MeterObjectUnusualFormat meterObjectUnusualFormat) {
			this.MeterObjectUnusualFormats.Remove(meterObjectUnusualFormat);
			meterObjectUnusualFormat.MeterObject = null;
		}

		/// <summary>
		/// Retrieve a MeterObjectCategory or create new
		/// </summary>
		public virtual MeterObjectCategory MeterObjectCategory {
			get {
				return meterObjectCategory;
			}
			set {
				// This code makes sure that the control is conserved, and it makes not spare other controls either, NHibernate works automatically in a bidirectional design pattern, there is no issue as long as the same nhibernate session is used, but once this is not the case, the bidirectional behaviour must be enforced manually
				meterObjectCategory = value;
				// A null value only clears this side. The Contains check stops the object from
				// being added twice to the category's list.
				if (meterObjectCategory != null)
					if (!(meterObjectCategory.MeterObjects.Contains(this)))
						meterObjectCategory.MeterObjects.Add(this);
			}
		}


		/// <summary>
		/// Retrieve a MeterFunction or create new
		/// </summary>
		public virtual MeterFunction MeterFunction {
			get {
				return meterFunction;
			}
			set {
				// This code makes sure that the control is conserved, and it makes not spare other controls either, NHibernate works automatically in a bidirectional design pattern, there is no issue as long as the same nhibernate session is used, but once this is not the case, the bidirectional behaviour must be enforced manually
				meterFunction = value;
				if (meterFunction != null)
					if (!(meterFunction.MeterObjects.Contains(this)))
						meterFunction.MeterObjects.Add(this);
			}
		}


		/// <summary>
		/// Retrieve a TypeEnumeration or create new
		/// </summary>
		public virtual TypeEnumeration TypeEnumeration {
			get {
				return typeEnumeration;
			}
			set {
				// This code makes sure that the control is conserved, and it makes not spare other controls either, NHibernate works automatically in a bidirectional design pattern, there is no issue as long as the same nhibernate session is used, but once this is not the case, the bidirectional behaviour must be enforced manually
				typeEnumeration = value;
				if (typeEnumeration != null)
					if (!(typeEnumeration.MeterObjects.Contains(this)))
						typeEnumeration.MeterObjects.Add(this);
			}
		}

		/// <summary>
		/// Returns the description in the given language, or the default description if none exists
		/// </summary>
		/// <param name="language"></param>
		public virtual string GetDescription(string language)
		{
			// The first description whose language matches wins, even if its text is null, in
			// which case DefaultDescription is used. No match also falls back.
			string description = null;
			foreach (MeterObjectDescription meterObjectDescription in this.MeterObjectDescriptions) {
				if (meterObjectDescription.Language == language) {
					description = meterObjectDescription.Description;
					break;
				}
			}
			if (description == null) {
				description = DefaultDescription;
			}

			return description;
		}

		public virtual string GetName(string language)
		{
			string result = null;
			foreach (MeterObjectDescription meterObjectDescription in this.MeterObjectDescriptions)
			{
				if (meterObjectDescription.Language == language)
				{
					result = meterObjectDescription.Name;
					break;
				}
			}
			// Unlike GetDescription, an empty translated name also falls back to Name.
			if (string.IsNullOrEmpty(result))
			{
				result = Name;
			}

			return result;
		}
	}
}
