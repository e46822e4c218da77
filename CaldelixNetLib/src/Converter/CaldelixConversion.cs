/*
 * Maps value-type records of type T onto new instances of class W by reflection, filling only
 * properties marked with CaldelixConversionAttribute from the record fields those attributes name.
 * ConversionCaldelixToNet walks W's properties and routes each one by its type. Strings and value
 * types go to ConvertDataSimple, char and byte arrays to ConvertTypeArrayCharByte, and nested
 * classes to ConvertTypeClass, which repeats the same routing against a nested record field.
 * List<> properties are filled element by element with an index. ConvertDataSimple then picks a
 * per-type converter for strings, booleans, nullable booleans, dates, decimals and other value
 * types. ConverterList splits a list of records into one range per processor, converts the ranges
 * on parallel tasks through CaldelixHelper and joins them in range order, sharing a lock-guarded
 * counter for progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PeltaTro;

namespace CaldelixNetLib.Converter;
/// <summary>
/// Classe de conversion de values.
/// </summary>
internal sealed class CaldelixConversion<T, W> where T : struct where W : class, new()
{
    /// <summary>
    /// Shared by every instance; each use goes through the null-conditional operator, so with no
    /// logger set, errors are dropped silently and the conversion still returns its fallback value.
    /// </summary>
    private static readonly CalbeVo.Diagnostic.ILogManager Logger = CaldelixNetManager.Logger;

    #region Méthode publiques

    /// <summary>
    /// Fonction de conversion d'un Caldelix en classe.
    /// </summary>
    /// <param name="caldelixData"></param>
    /// <returns></returns>
    #region ConversionCaldelixToNet

    public W ConversionCaldelixToNet(T caldelixData)
    {
        // Builds a fresh W through its parameterless constructor and fills it in place. Any
        // exception that escapes the per-property converters, such as one thrown inside
        // ConvertTypeClass, a bad MaxLength or a failed SetValue, drops the whole result, and
        // default(W), which is null for a class, is returned.
        W res = new W();

        try
        {
            // Only properties that carry CaldelixConversionAttribute are filled. All others keep the
            // value the default constructor gives them.
            PropertyInfo[] properties = typeof(W).GetProperties();
            // Each property is handled on its own. A simple conversion that fails inside
            // ConvertDataSimple yields null, which SetValue turns into null or the value type's
            // default for that property only, without stopping the loop.
            for (int i = 0; i < properties.Count(); i++)
            {
                object obj = null;
                CaldelixConversionAttribute convAttr = null;

                // Inherited attributes are not looked at. More than one
                // CaldelixConversionAttribute on the same property makes SingleOrDefault throw,
                // which ends the whole conversion through the outer catch.
                object[] propAttrilist = properties[i].GetCustomAttributes(typeof(CaldelixConversionAttribute), false);
                if (propAttrilist != null && propAttrilist.Count() > 0)
                    convAttr = propAttrilist.Cast<CaldelixConversionAttribute>().SingleOrDefault();

                if (convAttr != null)
                {
                    //Controle si le types est primitif ou chaine de caractères
                    if (properties[i].PropertyType.IsValueType ||
                        properties[i].PropertyType == typeof(string))
                    {
                        // DateTime, decimal, enums and nullable types are all value types, so they
                        // all take this path; the order of the checks inside ConvertDataSimple
                        // decides which converter runs.
                        obj = ConvertDataSimple(properties[i].PropertyType, caldelixData, convAttr);
                    }
                    else if (properties[i].PropertyType.IsClass && !properties[i].PropertyType.IsGenericType)
                    {
                        //Surcharge pour les Array de byte.
                        if (properties[i].PropertyType.Name == "Char[]" || properties[i].PropertyType.Name == "Byte[]")
                        {
                            // Char[] and Byte[] need a MaxLength of at least 1, which sets the
                            // target array size. A missing or zero length throws and makes the
                            // whole conversion return null.
                            var maxlength = properties[i].GetCustomAttributes(typeof(MaxLengthAttribute), false).Cast<MaxLengthAttribute>().SingleOrDefault();
                            if (maxlength == null || maxlength.Length < 1)
                                throw new Exception($"Erreur sur attribut MaxLength du Array {properties[i].Name}.");

                            obj = ConvertTypeArrayCharByte(properties[i].PropertyType, caldelixData, convAttr, maxlength.Length);
                        }
                        else
                        {
                            //C'est une classe, on fait un appel recursif pour intitiliser la sous classe
                            obj = ConvertTypeClass(properties[i].PropertyType, caldelixData, convAttr);
                        }
                    }
                    else if (properties[i].PropertyType.IsGenericType && properties[i].PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        //C'est une liste, on boucle sur tous les elements

                        Type type = properties[i].PropertyType.GetGenericArguments()[0];
                        // The source field named by CaldelixField1 must be a public field holding
                        // an IList. Its count sets how many elements are tried, and each element
                        // is read again by index inside the converters.
                        IList listCaldelix1 = (IList)caldelixData.GetType().GetField(convAttr.CaldelixField1).GetValue(caldelixData);
                        // The target list is created even when the source list is null, so the
                        // property then ends up as an empty list rather than null.
                        obj = (IList)Activator.CreateInstance(properties[i].PropertyType);
                        if (listCaldelix1 != null)
                        {
                            for (int nbColumn = 0; nbColumn < listCaldelix1.Count; nbColumn++)
                            {
                                object element = null;
                                // Element conversion receives the index nbColumn, so the
                                // converters read the nbColumn-th item of the same source field
                                // instead of the field as a whole.
                                if (obj.GetType().GetGenericArguments()[0].IsValueType /*simple*/ || type == typeof(string))
                                    element = ConvertDataSimple(type, caldelixData, convAttr, nbColumn);
                                else if (obj.GetType().GetGenericArguments()[0].IsClass)
                                    element = ConvertTypeClass(type, caldelixData, convAttr, nbColumn);

                                // Null results, such as a simple element whose conversion failed,
                                // are skipped, so the target list can be shorter than the source
                                // list and positions no longer line up.
                                if (element != null)
                                    ((IList)obj).Add(element);
                            }
                        }
                    }
                    // Generic types other than List<> fall through every branch with obj still
                    // null, so such a property is set to null.
                    properties[i].SetValue(res, obj);
                }
            }
        }
        catch (Exception e)
        {
            // Logs the exception and hands back null instead of a partly filled object, so callers
            // must check for null.
            Logger?.Error("Erreur sur ConversionCaldelixToNet", e);
            return default(W);
        }

        return res;
    }

    /// <summary>
    /// Fonction de conversion d'un type primitif (AsciiType,PRtype,Date,DateTime).
    /// </summary>
    /// <param name="piType">PropertyInfo type</param>
    /// <param name="caldelixData">Record struct source</param>
    /// <param name="convAttr">CaldelixConversion</param>
    /// <param name="idx"></param>
    /// <returns>valeur converti</returns>
    private object ConvertDataSimple(Type piType, ValueType caldelixData, CaldelixConversionAttribute convAttr, int idx = -1)
    {
        // Dispatches on the target property type. Order matters because bool?, DateTime and
        // decimal are value types too and would otherwise reach the raw ConvertDataValueType path.
        // A null convAttr or an unmatched reference type returns null. For example, an int
        // property goes to ConvertDataValueType and gets the field's boxed value unchanged.
        object result = null;

        try
        {
            if (convAttr != null)
            {
                //Convertion en chaine de caractères
                if (piType == typeof(string))
                {
                    result = ConvertDataString(caldelixData, convAttr, idx);
                }

                //Conversion des boolean
                else if (piType == typeof(bool))
                {
                    result = ConvertDataBoolean(caldelixData, convAttr, idx);
                }
                //Conversion des boolean nullable
                else if (piType == typeof(bool?))
                {
                    result = ConvertDataBooleanNullable(caldelixData, convAttr, idx);
                }
                //Conversion des datetime
                else if (piType == typeof(DateTime))
                {
                    result = ConvertDataDateTime(caldelixData, convAttr, idx);
                }
                //Conversion des decimal
                else if (piType == typeof(decimal))
                {
                    result = ConvertDataDecimal(caldelixData, convAttr, idx);
                }
                //Conversion des value types
                else if (piType.IsValueType)
                {
                    result = ConvertDataValueType(caldelixData, convAttr, idx);
                }
            }

            return result;
        }
        catch (Exception e)
        {
            // Any converter exception is logged with the source field name and turned into null,
            // so the caller sets the property to null or its default instead of failing.
            Logger?.Error("Data: " + convAttr.CaldelixField1);
            Logger?.Error("Erreur sur ConvertDataSimple", e);
            return null;
        }
    }

    /// <summary>
    /// Fonction de conversion d'un type classe.
    /// </summary>
    /// <param name="piType">PropertyInfo type</param>
    /// <param name="caldelixData">Record struct source</param>
    /// <param name="convAttr">CaldelixConversion</param>
    /// <returns>valeur converti</returns>
    private object ConvertTypeClass(Type piType, ValueType caldelixData, CaldelixConversionAttribute convAttr, int idx = -1)
    {
        // Needs a public parameterless constructor on piType. This method has no catch, so its
        // exceptions go up to whichever caller's catch encloses it.
        object result = null;
        result = Activator.CreateInstance(piType);
        PropertyInfo[] properties = piType.GetProperties();

        // With no public properties found, the runtime property list, which also covers non-public
        // ones, is used instead.
        if (properties.Count() == 0)
        {
            properties = piType.GetRuntimeProperties().ToArray();
        }

        ValueType caldelixData2;
        // Without an index, the nested record is the field CaldelixField1 of the parent record;
        // with an index, it is the idx-th element of that field read as a list. All properties
        // below are read from this nested record, not from the parent.
        if (idx == -1)
        {
            try
            {
                caldelixData2 = (ValueType)caldelixData.GetType().GetField(convAttr.CaldelixField1).GetValue(caldelixData);
            }
            catch
            {
                // Reached when GetField finds no public field and the chained GetValue throws. The
                // runtime field list is then searched by name, and when nothing matches, the
                // nested record stays null, so each following simple conversion fails and yields
                // null.
                var rf = caldelixData.GetType().GetRuntimeFields().Where(c => c.Name == convAttr.CaldelixField1).FirstOrDefault();
                if (rf != null)
                    caldelixData2 = (ValueType)rf.GetValue(caldelixData);
                else
                    caldelixData2 = null;
            }
        }
        else
        {
            caldelixData2 = (ValueType)((IList)caldelixData.GetType().GetField(convAttr.CaldelixField1).GetValue(caldelixData))[idx];
        }

        //boucle sur toutes les propriétés
        for (int i = 0; i < properties.Count(); i++)
        {
            object obj = null;
            // Same routing as in ConversionCaldelixToNet, but the field names in the attributes of
            // piType's properties are looked up on the nested record; nested classes recurse
            // without an index.
            var propAttrilist = properties[i].GetCustomAttributes(typeof(CaldelixConversionAttribute), false).Cast<CaldelixConversionAttribute>().SingleOrDefault();
            if (propAttrilist != null)
            {
                if (properties[i].PropertyType.IsValueType ||
                    properties[i].PropertyType == typeof(string))
                {
                    obj = ConvertDataSimple(properties[i].PropertyType, caldelixData2, propAttrilist);
                }
                else if (properties[i].PropertyType.IsClass && !properties[i].PropertyType.IsGenericType)
                {
                    //Surcharge pour les Array de byte.
                    if (properties[i].PropertyType.Name == "Char[]" || properties[i].PropertyType.Name == "Byte[]")
                    {
                        var maxlength = properties[i].GetCustomAttributes(typeof(MaxLengthAttribute), false).Cast<MaxLengthAttribute>().SingleOrDefault();
                        if (maxlength == null || maxlength.Length < 1)
                            throw new Exception($"Erreur sur attribut MaxLength du Array {properties[i].Name}.");

                        obj = ConvertTypeArrayCharByte(properties[i].PropertyType, caldelixData2, propAttrilist, maxlength.Length);
                    }
                    else
                    {
                        //C'est une classe, on fait un appel recursif pour intitiliser la sous classe
                        obj = ConvertTypeClass(properties[i].PropertyType, caldelixData2, propAttrilist);
                    }
                }
                else if (properties[i].PropertyType.IsGenericType && properties[i].PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    //C'est une liste, on boucle sur tous les elements

                    Type type = properties[i].PropertyType.GetGenericArguments()[0];
                    IList listCaldelix1 = (IList)caldelixData2.GetType().GetField(propAttrilist.CaldelixField1).GetValue(caldelixData2);
                    // As at the top level, the target list exists even if the source list is null,
                    // and null elements are dropped.
                    obj = (IList)Activator.CreateInstance(properties[i].PropertyType);
                    if (listCaldelix1 != null)
                    {
                        for (int nbColumn = 0; nbColumn < listCaldelix1.Count; nbColumn++)
                        {
                            object element = null;
                            if (obj.GetType().GetGenericArguments()[0].IsValueType /*simple*/ || type == typeof(string))
                                element = ConvertDataSimple(type, caldelixData2, propAttrilist, nbColumn);
                            else if (obj.GetType().GetGenericArguments()[0].IsClass)
                                element = ConvertTypeClass(type, caldelixData2, propAttrilist, nbColumn);

                            if (element != null)
                                ((IList)obj).Add(element);
                        }
                    }
                }
                // Properties without the attribute are never set and keep the values their
                // constructor gave them.
                properties[i].SetValue(result, obj);
            }
        }

        return result;
    }

    /// <summary>
    /// Fonction de conversion d'un type Array Char Byte.
    /// </summary>
    /// <param name="piType">PropertyInfo type</param>
    /// <param name="caldelixData">Record struct source</param>
    /// <param name="convAttr">CaldelixConversion</param>
    /// <param name="length">Longueur du Array</param>
    /// <returns>valeur converti</returns>
    private object ConvertTypeArrayCharByte(Type piType, ValueType caldelixData, CaldelixConversionAttribute convAttr, int length, int idx = -1)
    {
        Array result = null;
        // The array is sized from MaxLength. When element types match, the first length items of
        // the source are copied, so the source must hold at least length items or Array.Copy
        // throws; for example, a 10-char field with MaxLength 4 gives its first 4 chars.
        result = (Array)Activator.CreateInstance(piType, length);

        Array caldelixD = null;

        // Both call sites leave idx at -1, so the source is the field CaldelixField1 itself, read
        // as an Array.
        if (idx == -1)
        {
            caldelixD = (Array)caldelixData.GetType().GetField(convAttr.CaldelixField1).GetValue(caldelixData);
        }
        else
        {
            caldelixD = (Array)((IList)caldelixData.GetType().GetField(convAttr.CaldelixField1).GetValue(caldelixData))[idx];
        }

        //On test que les objets soient du même type mais d'être differents objects.
        if ((piType.Name == "Char[]" && caldelixD.GetType().Name == "Char[]") || (piType.Name == "Byte[]" && caldelixD.GetType().Name == "Byte[]"))
        {
            Array.Copy(caldelixD, result, length);
        }
        //Cas Byte[] vers Char[]
        else if (piType.Name == "Byte[]" && caldelixD.GetType().Name == "Char[]")
        {
            // The cross-type cases replace the sized array with the ASCII encoding of the whole
            // source, so the result length follows the source, not MaxLength, and characters
            // outside ASCII become '?'.
            result = System.Text.Encoding.ASCII.GetBytes((char[])caldelixD);
        }

        //Cas Char[] vers Byte[]
        else if (piType.Name == "Char[]" && caldelixD.GetType().Name == "Byte[]")
        {
            result = System.Text.Encoding.ASCII.GetChars((byte[])caldelixD);
        }

        // Any other pairing returns the zero-filled array of MaxLength size.
        return result;
    }

    /// <summary>
    /// Fonction de conversion de Chaine de caractère.
    /// </summary>
    /// <param name="caldelixData">Record struct source</param>
    /// <param name="convAttr">CaldelixConversion</param>
    /// <returns>valeur converti</returns>
    private string ConvertDataString(ValueType caldelixData, CaldelixConversionAttribute convAttr, int idx)
    {
        // Returns an empty string when the field is not found by either lookup, or when a string
        // field holds null.
        string result = string.Empty;

        // The runtime field list also includes non-public fields, which is why it is tried only
        // after the public lookup fails.
        var propertyInfo = caldelixData.GetType().GetField(convAttr.CaldelixField1);
        if (propertyInfo == null)
            propertyInfo = caldelixData.GetType().GetRuntimeFields()
                .Where(f => f.Name.Equals(convAttr.CaldelixField1)).SingleOrDefault();

        if (propertyInfo != null)
        {
            //Chaine de caratères
            if (idx == -1)
            {
                // Any field that is not a string is cast to char[] for CaldelixHelper.GetString,
                // so only string and char[] fields are accepted here.
                if (propertyInfo.FieldType == typeof(string))
                {
                    if (propertyInfo.GetValue(caldelixData) != null)
                    {
                        result = propertyInfo.GetValue(caldelixData).ToString();
                        // Trimming is skipped when the global bypass flag in CaldelixHelper is set.
                        // Char-array fields go through CaldelixHelper.GetString instead.
                        if (!CaldelixHelper.bBypassStrTrim)
                            result = result.Trim();
                    }
                }
                else
                {
                    result = CaldelixHelper.GetString((char[])propertyInfo.GetValue(caldelixData));
                }
            }
            else
            {
                // With an index, the element's runtime type, not the field's declared type,
                // chooses between the string path and the char[] path.
                if (((IList)propertyInfo.GetValue(caldelixData))[idx].GetType() == typeof(string))
                {
                    if (((IList)propertyInfo.GetValue(caldelixData))[idx] != null)
                    {
                        result = ((IList)propertyInfo.GetValue(caldelixData))[idx].ToString();
                        if (!CaldelixHelper.bBypassStrTrim)
                            result = result.Trim();
                    }
                }
                else
                {
                    result = CaldelixHelper.GetString((char[])((IList)propertyInfo.GetValue(caldelixData))[idx]);
                }
            }


        }


        return result;
    }

    /// <summary>
    /// Fonction de conversion de Boolean.
    /// </summary>
    /// <param name="caldelixData">Record struct source</param>
    /// <param name="convAttr">CaldelixConversion</param>
    /// <returns>valeur converti</returns>
    private bool ConvertDataBoolean(ValueType caldelixData, CaldelixConversionAttribute convAttr, int idx)
    {
        // Returns false when the field is missing or its type matches none of the branches. For a
        // list element, the type is taken from the first public field of the field type's element
        // type, not from the element value.
        bool result = false;
        char isTrueChar = (char)0;
        byte isTrueByte = 0;
        int isTrueInt = 0;

        var propertyInfo = caldelixData.GetType().GetField(convAttr.CaldelixField1);

        if (propertyInfo == null)
            propertyInfo = caldelixData.GetType().GetRuntimeField(convAttr.CaldelixField1);

        if (propertyInfo != null)
        {
            Type type;
            if (idx == -1)
            {
                type = propertyInfo.FieldType;
            }
            else
            {
                type = propertyInfo.FieldType.GetElementType().GetFields()[0].FieldType;
            }
            // Type char
            if (type == typeof(char))
            {
                if (idx == -1)
                {
                    isTrueChar = (char)propertyInfo.GetValue(caldelixData);
                }
                else
                {
                    isTrueChar = (char)((IList)propertyInfo.GetValue(caldelixData))[idx];
                }
                // Only the character 'O' counts as true; any other character, including lower
                // case, yields false.
                result = (isTrueChar == 'O');
            }
            // Type Bit 
            else if (type == typeof(bool))
            {
                if (idx == -1)
                {
                    result = (bool)propertyInfo.GetValue(caldelixData);
                }
                else
                {
                    result = (bool)((IList)propertyInfo.GetValue(caldelixData))[idx];
                }

            }
            // Type Byte
            else if (type == typeof(byte))
            {
                if (idx == -1)
                {
                    isTrueByte = (byte)propertyInfo.GetValue(caldelixData);
                }
                else
                {
                    isTrueByte = (byte)((IList)propertyInfo.GetValue(caldelixData))[idx];
                }
                // Byte and int sources are true only for exactly 1; 0, 2 or any other value gives
                // false.
                result = (isTrueByte == 1);
            }
            // Type Btrint
            else if (type == typeof(int))
            {
                if (idx == -1)
                {
                    isTrueInt = (int)propertyInfo.GetValue(caldelixData);
                }
                else
                {
                    isTrueInt = (int)((IList)propertyInfo.GetValue(caldelixData))[idx];
                }
                result = (isTrueInt == 1);
            }
            // Type String/ utiliser uniquement pour la conversion test
            else if (type == typeof(string))
            {
                if (idx == -1)
                {
                    result = (bool)propertyInfo.GetValue(caldelixData);
                }
                else
                {
                    result = (bool)((IList)propertyInfo.GetValue(caldelixData))[idx];
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Fonction de conversion de Boolean Nullable.
    /// </summary>
    /// <param name="caldelixData">Record struct source</param>
    /// <param name="convAttr">CaldelixConversion</param>
    /// <returns>valeur converti</returns>
    private bool? ConvertDataBooleanNullable(ValueType caldelixData, CaldelixConversionAttribute convAttr, int idx)
    {
        // Three-state decoding of a byte source: 1 gives true, 2 gives false, and anything else,
        // such as 0, gives null. Other field types or a missing field also give null.
        bool? result = null;
        byte isTrueByte = 0;

        var propertyInfo = caldelixData.GetType().GetField(convAttr.CaldelixField1);

        if (propertyInfo == null)
            propertyInfo = caldelixData.GetType().GetRuntimeField(convAttr.CaldelixField1);

        if (propertyInfo != null)
        {
            Type type;
            if (idx == -1)
            {
                type = propertyInfo.FieldType;
            }
            else
            {
                type = propertyInfo.FieldType.GetElementType().GetFields()[0].FieldType;
            }
            // Type Byte
            if (type == typeof(byte))
            {
                if (idx == -1)
                {
                    isTrueByte = (byte)propertyInfo.GetValue(caldelixData);
                }
                else
                {
                    isTrueByte = (byte)((IList)propertyInfo.GetValue(caldelixData))[idx];
                }
                result = isTrueByte switch
                {
                    2 => false,
                    1 => true,
                    _ => null
                };
            }
        }
        return result;
    }

    /// <summary>
    /// Fonction de conversion de DateTime.
    /// </summary>
    /// <param name="caldelixData">Record struct source</param>
    /// <param name="convAttr">CaldelixConversion</param>
    /// <returns>valeur converti</returns>
    private DateTime ConvertDataDateTime(ValueType caldelixData, CaldelixConversionAttribute convAttr, int idx)
    {
        try
        {
            // Starts at DateTime's default value (year 1, midnight), so a zero or negative source
            // value leaves that default in place.
            DateTime result = new DateTime();
            Type type;

            var propertyInfo = caldelixData.GetType().GetField(convAttr.CaldelixField1);
            if (propertyInfo == null)
                propertyInfo = caldelixData.GetType().GetRuntimeFields()
                    .Where(f => f.Name.Equals(convAttr.CaldelixField1)).SingleOrDefault();

            if (idx == -1)
            {
                type = propertyInfo.FieldType;
            }
            else
            {
                var listTemp = (IList)propertyInfo.GetValue(caldelixData);
                type = listTemp[idx].GetType();
            }

            // The CaldelixTypeV3 check comes before the field type checks, so a field marked this
            // way is always read as a ushort time of day, never as a date.
            if (convAttr.CaldelixTypeV3 == "JHEURC") // Jours / Heure Dorretix / Date
            {
                int newhour = 0;
                if (idx == -1)
                {
                    newhour = (ushort)propertyInfo.GetValue(caldelixData);
                }
                else
                {
                    newhour = (ushort)((IList)propertyInfo.GetValue(caldelixData))[idx];
                }

                if (newhour > 0)
                {
                    // Hours and minutes sit as four decimal digits, one per 4-bit nibble; for
                    // example, 0x0945 gives 0*10+9 = 9 hours and 4*10+5 = 45 minutes, added to the
                    // start value.
                    int hours = (newhour >> 12) * 10 + ((newhour >> 8) & 0x0f);
                    int minutes = ((newhour >> 4) & 0x0F) * 10 + (newhour & 0x0F);
                    result = result.AddHours(hours).AddMinutes(minutes);
                }
            }
            else if (type == typeof(ushort)) // Date Dorretix
            {
                // A ushort date counts days from 1 January 1980; for example, 366 gives 1 January
                // 1981, since 1980 has 366 days, and 0 gives 1 January 1980 itself.
                if (idx == -1)
                {
                    result = new DateTime(1980, 1, 1);
                    result = result.AddDays((ushort)propertyInfo.GetValue(caldelixData));
                    result = result.Date;
                }
                else
                {
                    result = new DateTime(1980, 1, 1);
                    result = result.AddDays((ushort)((IList)propertyInfo.GetValue(caldelixData))[idx]);
                    result = result.Date;
                }
            }
            else if (type == typeof(int)) // Date Dorretix 4 caractères
            {
                int newdate = 0;
                if (idx == -1)
                {
                    newdate = (int)propertyInfo.GetValue(caldelixData);
                }
                else
                {
                    newdate = (int)((IList)propertyInfo.GetValue(caldelixData))[idx];
                }

                if (newdate > 0)
                {
                    // An int date packs year-minus-1900, month and day as decimal digits; for
                    // example, 1230415 gives year 1900+123 = 2023, month (1230415-1230000)/100 = 4
                    // and day 415-400 = 15.
                    int year = 1900 + newdate / 10000;
                    int month = (newdate - (newdate / 10000 * 10000)) / 100;
                    int day = (newdate - ((year - 1900) * 10000) - (month * 100));

                    // A month over 12 resets both month and day to 1. A month of 0 or an
                    // impossible day still makes the DateTime constructor throw, and the catch
                    // turns that into its fixed date.
                    if (month > 12)
                    {
                        month = day = 1;
                    }

                    // A year beyond DateTime's range gets a fixed date instead of throwing.
                    if (year > 9999)
                        result = new DateTime(1112, 1, 1, 11, 11, 11);
                    else
                    {
                        result = new DateTime(year, month, day);
                        result = result.Date;
                    }
                }
            }

            // With two source fields, the second field, CaldelixField2, adds a ushort time of day
            // to the date from the first; for example, 2023-04-15 with 0x1430 gives 14:30 on that
            // day. A second field of any other type is ignored.
            if (convAttr.NbField == 2)
            {
                propertyInfo = caldelixData.GetType().GetField(convAttr.CaldelixField2);

                if (propertyInfo == null)
                    propertyInfo = caldelixData.GetType().GetRuntimeFields()
                        .Where(f => f.Name.Equals(convAttr.CaldelixField2)).SingleOrDefault();

                if (idx == -1)
                {
                    type = propertyInfo.FieldType;
                }
                else
                {
                    var listTemp = (IList)propertyInfo.GetValue(caldelixData);
                    type = listTemp[idx].GetType();
                }


                // Date Dorretix = Type Ushort
                if (type == typeof(ushort))
                {
                    int newhour = 0;
                    if (idx == -1)
                    {
                        newhour = (ushort)propertyInfo.GetValue(caldelixData);
                    }
                    else
                    {
                        newhour = (ushort)((IList)propertyInfo.GetValue(caldelixData))[idx];
                    }

                    if (newhour > 0)
                    {
                        int hours = (newhour >> 12) * 10 + ((newhour >> 8) & 0x0f);
                        int minutes = ((newhour >> 4) & 0x0F) * 10 + (newhour & 0x0F);
                        result = result.AddHours(hours).AddMinutes(minutes);
                    }
                }
            }

            return result;
        }
        catch (Exception e)
        {
            // Failures here are logged as warnings, not errors, and return a fixed date that
            // differs from the one used for oversized years.
            Logger?.Warning("Data: " + convAttr.CaldelixField1);
            Logger?.Warning("Erreur sur ConvertDataDateTime", e);
            return new DateTime(1111, 1, 1, 11, 11, 11);
        }
    }

    /// <summary>
    /// Fonction de conversion de Decimal.
    /// </summary>
    /// <param name="caldelixData">Record struct source</param>
    /// <param name="convAttr">CaldelixConversion</param>
    /// <returns>valeur converti</returns>
    private decimal ConvertDataDecimal(ValueType caldelixData, CaldelixConversionAttribute convAttr, int idx)
    {
        try
        {
            // Int and uint fields hold values in hundredths, so 12345 becomes 123.45 and -50
            // becomes -0.50. Any other field type is unboxed straight to decimal, which only
            // succeeds if the field holds a decimal.
            decimal result;
            Type type;
            var propertyInfo = caldelixData.GetType().GetField(convAttr.CaldelixField1);

            if (propertyInfo == null)
                propertyInfo = caldelixData.GetType().GetRuntimeFields()
                    .Where(f => f.Name.Equals(convAttr.CaldelixField1)).SingleOrDefault();

            if (idx == -1)
            {
                type = propertyInfo.FieldType;
            }
            else
            {
                var listTemp = (IList)propertyInfo.GetValue(caldelixData);
                type = listTemp[idx].GetType();
            }

            //Conversion des entiers en valeur décimal
            if (propertyInfo != null && type == typeof(int))
            {
                int caldelixValue = 0;
                if (idx == -1)
                {
                    caldelixValue = (int)propertyInfo.GetValue(caldelixData);
                }
                else
                {
                    caldelixValue = (int)((IList)propertyInfo.GetValue(caldelixData))[idx];
                }
                result = caldelixValue / 100M;
            }
            else if (propertyInfo != null && type == typeof(uint))
            {
                uint caldelixValue = 0;
                if (idx == -1)
                {
                    caldelixValue = (uint)propertyInfo.GetValue(caldelixData);
                }
                else
                {
                    caldelixValue = (uint)((IList)propertyInfo.GetValue(caldelixData))[idx];
                }
                result = caldelixValue / 100M;
            }
            else
            {
                if (idx == -1)
                    result = (decimal)propertyInfo.GetValue(caldelixData);
                else
                    result = (decimal)((IList)propertyInfo.GetValue(caldelixData))[idx];
            }

            return result;
        }
        catch (Exception e)
        {
            Logger?.Error("Data: " + convAttr.CaldelixField1);
            Logger?.Error("Erreur sur ConvertDataDecimal", e);
            // A failed cast or a missing field is logged and returns -1.
            return -1;
        }
    }

    /// <summary>
    /// Fonction de conversion des autres types
    /// <para>Char, Byte, Short, UShort, Int, UInt, Long, Float, Double</para>
    /// </summary>
    /// <param name="caldelixData">Record struct source</param>
    /// <param name="convAttr">CaldelixConversion</param>
    /// <returns>valeur converti</returns>
    private object ConvertDataValueType(ValueType caldelixData, CaldelixConversionAttribute convAttr, int idx)
    {
        try
        {
            // Returns the boxed field or element value unchanged, so its type must match the
            // target property exactly; a mismatch throws in the caller's SetValue, not here.
            object result = null;
            FieldInfo propertyInfo = null;

            propertyInfo = caldelixData.GetType().GetField(convAttr.CaldelixField1);
            if (propertyInfo == null)
                propertyInfo = caldelixData.GetType().GetRuntimeFields()
                    .Where(f => f.Name.Equals(convAttr.CaldelixField1)).SingleOrDefault();

            if (idx == -1)
            {
                result = propertyInfo.GetValue(caldelixData);
            }
            else
            {
                result = ((IList)propertyInfo.GetValue(caldelixData))[idx];
            }

            //Check null character
            if (propertyInfo.FieldType == typeof(char) && (char)result >= 128)
                result = (char)0;

            // Only a field declared as char gets the check above, replacing characters at or above
            // 128 with '\0'. List elements skip it because the declared field type is then the
            // list type.
            return result;
        }
        catch (Exception e)
        {
            Logger?.Error("Data: " + convAttr.CaldelixField1);
            Logger?.Error("Erreur sur ConvertDataValueType", e);
            return null;
        }
    }

    /// <summary>
    /// Fonction qui vas convertir une liste de donnée de type Caldelix en classe
    /// </summary>
    /// <param name="listeStruct">Liste des données du fichier BTRIEVE</param>
    /// <param name="cancellationToken">Signal d'arrêt</param>
    /// <param name="progress">Interface de progression</param>
    /// <returns>Liste converti en classe</returns>
    public async Task<List<W>> ConverterList(List<T> listeStruct, CancellationToken cancellationToken = default, IProgress<int> progress = null)
    {
        // A null list is logged and returns null, and an empty list returns a new empty list.
        // Otherwise, results come back in input order because WhenAll keeps task order and the
        // ranges are appended in sequence. Cancellation is rethrown to the caller; other
        // exceptions give null.
        List<W> result = null;
        try
        {
            if (listeStruct == null)
            {
                throw new Exception("ConverterList : Liste d'entré vide.");
            }

            if (listeStruct.Count == 0)
            {
                return new List<W>();
            }

            // The shared progress counters are reset on each call, so one instance must not run
            // two ConverterList calls at once or their percentages mix.
            _position = 0;
            _total = listeStruct.Count;

            // Pour de meilleurs performances on prend le nombre de processeur courrant.
            int numThreads = Environment.ProcessorCount;

            // Calcul de la longueur de chaque plage.
            int rangeSize = _total / numThreads;

            // Each range holds rangeSize records and the last range also takes the remainder. With
            // 10 records on 4 processors, the ranges are 0-2, 2-4, 4-6 and 6-10. With 3 records on
            // 8 processors, rangeSize is 0, so seven tasks get empty ranges and the last converts
            // all 3.
            var tasks = new Task<List<W>>[numThreads];
            for (int i = 0; i < numThreads; i++)
            {
                int start = i * rangeSize;
                int end = (i + 1 == numThreads) ? _total : (i + 1) * rangeSize;
                tasks[i] = ReadRangeAsync(listeStruct, i, start, end, progress, cancellationToken);
            }
            var results = await Task.WhenAll(tasks);
            var lstTotal = new List<W>();

            // All is used only to visit every result list; the lambda always returns true, so none
            // is skipped.
            results.All(x => { lstTotal.AddRange(x); return true; });
            result = lstTotal;

        }
        catch (AggregateException e)
        {
            // Awaiting WhenAll rethrows one inner exception directly, so failures normally land in
            // the general catch below; if an AggregateException does arrive, each inner exception
            // is logged and the result is null.
            e.Handle(e =>
            {
                Logger?.Error("Erreur sur ConverterList", e);
                result = null;
                return true;
            });
        }
        catch (OperationCanceledException e)
        {
            throw e;
        }
        catch (Exception e)
        {
            Logger?.Error("Erreur sur ConverterList", e);
            result = null;
        }

        return result;
    }
    /// <summary>
    /// Converts the records in [deb, fin) in order on a task started with the cancellation token,
    /// so a task not yet started when cancellation is signalled never runs.
    /// </summary>
    private async Task<List<W>> ReadRangeAsync(List<T> lstStruct, int i, int deb, int fin, IProgress<int> progress, CancellationToken cancellationToken)
    {
        return await Task.Factory.StartNew(() =>
        {
            int lastSendProgress = 0;
            int newPercent = 0;

            List<W> lstDetailW = new List<W>();

            for (int idx = deb; idx < fin; idx++)
            {
                var detailW = CaldelixHelper.ConversionCaldelixToNet<T, W>(lstStruct[idx]);
                lstDetailW.Add(detailW);

                if (progress != null)
                {
                    // The counter is shared by all range tasks, so it is updated under LockObject;
                    // the percentage is global, so 250 of 1000 records done gives 25.
                    lock (LockObject)
                    {
                        _position++;
                        newPercent = _position * 100 / _total;
                    }

                    // Each task keeps its own last reported value and reports only when the global
                    // percentage has risen past it, so each task sends at most one report per
                    // percent.
                    if (lastSendProgress < newPercent)
                    {
                        lastSendProgress = newPercent;
                        progress.Report(lastSendProgress);
                    }
                }
                // Controle pour un arrêt de signal.
                cancellationToken.ThrowIfCancellationRequested();
            }

            // Cancellation is checked after each record, so a cancelled range stops part way and
            // its OperationCanceledException reaches ConverterList, which rethrows it.
            return lstDetailW;
        }, cancellationToken);
    }
    /// <summary>
    /// Records converted so far across all range tasks of the current call; read and written only
    /// under LockObject.
    /// </summary>
    private int _position;
    /// <summary>
    /// Record count of the current ConverterList call, set before any range task starts and used as
    /// the divisor for the percentage.
    /// </summary>
    private int _total = 1;
    private readonly object LockObject = new();
}
#endregion ConversionCaldelixToNet

#endregion
