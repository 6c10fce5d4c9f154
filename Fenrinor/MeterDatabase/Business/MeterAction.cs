using System;

using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business {
	/// <summary>
	/// Links a meter object to an action type and the password used for that action. The setters
	/// set only this side; the Add and Remove methods on MeterObject and MeterActionType keep their
	/// lists in step.
	/// </summary>
	public class MeterAction : SimpleDomainObject<int> {

		/// <summary>
		/// password used for this action
		/// </summary>
		private MeterObjectPassword meterObjectPassword;
		public virtual MeterObjectPassword MeterObjectPassword {
			get {
				return meterObjectPassword;
			}
			set {
				meterObjectPassword = value;
			}
		}

		/// <summary>
		/// reference to an action type
		/// </summary>
		private MeterActionType meterActionType;
		public virtual MeterActionType MeterActionType {
			get {
				return meterActionType;
			}
			set {
				meterActionType = value;
			}
		}

		/// <summary>
		/// the meter object to wich this entry belongs to
		/// </summary>
		private MeterObject meterObject;
		public virtual MeterObject MeterObject {
			get {
				return meterObject;
			}
			set {
				meterObject = value;
			}
		}

		/// <summary>
		/// Constructor to instantiate a new MeterAction
		/// </summary>
		/// <param name="meterObjectPassword">PasswordUsed</param>
		/// <param name="meterActionType">Action</param>
		/// <param name="meterObject">meter object for which the entry is made</param>
		public MeterAction(MeterObjectPassword meterObjectPassword, MeterActionType meterActionType, MeterObject meterObject) {
			this.meterObjectPassword = meterObjectPassword;
			this.meterActionType = meterActionType;
			this.meterObject = meterObject;
		}

		/// <summary>
		/// All references start as null; the caller or the owner's Add method sets them.
		/// </summary>
		public MeterAction()
			: this(null, null, null) {
			// Default constructor 
		}
	}
}
