/*
 * Maps INI files to and from objects by reflection, guided by each public property's
 * FileIniConversionAttribute giving a section and key. Extract fills a new T, sending each value
 * through special converters or built-in parsers and using the attribute's default when the value
 * is blank. Serialize writes the same keys back as text, with treatment slots as a pipe-separated
 * list. Both swallow exceptions: Extract then returns null, Serialize false.
 */
using System;
using System.Linq;
using CalbeVo.Diagnostic;
using CalbeVo.File;
using PeltaTro;
using PeltaTro.EntitiesV3;

namespace CaldelixNetLib.Converter
{
    public static class FileIniExtensions
    {
        /// <summary>
        /// Copied once when this class initializes; if that happens before InitBtrieve sets
        /// CaldelixNetManager.Logger, it stays null and nothing is logged.
        /// </summary>
        static private readonly ILogManager? Logger = CaldelixNetLib.CaldelixNetManager.Logger;

        public static T? Extract<T>(this IniFile file) where T : class, new()
        {
            try
            {
                T serv = new();

                var properties = typeof(T).GetProperties();
                foreach (var prop in properties)
                {
                    // A repeated attribute makes SingleOrDefault throw, so Extract returns null.
                    // Properties lacking the attribute, section or key keep their constructor
                    // values.
                    var converter = prop.GetCustomAttributes(typeof(FileIniConversionAttribute), false).Cast<FileIniConversionAttribute>().SingleOrDefault();
                    if (converter != null && !string.IsNullOrWhiteSpace(converter.SectionField) && !string.IsNullOrWhiteSpace(converter.KeyField))
                    {
                        string strValue = file.IniReadValue(converter.SectionField, converter.KeyField);
                        if (!string.IsNullOrWhiteSpace(strValue))
                        {
                            // Cas particuliers
                            if (converter.TypeV3Field != null)
                            {
                                // The first character is a unit letter: "J2" gives 2 × 24 = 48
                                // hours, while "H5" keeps 5. Any other TypeV3Field leaves the
                                // property unset.
                                if (converter.TypeV3Field == "SMSDELAY")
                                {
                                    int delay = int.Parse(strValue.Substring(1));
                                    if (strValue.StartsWith("J"))
                                        delay *= 24; // J->Heures

                                    prop.SetValue(serv, delay);
                                }
                            }
                            else
                            if (prop.PropertyType == typeof(AgendaWorkDay))
                            {
                                if (WorkTimeConverter.TryParse(strValue, out var v))
                                    prop.SetValue(serv, v);
                            }
                            else
                            if (prop.PropertyType == typeof(SpecialDays))
                            {
                                if (WorkTimeConverter.TryParse(converter.KeyField, strValue, out var v))
                                    prop.SetValue(serv, v);
                            }
                            else
                            if (prop.PropertyType == typeof(AgendaCouleurActe))
                            {
                                // The key name itself serves as the color; the value holds "act,
                                // minutes".
                                if (CouleurActeConverter.TryParse(converter.KeyField, strValue, out var v))
                                    prop.SetValue(serv, v);
                            }
                            else
                            if (prop.PropertyType == typeof(AgendaDayTreatementsSlots))
                            {
                                // Only this parse failure is logged; the other converters just
                                // leave the property unset.
                                if (AgendaDayTreatementsSlots.TryParse(strValue, out var v))
                                    prop.SetValue(serv, v);
                                else
                                    Logger?.Error(string.Format("FileIniExtensions.Extract - Unable to parse {0} in {1}", strValue, typeof(T)));
                            }
                            else
                            // Cas général
                            if (prop.PropertyType == typeof(string))
                                prop.SetValue(serv, strValue);
                            else
                            if (prop.PropertyType.IsValueType)
                            {
                                // After a uint is set, none of the branches below match. Unlisted
                                // value types, such as enums, are skipped, and a malformed number
                                // throws, so Extract returns null.
                                if (prop.PropertyType == typeof(uint))
                                    prop.SetValue(serv, uint.Parse(strValue));

                                // For bool, "true" or "false" parse directly; otherwise the text
                                // must be an integer, with any value above 0 meaning true, so
                                // "yes" throws.
                                if (prop.PropertyType == typeof(int))
                                    prop.SetValue(serv, int.Parse(strValue));
                                else if (prop.PropertyType == typeof(short))
                                    prop.SetValue(serv, short.Parse(strValue));
                                else if (prop.PropertyType == typeof(long))
                                    prop.SetValue(serv, long.Parse(strValue));
                                else if (prop.PropertyType == typeof(bool))
                                    prop.SetValue(serv, bool.TryParse(strValue, out var b) ? b : int.Parse(strValue) > 0);
                                else if (prop.PropertyType == typeof(TimeSpan))
                                    prop.SetValue(serv, TimeSpan.Parse(strValue));
                            }
                            else
                                throw new NotImplementedException("La conversion d'objet dans les fichiers ini n'est actuellement pas supportée");
                        }
                        else if (converter.DefaultValueField != null) // Si vide on applique la valeur par défaut
                        {
                            // An ESpecialDayKind default is wrapped into a SpecialDays with that
                            // Kind; any other default is assigned as is and must match the
                            // property type.
                            if (converter.DefaultValueField.GetType() == typeof(ESpecialDayKind))
                                prop.SetValue(serv, new SpecialDays() { Kind = (ESpecialDayKind)converter.DefaultValueField });
                            else
                                prop.SetValue(serv, converter.DefaultValueField);
                        }
                    }
                }
                return serv;
            }
            catch
            {
            }
            // Reached only after an exception, so one bad entry gives null rather than a partly
            // filled object.
            return null;
        }

        public static bool Serialize<T>(this IniFile file, T obj) where T : class, new()
        {
            try
            {
                var properties = typeof(T).GetProperties();
                // A type with no public properties counts as failure.
                if (properties.Count() < 1)
                    return false;

                foreach (var prop in properties)
                {
                    var converter = prop.GetCustomAttributes(typeof(FileIniConversionAttribute), false).Cast<FileIniConversionAttribute>().SingleOrDefault();
                    if (converter != null)
                    {
                        // A blank section or key returns false after earlier properties have
                        // already been written.
                        if (!string.IsNullOrWhiteSpace(converter.SectionField) && !string.IsNullOrWhiteSpace(converter.KeyField))
                        {
                            // Cas particuliers
                            if (prop.PropertyType == typeof(AgendaDayTreatementsSlots))
                            {
                                var val = prop.GetValue(obj);
                                if (val != null)
                                {
                                    AgendaDayTreatementsSlots? o = val as AgendaDayTreatementsSlots;
                                    if (o != null)
                                    {
                                        string strVal = "";
                                        // Each slot adds its CSV text and "|", so two slots give
                                        // "a|b|", and a null slot adds an empty entry.
                                        foreach (var slot in o.Slots)
                                            strVal += slot?.ConvertToCSV() + "|";

                                        file.IniWriteValue(converter.SectionField, converter.KeyField, strVal);
                                    }
                                }
                            }
                            else if (prop.PropertyType.IsValueType)
                            {
                                // ToString turns a bool into "True" or "False", which Extract's
                                // bool.TryParse reads back.
                                var val = prop.GetValue(obj);
                                if (val != null)
                                    file.IniWriteValue(converter.SectionField, converter.KeyField, val is string ? (string)val : val.ToString());
                            }
                            else
                                throw new NotImplementedException("La conversion d'objet dans les fichiers ini n'est actuellement pas supportée");
                        }
                        else
                            return false;
                    }
                }

                return true;
            }
            catch
            {
            }
            // Any exception, including the one for non-value types, ends here; values already
            // passed to IniWriteValue are not undone.
            return false;
        }

    }
}
