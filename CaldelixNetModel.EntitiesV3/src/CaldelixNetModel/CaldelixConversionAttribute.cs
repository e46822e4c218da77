/*
 * Attribute that tags a property with up to four legacy field names plus an optional type tag,
 * keeping the non-null names in a list that NbField and the indexer read. Only the parameterised
 * constructor fills that list; setting the CaldelixField properties afterwards leaves it
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaTro
{
    /// <summary>
    /// parametre 1 représente b1
    /// Parametre 2,3 et 4 sont les variables additionnelles éventuelles pour le convertir
    /// Attention 3 maximum plus le premier car sinon il y a surcharge dans les types de classes recus
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CaldelixConversionAttribute : Attribute
    {

        /// <summary>
        /// Field names in constructor order; the first is added even when null, later ones only
        /// when non-null.
        /// </summary>
        List<string> arCaldelixField = new List<string>();

        #region Public properties


        public virtual string CaldelixField1
        {
            get;set;
        }
        
        public virtual string CaldelixField2
        {
            get;set;
        }
        
        public virtual string CaldelixField3
        {
            get;set;
        }
        
        public virtual string CaldelixField4
        {
            get;set;
        }
        
        public virtual string CaldelixTypeV3
        {
            get;set;
        }

        public virtual int NbField
        {
            get
            {
                return arCaldelixField.Count;
            }
        }

        public string this[int key]
        {
            get
            {
                // Out-of-range keys, including any key when the list is empty, give null instead
                // of throwing.
                if (key < 0 || key >= arCaldelixField.Count)
                    return null;
                else
                    return arCaldelixField[key];
            }
        }
        #endregion //Public properties
        /// <summary>
        /// Leaves the list empty, so NbField is 0 and every index gives null.
        /// </summary>
        public CaldelixConversionAttribute()
        {
            CaldelixField1 = null;
            CaldelixField2 = null;
            CaldelixField3 = null;
            CaldelixField4 = null;
            CaldelixTypeV3 = null;
        }

        public CaldelixConversionAttribute(string caldelixField1, string caldelixField2 = null, string caldelixField3 = null, string caldelixField4 = null, string caldelixTypeV3 = null)
        {
            CaldelixField1 = caldelixField1;
            CaldelixField2 = caldelixField2;
            CaldelixField3 = caldelixField3;
            CaldelixField4 = caldelixField4;
            CaldelixTypeV3 = caldelixTypeV3;
            arCaldelixField.Add(caldelixField1);

            // Null gaps are skipped, so indexes shift: ("a", null, "c") yields a list of two, with
            // this[1] being "c".
            if (caldelixField2 != null)
                arCaldelixField.Add(caldelixField2);
            if (caldelixField3 != null)
                arCaldelixField.Add(caldelixField3);
            if (caldelixField4 != null)
                arCaldelixField.Add(caldelixField4);
        }
    }
}
