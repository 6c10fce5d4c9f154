using System;
using System.Collections;
using System.Collections.Generic;

using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business {

	/// <summary>
	/// Name is taken as given; ToString throws if Name is null, and only the parameterless
	/// constructor makes sure it starts as an empty string.
	/// </summary>
	public class MeterActionType : SimpleDomainObject<int> {

		/// <summary>
		/// Constructor to instantiate a new MeterAction type
		/// </summary>
		/// <param name="name">name of the action type (READ, READONCE...)</param>
		/// <param name="accessType">access type (WDA, PMD...)</param>
		public MeterActionType(string name, string accessType) {
			this.name = name;
			this.accessType = accessType;
		}

		public MeterActionType()
			: this(String.Empty, String.Empty) {
			// Default constructor 
		}

		/// <summary>
		/// action type name
		/// </summary>
		private string name;
		public virtual string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		/// <summary>
		/// action type access type (WDA, PMD...)
		/// </summary>
		private string accessType;
		public virtual string AccessType {
			get {
				return accessType;
			}
			set {
				accessType = value;
			}
		}



		private IList<MeterAction> meterActions;
		/// <summary>
		/// Created on first access so Add and Remove never see a null list; NHibernate can replace
		/// it through the setter.
		/// </summary>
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
			// Sets both sides of the link; only setting the list would leave the action pointing
			// at its old type in memory.
			meterAction.MeterActionType = this;
		}

		public virtual void RemoveMeterAction(MeterAction meterAction)
		{
			this.MeterActions.Remove(meterAction);
			// Removes the back-reference even if the action was not in this list.
			meterAction.MeterActionType = null;
		}

		public override string ToString() {
			return this.Name.ToString();
		}
	}
}
