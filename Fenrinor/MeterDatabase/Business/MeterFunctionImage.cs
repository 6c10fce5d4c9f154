/*
 * A named image kept as raw bytes with an integer default flag and a list of MeterFunction entries
 * that use it. AddMeterFunction and RemoveMeterFunction keep both sides of that link in step by
 * also setting each function's MeterFunctionImage.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.MeterDatabase.Business {

	public class MeterFunctionImage : SimpleDomainObject<int> {

		/// <summary>
		/// Constructor to instantiate a new MeterFunctionImage
		/// </summary>
		/// <param name="Name">MeterFunction image name</param>
		/// <param name="Image">MeterFunctionImage</param>
		/// <param name="isDefault">default flag</param>
		public MeterFunctionImage(string Name, byte[] Image, int isDefault) {
			name = Name;
			image = Image;
			this.isDefault = isDefault;
		}

		/// <summary>
		/// Leaves Image null and IsDefault 0, so readers of Image must handle null.
		/// </summary>
		public MeterFunctionImage()
			: this(String.Empty, null, 0) {
			// Default constructor 
		}

		private string name;
		public virtual string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		private byte[] image;
		public virtual byte[] Image {
			get {
				return image;
			}
			set {
				image = value;
			}
		}

		private int isDefault;
		public virtual int IsDefault {
			get {
				return isDefault;
			}
			set {
				isDefault = value;
			}
		}

		private IList<MeterFunction> meterFunctions;
		public virtual IList<MeterFunction> MeterFunctions {
			get {
				// Created on first read so adding needs no null check; a list passed to the setter
				// replaces it.
				if (meterFunctions == null)
					meterFunctions = new List<MeterFunction>();
				return meterFunctions;
			}
			set {
				meterFunctions = value;
			}
		}

		public virtual void AddMeterFunction(MeterFunction meterFunction)
		{
			this.MeterFunctions.Add(meterFunction);
			meterFunction.MeterFunctionImage = this;
		}

		public virtual void RemoveMeterFunction(MeterFunction meterFunction)
		{
			// The back-reference is cleared even when the function was not in the list.
			this.MeterFunctions.Remove(meterFunction);
			meterFunction.MeterFunctionImage = null;
		}
	}
}
