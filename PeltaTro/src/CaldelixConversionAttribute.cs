/*
 * Two property-only attributes carry metadata. CaldelixConversionAttribute holds up to four field
 * names and a CaldelixTypeV3 value, and exposes the field names through NbField and a
 * bounds-checked indexer. CaldelixConversionReverseBooleanAttribute holds three objects:
 * TrueValue, FalseValue and NoValue.
 */
using System;
using System.Linq;

namespace PeltaTro {

	[AttributeUsage(AttributeTargets.Property)]
	public class CaldelixConversionAttribute : Attribute {

		/// <summary>
		/// Leaves the list empty, so NbField is 0 and the indexer returns null for any key.
		/// </summary>
		public CaldelixConversionAttribute( ) {
			CaldelixField1 = null;
			CaldelixField2 = null;
			CaldelixField3 = null;
			CaldelixField4 = null;
			CaldelixTypeV3 = null;
		}

		public CaldelixConversionAttribute(string caldelixField1, string caldelixField2 = null, string caldelixField3 = null, string caldelixField4 = null, string caldelixTypeV3 = null ) {
			CaldelixField1 = caldelixField1;
			CaldelixField2 = caldelixField2;
			CaldelixField3 = caldelixField3;
			CaldelixField4 = caldelixField4;
			CaldelixTypeV3 = caldelixTypeV3;

			// caldelixField1 is added even when it is null, while the later ones are added only when
			// non-null, so NbField is at least 1 here.
			arCaldelixField.Add(caldelixField1);
			// Example: ("A", null, "C") stores ["A", "C"], so NbField is 2 and this[1] is "C", not
			// CaldelixField2.
			if ( caldelixField2 != null ) {
				arCaldelixField.Add(caldelixField2);
			}
			if ( caldelixField3 != null ) {
				arCaldelixField.Add(caldelixField3);
			}
			if ( caldelixField4 != null ) {
				arCaldelixField.Add(caldelixField4);
			}
		}


		public virtual string CaldelixField1{get; set;}
		public virtual string CaldelixField2{get; set;}
		public virtual string CaldelixField3{get; set;}
		public virtual string CaldelixField4{get; set;}
		public virtual string CaldelixTypeV3 { get; set; }

		public virtual int NbField {
			get { return arCaldelixField.Count; }
		}

		/// <summary>
		/// Returns null for a negative or too-large key instead of throwing.
		/// </summary>
		public string this[int key] {
			get {
				if ( key < 0 || key >= arCaldelixField.Count ) {
					return null;
				}
				return arCaldelixField[key];
			}
		}

		/// <summary>
		/// Filled only by the constructor, so setting the CaldelixField properties later does not
		/// change NbField or the indexer; CaldelixTypeV3 is never added to it.
		/// </summary>
		private System.Collections.Generic.List<string> arCaldelixField = new System.Collections.Generic.List<string>();
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class CaldelixConversionReverseBooleanAttribute : Attribute {
		/// <summary>
		/// Sets all three values to empty strings, whereas the other constructor leaves NoValue
		/// null when it is omitted.
		/// </summary>
		public CaldelixConversionReverseBooleanAttribute() {
			TrueValue = "";
			FalseValue = "";
			NoValue = "";
		}

		public CaldelixConversionReverseBooleanAttribute( object trueValue, object falseValue, object noValue = null ) {
			TrueValue = trueValue;
			FalseValue = falseValue;
			NoValue = noValue;
		}

		public virtual object TrueValue {get; set;}

		public virtual object FalseValue {get; set;}

		public virtual object NoValue {get; set;}
	}
}
