/*
 * Builds a native record of type W from a .NET object of type T by reflection.
 * ConversionNetToCaldelix first has NewRecord allocate the record with its nested structures and
 * fixed-size arrays already sized. FillRecord then walks the properties of T that carry a
 * CaldelixConversionAttribute and writes each one into the record field the attribute names,
 * recursing into nested classes and list items. ToFieldType adapts each converted value to the
 * exact type of its field before it is set. Any exception is logged and gives default(W).
 */
using PeltaTro;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace CaldelixNetLib.Converter
{
    /// <summary>
    /// Entry point of the Net > Caldelix conversion called by CaldelixHelper.ConversionNetToCaldelix:
    /// walks the properties carrying CaldelixConversionAttribute, as ConversionCaldelixToNet does
    /// the other way, and writes each named record field with the converters of this class.
    /// </summary>
    internal sealed partial class CaldelixConversionReverse<T, W>
    {
        /// <summary>
        /// The record stays boxed as object from creation to the final cast, so that every
        /// FieldInfo.SetValue made by FillRecord lands on this one instance rather than on a copy.
        /// </summary>
        public W ConversionNetToCaldelix(T netData)
        {
            try
            {
                object res = NewRecord(typeof(W));
                FillRecord(typeof(T), netData, res);
                return (W)res;
            }
            catch (Exception e)
            {
                Logger?.Error("Erreur sur ConversionNetToCaldelix", e);
                // The partly filled record is dropped on failure, so the caller never receives
                // half a conversion: a struct record comes back as all zeros.
                return default(W);
            }
        }

        /// <summary>
        /// A boxed record whose fixed-size arrays are allocated to their SizeConst, so that a field
        /// left unset is written as zeros.
        /// </summary>
        private static object NewRecord(Type recordType)
        {
            // Activator gives the record with default fields, and array fields start as null
            // references, which is why the loop below must allocate them.
            object rec = Activator.CreateInstance(recordType);
            foreach (FieldInfo f in recordType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (f.FieldType.IsArray)
                {
                    // The array length comes from the field's MarshalAs SizeConst, and a field
                    // without that attribute gets an empty array. For example, a char field marked
                    // SizeConst = 32 gets 32 '\0' characters.
                    MarshalAsAttribute m = f.GetCustomAttributes(typeof(MarshalAsAttribute), false).Cast<MarshalAsAttribute>().SingleOrDefault();
                    Array a = Array.CreateInstance(f.FieldType.GetElementType(), m?.SizeConst ?? 0);
                    // Struct elements are records in their own right, so each one is built
                    // recursively with its own arrays sized. Primitive elements keep their zero
                    // defaults.
                    if (f.FieldType.GetElementType().IsValueType && !f.FieldType.GetElementType().IsPrimitive)
                        for (int i = 0; i < a.Length; i++)
                            a.SetValue(NewRecord(f.FieldType.GetElementType()), i);
                    // SetValue on a boxed struct changes the boxed value itself, so the allocation
                    // persists in rec.
                    f.SetValue(rec, a);
                }
                else if (f.FieldType.IsValueType && !f.FieldType.IsPrimitive && !f.FieldType.IsEnum)
                {
                    // Enums are value types but have no fields to allocate, so they are excluded
                    // and keep their zero value.
                    f.SetValue(rec, NewRecord(f.FieldType));
                }
            }
            return rec;
        }

        private void FillRecord(Type netType, object netData, object record)
        {
            // Only the public properties of the .NET type are visited. A property without the
            // attribute, or whose attribute names no first field, leaves its record field as
            // NewRecord made it.
            foreach (PropertyInfo pi in netType.GetProperties())
            {
                CaldelixConversionAttribute convAttr = pi.GetCustomAttributes(typeof(CaldelixConversionAttribute), false).Cast<CaldelixConversionAttribute>().SingleOrDefault();
                if (convAttr == null || convAttr.CaldelixField1 == null)
                    continue;

                Type pType = pi.PropertyType;
                // Value types and strings are converted one record field at a time by
                // ConvertDataSimple.
                if (pType.IsValueType || pType == typeof(string))
                {
                    // A DateTime may spread over several record fields (date and time): each one
                    // is converted on its own.
                    for (int n = 0; n < convAttr.NbField; n++)
                    {
                        // The attribute's indexer gives the n-th field name. A name that matches
                        // no public field of the record is skipped rather than failing the
                        // conversion.
                        FieldInfo fi = record.GetType().GetField(convAttr[n]);
                        if (fi == null)
                            continue;
                        // A value-type property is never written into an array field, while a
                        // string property may be; ToFieldType turns its char array into bytes when
                        // the field needs them.
                        object value = fi.FieldType.IsArray && pType != typeof(string)
                            ? null
                            : ConvertDataSimple(pi, netData, fi, convAttr);
                        // A null from the converter means nothing to write, so the field keeps its
                        // zeros.
                        if (value != null)
                            fi.SetValue(record, ToFieldType(value, fi.FieldType));
                    }
                    continue;
                }

                // Every other property kind is written only into the first field the attribute
                // names.
                FieldInfo field = record.GetType().GetField(convAttr.CaldelixField1);
                if (field == null)
                    continue;
                if (pType == typeof(char[]) || pType == typeof(byte[]))
                {
                    MaxLengthAttribute maxlength = pi.GetCustomAttributes(typeof(MaxLengthAttribute), false).Cast<MaxLengthAttribute>().SingleOrDefault();
                    // The array length is the property's MaxLength when it has one, otherwise the
                    // length of the array NewRecord allocated for the field, otherwise 0.
                    int length = maxlength?.Length ?? ((Array)field.GetValue(record))?.Length ?? 0;
                    field.SetValue(record, ConvertTypeArrayCharByte(pi, netData, field, length));
                }
                else if (pType.IsClass && !pType.IsGenericType)
                {
                    // A null sub-object leaves the nested record as NewRecord built it.
                    object sub = pi.GetValue(netData);
                    if (sub == null)
                        continue;
                    // For a struct field, GetValue returns a boxed copy. The copy is filled and
                    // then written back by the SetValue below; without that write-back the changes
                    // would be lost.
                    object subRecord = field.GetValue(record) ?? NewRecord(field.FieldType);
                    FillRecord(pType, sub, subRecord);
                    field.SetValue(record, subRecord);
                }
                else if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>) && field.FieldType.IsArray)
                {
                    // Both the list and the target array must exist: a null on either side writes
                    // nothing.
                    IList list = (IList)pi.GetValue(netData);
                    Array target = (Array)field.GetValue(record);
                    if (list == null || target == null)
                        continue;
                    Type elementType = pType.GetGenericArguments()[0];
                    // Only the overlap is written. For example, a list of 5 items into a 3-slot
                    // array writes indexes 0 to 2, and 3 items into 5 slots leave slots 3 and 4 at
                    // zero.
                    for (int idx = 0; idx < list.Count && idx < target.Length; idx++)
                    {
                        if (elementType.IsValueType || elementType == typeof(string))
                        {
                            // The item index is passed so the converter works on that list item;
                            // the result is adapted to the array's element type.
                            object value = ConvertDataSimple(pi, netData, field, convAttr, idx);
                            if (value != null)
                                target.SetValue(ToFieldType(value, field.FieldType.GetElementType()), idx);
                        }
                        else if (list[idx] != null)
                        {
                            // As for a nested field, the boxed element is filled and must be
                            // stored back into the array.
                            object subRecord = target.GetValue(idx) ?? NewRecord(field.FieldType.GetElementType());
                            FillRecord(elementType, list[idx], subRecord);
                            target.SetValue(subRecord, idx);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The converters give the value in the property's own type (a ushort, an int...); the
        /// record field may be of another integer or char type.
        /// </summary>
        private static object ToFieldType(object value, Type fieldType)
        {
            // Null, or a value already of the field's type, is returned unchanged.
            if (value == null || fieldType.IsInstanceOfType(value))
                return value;
            // A char array becomes a byte array one character at a time, and each cast keeps only
            // the low 8 bits of the character. Any other array field receives the char array as it
            // is.
            if (fieldType.IsArray && value is char[] chars)
            {
                if (fieldType == typeof(byte[]))
                    return chars.Select(c => (byte)c).ToArray();
                return value;
            }
            // Enum.ToObject maps an integral value onto the field's enum type.
            if (fieldType.IsEnum)
                return Enum.ToObject(fieldType, value);
            // An enum value going into a non-enum field is first reduced to its underlying
            // integer.
            if (value is Enum)
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            // Booleans are written as 1 or 0, so a bool property can fill an integer field.
            if (value is bool b)
                value = b ? 1 : 0;
            if (value is char ch)
                value = (int)ch;
            // Floating-point and decimal values, and values that are not IConvertible, go through
            // Convert.ChangeType. That call rounds instead of truncating and throws when the value
            // is out of range.
            if (value is float || value is double || value is decimal || !(value is IConvertible))
                return Convert.ChangeType(value, fieldType);
            // Integers are widened to long and then cut to the field's width without overflow
            // checks. For example, an int 300 into a byte field gives 44, and -1 into a ushort
            // gives 65535. A ulong above long.MaxValue makes Convert.ToInt64 throw.
            long l = Convert.ToInt64(value);
            switch (Type.GetTypeCode(fieldType))
            {
                case TypeCode.Char: return unchecked((char)l);
                case TypeCode.Byte: return unchecked((byte)l);
                case TypeCode.SByte: return unchecked((sbyte)l);
                case TypeCode.Int16: return unchecked((short)l);
                case TypeCode.UInt16: return unchecked((ushort)l);
                case TypeCode.Int32: return unchecked((int)l);
                case TypeCode.UInt32: return unchecked((uint)l);
                case TypeCode.UInt64: return unchecked((ulong)l);
                case TypeCode.Int64: return l;
            }
            // Any other field type, such as bool or string, goes through Convert.ChangeType on the
            // normalised value.
            return Convert.ChangeType(value, fieldType);
        }
    }
}
