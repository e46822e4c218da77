/*
 * Turns the property values of a .NET object into the values stored in the fields of a
 * fixed-layout record struct W. ConvertDataSimple picks a converter from the property's type, or
 * from the first generic argument of a list property when idx is 0 or more. Each converter reads
 * the property from netData, or the list element at idx, and returns a boxed value shaped for the
 * target FieldInfo. When idx is 0 or more, that target is the field's array element type. Dates
 * and decimals are picked first by the attribute's CaldelixTypeV3 code and then by the field type,
 * while char and byte arrays go through ConvertTypeArrayCharByte. The only shared state is the
 * static logger.
 */
using CaldelixNetLib;
using CalbeVo.Diagnostic;
using PeltaTro;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace CaldelixNetLib.Converter
{
    internal sealed partial class CaldelixConversionReverse<T, W> where T : class, new() where W : struct
    {
        /// <summary>
        /// Read once from CaldelixNetManager.Logger when the type is first used;
        /// ConvertDataValueType calls it through ?. so a null logger simply means nothing is
        /// logged.
        /// </summary>
        private static readonly ILogManager Logger = CaldelixNetManager.Logger;

        /// <summary>
        /// Order of tests matters: bool? must be matched before the IsValueType catch-all, and
        /// enums, DateTime and decimal are value types too, so they must come first. A reference
        /// type other than string matches no branch and yields null. An idx of -1 means a single
        /// property, not a list element.
        /// </summary>
        private object? ConvertDataSimple(PropertyInfo pi, object? netData, FieldInfo fi, CaldelixConversionAttribute convAttr, int idx = -1)
        {
            object? obj = null;
            // For a list property such as List<decimal>, the element type decimal drives the
            // dispatch.
            Type type = ((idx >= 0) ? pi.PropertyType.GetGenericArguments()[0] : pi.PropertyType);
            if (type == typeof(string))
            {
                obj = ConvertDataString(pi, netData, idx);
            }
            else if (type == typeof(bool))
            {
                obj = ConvertDataBoolean(pi, netData, fi, idx);
            }
            else if (type == typeof(bool?))
            {
                obj = ConvertDataBooleanNullable(pi, netData, fi, idx);
            }
            else if (type == typeof(DateTime))
            {
                obj = ConvertDataDateTime(pi, netData, fi, convAttr, idx);
            }
            else if (type == typeof(decimal))
            {
                obj = ConvertDataDecimal(pi, netData, fi, convAttr, idx);
            }
            else if (type.IsEnum)
            {
                obj = ConvertDataEnum(pi, netData, fi, convAttr, idx);
            }
            else if (type.IsValueType)
            {
                obj = ConvertDataValueType(pi, netData, idx);
            }
            return obj;
        }

        /// <summary>
        /// Builds an array of the field's char or byte array type with the caller's length, filled
        /// from a char[] or byte[] property. When the two kinds differ, it converts between them
        /// with ASCII.
        /// </summary>
        private object? ConvertTypeArrayCharByte(PropertyInfo pi, object? netData, FieldInfo fi, int length, int idx = -1)
        {
            // With idx of 0 or more the field is an array of arrays, so its element type (for
            // example char[]) is the array to build; otherwise the field type itself is.
            Type elementType = ((idx >= 0) ? fi.FieldType.GetElementType() : fi.FieldType);
            Type propType = ((idx >= 0) ? pi.PropertyType.GetGenericArguments()[0] : pi.PropertyType);
            // Activator.CreateInstance on an array type with one int argument makes an array of
            // that length. For example char[] with 10 gives ten '\0'.
            Array result = (Array)Activator.CreateInstance(elementType, length);
            Array? source = null;
            if (idx == -1)
            {
                source = (Array?)pi.GetValue(netData);
            }
            else
            {
                System.Collections.IList? list = (System.Collections.IList?)pi.GetValue(netData);
                source = (Array?)list[idx];
            }
            // A null property or list element is replaced by a zero-filled array, so the copy
            // below writes zeros instead of failing.
            if (source == null)
            {
                source = (Array)Activator.CreateInstance(elementType, length);
            }
            // Types are compared by Type.Name ("Char[]", "Byte[]"). For the same kind, length
            // elements are copied, so the source must hold at least length elements or Array.Copy
            // throws ArgumentException.
            if ((propType.Name == "Char[]" && elementType.Name == "Char[]") || (propType.Name == "Byte[]" && elementType.Name == "Byte[]"))
            {
                Array.Copy(source, result, length);
            }
            else if (propType.Name == "Byte[]" && elementType.Name == "Char[]")
            {
                // In the mixed cases the result is replaced by the encoder's output, whose length
                // follows the source array, not length. ASCII turns bytes above 0x7F into '?'.
                result = System.Text.Encoding.ASCII.GetChars((byte[])source);
            }
            else if (propType.Name == "Char[]" && elementType.Name == "Byte[]")
            {
                result = System.Text.Encoding.ASCII.GetBytes((char[])source);
            }
            // A property or field kind other than char[] or byte[] leaves the zero-filled array of
            // the field type as the result.
            return result;
        }

        /// <summary>
        /// Produces a fixed-size, '\0'-padded char buffer sized by the property's MaxLength.
        /// CaldelixHelper.GetString cuts at the first '\0', so the padding reads back as the
        /// original text.
        /// </summary>
        private char[] ConvertDataString(PropertyInfo pi, object? netData, int idx)
        {
            MaxLengthAttribute maxLengthAttribute = (from c in pi.GetCustomAttributes(typeof(MaxLengthAttribute), inherit: false).Cast<MaxLengthAttribute>()
                                                     select c).SingleOrDefault();
            // The property must carry MaxLength; otherwise SingleOrDefault gives null and this
            // line throws NullReferenceException.
            char[] array = new char[maxLengthAttribute.Length];
            // For a list element (idx of zero or more) the element at idx is read.
            {
                object? value = (idx == -1) ? pi.GetValue(netData) : ((System.Collections.IList?)pi.GetValue(netData))?[idx];
                // A null value leaves the buffer all '\0'.
                if (value != null)
                {
                    string text = value.ToString();
                    // Longer text is truncated and shorter text is padded. With MaxLength 5,
                    // "ABCDEFG" gives "ABCDE" and "AB" gives A, B and three '\0'.
                    if (text.Length > maxLengthAttribute.Length)
                    {
                        Array.Copy(text.ToArray(), array, maxLengthAttribute.Length);
                    }
                    else
                    {
                        Array.Copy(text.ToArray(), array, text.Length);
                    }
                }
            }
            return array;
        }

        /// <summary>
        /// Maps a bool property onto a char, byte, Int32 or Boolean field. The values come either
        /// from the reverse boolean attribute or from fixed defaults. Any other field type throws.
        /// </summary>
        private object ConvertDataBoolean(PropertyInfo pi, object? netData, FieldInfo fi, int idx)
        {
            CaldelixConversionReverseBooleanAttribute caldelixConversionReverseBooleanAttribute = (from c in pi.GetCustomAttributes(typeof(CaldelixConversionReverseBooleanAttribute), inherit: false).Cast<CaldelixConversionReverseBooleanAttribute>()
                                                                                         select c).SingleOrDefault();
            // A null property or list element counts as false.
            bool boolValue = (idx == -1) ? ((bool?)pi.GetValue(netData) ?? false) : ((bool?)((System.Collections.IList?)pi.GetValue(netData))?[idx] ?? false);
            Type fieldType = ((idx >= 0) ? fi.FieldType.GetElementType() : fi.FieldType);
            if (caldelixConversionReverseBooleanAttribute != null)
            {
                _ = Activator.CreateInstance(fieldType);
                string name = fieldType.Name;
                switch (name)
                {
                    case "Char":
                        {
                            // With the attribute, a char field takes the first character of
                            // TrueValue, for example "Y" gives 'Y'. A false value takes the first
                            // character of FalseValue, or a space when FalseValue is empty.
                            char c = ' ';
                            if (boolValue)
                            {
                                c = caldelixConversionReverseBooleanAttribute.TrueValue.ToString()[0];
                            }
                            else if (!string.IsNullOrEmpty((string?)caldelixConversionReverseBooleanAttribute.FalseValue))
                            {
                                c = caldelixConversionReverseBooleanAttribute.FalseValue.ToString()[0];
                            }
                            return c;
                        }
                    case "Byte":
                        if (boolValue)
                        {
                            // TrueValue and FalseValue text must parse as a byte here. For example
                            // "1" gives 1; text that is not numeric throws FormatException and a
                            // value above 255 throws OverflowException.
                            return byte.Parse(caldelixConversionReverseBooleanAttribute.TrueValue.ToString());
                        }
                        if (caldelixConversionReverseBooleanAttribute.FalseValue != null && !string.IsNullOrEmpty(caldelixConversionReverseBooleanAttribute.FalseValue.ToString()))
                        {
                            return byte.Parse(caldelixConversionReverseBooleanAttribute.FalseValue.ToString());
                        }
                        // A false value with an empty or null FalseValue writes 0.
                        return (byte)0;
                    case "int":
                    case "Int32":
                        if (boolValue)
                        {
                            return int.Parse(caldelixConversionReverseBooleanAttribute.TrueValue.ToString());
                        }
                        if (caldelixConversionReverseBooleanAttribute.FalseValue != null && !string.IsNullOrEmpty(caldelixConversionReverseBooleanAttribute.FalseValue.ToString()))
                        {
                            return int.Parse(caldelixConversionReverseBooleanAttribute.FalseValue.ToString());
                        }
                        return 0;
                    // With the attribute, a Boolean field receives a boxed byte, 1 or 0, rather
                    // than a bool.
                    case "Boolean":
                        {
                            byte b = 0;
                            if (boolValue)
                            {
                                b = 1;
                            }
                            return b;
                        }
                }
                throw new Exception("Type boolean incompatible: " + fi.FieldType.Name);
            }
            string typeName = fieldType.Name;
            switch (typeName)
            {
                case "Char":
                    {
                        // Without the attribute, a char field gets 'O' for true and 'N' for false.
                        char c = 'O';
                        if (!boolValue)
                        {
                            c = 'N';
                        }
                        return c;
                    }
                case "Byte":
                    {
                        byte b = 0;
                        if (boolValue)
                        {
                            b = 1;
                        }
                        return b;
                    }
                case "int":
                case "Int32":
                    if (boolValue)
                    {
                        return 1;
                    }
                    return 0;
                case "Boolean":
                    // Without the attribute, a Boolean field gets the value unchanged.
                    return boolValue;
            }
            throw new Exception("Type boolean incompatible: " + fi.FieldType.Name);
        }

        /// <summary>
        /// Three-state conversion of a bool? property. Only a byte field is accepted; any other
        /// field type throws.
        /// </summary>
        private object? ConvertDataBooleanNullable(PropertyInfo pi, object? netData, FieldInfo fi, int idx)
        {
            CaldelixConversionReverseBooleanAttribute caldelixConversionReverseBooleanAttribute = (from c in pi.GetCustomAttributes(typeof(CaldelixConversionReverseBooleanAttribute), inherit: false).Cast<CaldelixConversionReverseBooleanAttribute>()
                                                                                         select c).SingleOrDefault();
            // No default is applied here, so a null value stays distinct from false.
            bool? boolValue = (idx == -1) ? (bool?)pi.GetValue(netData) : (bool?)((System.Collections.IList?)pi.GetValue(netData))?[idx];
            Type fieldType = ((idx >= 0) ? fi.FieldType.GetElementType() : fi.FieldType);
            if (caldelixConversionReverseBooleanAttribute != null)
            {
                _ = Activator.CreateInstance(fieldType);
                string name = fieldType.Name;
                // With the attribute, NoValue, TrueValue and FalseValue must all parse as bytes. A
                // null NoValue throws when the value is null.
                if (name != null && name == "Byte")
                {
                    if (!boolValue.HasValue)
                    {
                        return byte.Parse(caldelixConversionReverseBooleanAttribute.NoValue.ToString());
                    }
                    if (boolValue.Value)
                    {
                        return byte.Parse(caldelixConversionReverseBooleanAttribute.TrueValue.ToString());
                    }
                    return byte.Parse(caldelixConversionReverseBooleanAttribute.FalseValue.ToString());
                }
                throw new Exception("Type boolean? incompatible: " + fi.FieldType.Name);
            }
            string typeName = fieldType.Name;
            if (typeName != null && typeName == "Byte")
            {
                // Without the attribute the fixed encoding is null to 0, true to 1 and false to 2.
                if (!boolValue.HasValue)
                {
                    return (byte)0;
                }
                if (boolValue.Value)
                {
                    return (byte)1;
                }
                return (byte)2;
            }
            throw new Exception("Type boolean incompatible: " + fi.FieldType.Name);
        }

        /// <summary>
        /// Stores a decimal as an integer scaled by 100, with the cast truncating toward zero. For
        /// example 12.345 becomes 1234.5 and then 1234, while -3.456 becomes -345.
        /// </summary>
        private object? ConvertDataDecimal(PropertyInfo pi, object? netData, FieldInfo fi, CaldelixConversionAttribute convAttr, int idx)
        {
            object? obj = null;
            decimal amount = default(decimal);
            Type type = ((idx >= 0) ? fi.FieldType.GetElementType() : fi.FieldType);
            // The CaldelixTypeV3 code takes precedence over the field type. JTAUX and JCOEF give a
            // non-negative uint, JMONT gives a signed int.
            switch (convAttr.CaldelixTypeV3)
            {
                case "JTAUX":
                case "JCOEF":
                    if (idx == -1)
                    {
                        // A null single property is written as 0.
                        amount = (decimal?)pi.GetValue(netData) ?? 0m;
                    }
                    else
                    {
                        System.Collections.IList? list = (System.Collections.IList?)pi.GetValue(netData);
                        // A list element is unboxed directly, so a null element throws instead of
                        // becoming 0.
                        amount = (decimal)list[idx];
                    }
                    // The check bounds amount itself, not amount*100. A value above 42949672.95 passes this
                    // check but overflows the uint cast; in an unchecked context it wraps
                    // silently.
                    if (amount > 4294967295m || amount < 0m)
                    {
                        throw new ArgumentOutOfRangeException(pi.Name);
                    }
                    obj = (uint)(amount * 100m);
                    return obj;
                case "JMONT":
                    if (idx == -1)
                    {
                        amount = (decimal?)pi.GetValue(netData) ?? 0m;
                    }
                    else
                    {
                        System.Collections.IList? list = (System.Collections.IList?)pi.GetValue(netData);
                        amount = (decimal)list[idx];
                    }
                    // JMONT accepts negative amounts, bounded by the int range of the unscaled
                    // amount.
                    if (amount > 2147483647m || amount < -2147483648m)
                    {
                        throw new ArgumentOutOfRangeException(pi.Name);
                    }
                    obj = (int)(amount * 100m);
                    return obj;
            }
            if (idx == -1)
            {
                amount = (decimal?)pi.GetValue(netData) ?? 0m;
            }
            else
            {
                System.Collections.IList? list = (System.Collections.IList?)pi.GetValue(netData);
                amount = (decimal)list[idx];
            }
            // With no known code, the field type decides. int and uint are scaled by 100 as above,
            // a decimal field gets the amount unchanged, and any other type gives null.
            if (type == typeof(int))
            {
                if (amount > 2147483647m || amount < -2147483648m)
                {
                    throw new ArgumentOutOfRangeException(pi.Name);
                }
                obj = (int)(amount * 100m);
            }
            else if (type == typeof(uint))
            {
                if (amount > 4294967295m || amount < 0m)
                {
                    throw new ArgumentOutOfRangeException(pi.Name);
                }
                obj = (uint)(amount * 100m);
            }
            else if (type == typeof(decimal))
            {
                obj = amount;
            }
            else
            {
                obj = null;
            }
            return obj;
        }

        /// <summary>
        /// Encodes a DateTime in one of the record formats from CaldelixHelper, picked by the
        /// CaldelixTypeV3 code or else by the field type.
        /// </summary>
        private object? ConvertDataDateTime(PropertyInfo pi, object? netData, FieldInfo fi, CaldelixConversionAttribute convAttr, int idx)
        {
            object? obj = null;
            DateTime date;
            Type type = ((idx >= 0) ? fi.FieldType.GetElementType() : fi.FieldType);
            switch (convAttr.CaldelixTypeV3)
            {
                case "JDATL":
                    if (idx == -1)
                    {
                        // A null date becomes DateTime.MinValue, which every helper used here
                        // encodes as 0. The long date is 0 before 1900, the day count is 0 before
                        // 1980, and the time is 00:00.
                        date = (DateTime?)pi.GetValue(netData) ?? DateTime.MinValue;
                    }
                    else
                    {
                        System.Collections.IList? list = (System.Collections.IList?)pi.GetValue(netData);
                        date = (DateTime)list[idx];
                    }
                    // Long date is (year-1900)*10000 + month*100 + day. For example 15 March 2024
                    // gives 124*10000 + 300 + 15 = 1240315.
                    obj = CaldelixHelper.GetDateLongueV3(date);
                    return obj;
                case "JDATC":
                    if (idx == -1)
                    {
                        date = (DateTime?)pi.GetValue(netData) ?? DateTime.MinValue;
                    }
                    else
                    {
                        System.Collections.IList? list = (System.Collections.IList?)pi.GetValue(netData);
                        date = (DateTime)list[idx];
                    }
                    // Short date is the number of days since 1 January 1980, for example 2 January
                    // 1980 gives 1.
                    obj = CaldelixHelper.GetDateCourteV3(date);
                    return obj;
                case "JHEURC":
                    if (idx == -1)
                    {
                        date = (DateTime?)pi.GetValue(netData) ?? DateTime.MinValue;
                    }
                    else
                    {
                        System.Collections.IList? list = (System.Collections.IList?)pi.GetValue(netData);
                        date = (DateTime)list[idx];
                    }
                    // Time is packed as one decimal digit per 4 bits. For example 14:05 gives
                    // 0x1405, which is 5125, and AddHeureCourte decodes it back.
                    obj = CaldelixHelper.GetHeureCourteV3(date);
                    return obj;
                case "DATEL_HEURE":
                    if (idx == -1)
                    {
                        date = (DateTime?)pi.GetValue(netData) ?? DateTime.MinValue;
                    }
                    else
                    {
                        System.Collections.IList? list = (System.Collections.IList?)pi.GetValue(netData);
                        date = (DateTime)list[idx];
                    }
                    // A date-and-time pair is split over two record fields. The field named
                    // CaldelixField1 receives the long date, any other field receives the HHMM time.
                    obj = ((!(fi.Name == convAttr.CaldelixField1)) ? (object)CaldelixHelper.GetHeureCourteV3(date) : CaldelixHelper.GetDateLongueV3(date));
                    return obj;
                case "DATE_HEURE_RV":
                    if (idx == -1)
                    {
                        date = (DateTime?)pi.GetValue(netData) ?? DateTime.MinValue;
                    }
                    else
                    {
                        System.Collections.IList? list = (System.Collections.IList?)pi.GetValue(netData);
                        date = (DateTime)list[idx];
                    }
                    // Same split as DATEL_HEURE, but the CaldelixField1 field gets the short day
                    // count instead of the long date.
                    obj = ((!(fi.Name == convAttr.CaldelixField1)) ? CaldelixHelper.GetHeureCourteV3(date) : CaldelixHelper.GetDateCourteV3(date));
                    return obj;
            }
            if (idx == -1)
            {
                date = (DateTime?)pi.GetValue(netData) ?? DateTime.MinValue;
            }
            else
            {
                System.Collections.IList? list = (System.Collections.IList?)pi.GetValue(netData);
                date = (DateTime)list[idx];
            }
            // Without a known code, int and uint fields get the long date, ushort and short fields
            // get the packed time, and any other field gets the DateTime itself.
            if (type == typeof(int))
            {
                obj = CaldelixHelper.GetDateLongueV3(date);
            }
            else if (type == typeof(uint))
            {
                // The long date is never negative, since dates before 1900 give 0, so the uint
                // cast keeps the value.
                obj = (uint)CaldelixHelper.GetDateLongueV3(date);
            }
            else if (type == typeof(ushort))
            {
                obj = CaldelixHelper.GetHeureCourteV3(date);
            }
            else if (type == typeof(short))
            {
                obj = (short)CaldelixHelper.GetHeureCourteV3(date);
            }
            else
            {
                obj = date;
            }
            return obj;
        }

        /// <summary>
        /// Enums are read through an int cast, so an enum whose underlying type is not int throws
        /// on unboxing. The Convert.ToX calls throw OverflowException when the value does not fit
        /// the field. When idx is given, the list element at idx is read.
        /// </summary>
        private object? ConvertDataEnum(PropertyInfo pi, object? netData, FieldInfo fi, CaldelixConversionAttribute convAttr, int idx)
        {
            // A null property or list element becomes 0.
            int enumValue = (idx == -1) ? ((int?)pi.GetValue(netData) ?? 0) : ((int?)((System.Collections.IList?)pi.GetValue(netData))?[idx] ?? 0);
            Type fieldType = ((idx >= 0) ? fi.FieldType.GetElementType() : fi.FieldType);
            if (fieldType == typeof(byte))
            {
                return Convert.ToByte(enumValue);
            }
            if (fieldType == typeof(short))
            {
                return Convert.ToInt16(enumValue);
            }
            if (fieldType == typeof(ushort))
            {
                return Convert.ToUInt16(enumValue);
            }
            if (fieldType == typeof(int))
            {
                return Convert.ToInt32(enumValue);
            }
            if (fieldType == typeof(uint))
            {
                return Convert.ToUInt32(enumValue);
            }
            // Any other field type, including a wider integer type, receives the int as it is.
            return enumValue;
        }

        /// <summary>
        /// Passes a value-type property, or its list element, through unchanged. Reading errors
        /// such as an idx past the list end are logged and give null instead of throwing.
        /// </summary>
        private object? ConvertDataValueType(PropertyInfo pi, object? netData, int idx)
        {
            try
            {
                object? obj = null;
                if (idx == -1)
                {
                    obj = pi.GetValue(netData);
                }
                else
                {
                    System.Collections.IList? list = (System.Collections.IList?)pi.GetValue(netData);
                    obj = list[idx];
                }
                return obj;
            }
            catch (Exception e)
            {
                // The property name is logged first, so the following error entry can be traced to
                // its member.
                Logger?.Error("Data: " + pi.Name);
                Logger?.Error("Erreur sur ConvertDataValueType", e, false);
                return null;
            }
        }
    }

}
