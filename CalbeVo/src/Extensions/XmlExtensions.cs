/*
 * Static helpers read typed values from XElement attributes and child elements, and load, save,
 * serialize and deserialize XDocuments. Every typed reader goes through AttributExits or
 * ElementExits. These report whether the node is present and hand back its raw text, which the
 * caller then parses. When the node is missing or the text does not parse, the caller falls back
 * to 0, false, default(DateTime), string.Empty or null. The file and serializer helpers catch
 * exceptions and pass a message starting with LogPrefix to the optional logger. They then return
 * null, false or default(T) instead of throwing.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Helpers;
using System;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace CalbeVo.Extensions
{
    public static class XmlExtensions
    {
        /// <summary>
        /// Tag placed at the start of every error message these helpers send to the logger.
        /// </summary>
        private static readonly string LogPrefix = "XmlExtensions";

        #region Attribut

        #region Nullable

        /// <summary>
        /// Returns the attribute's raw text, or null only when the attribute is absent. An
        /// attribute that is present but empty comes back as an empty string, not null.
        /// </summary>
        public static string AttributNullable(this XElement ElementPere, string Attribut)
        {
            string _Result;
            if (ElementPere.AttributExits(Attribut, out _Result))
            {
                return _Result;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Gives 0 both when the attribute is missing and when its text is not an integer, so a
        /// stored "0" cannot be told apart from a bad value. For example, "42" gives 42, while
        /// "4.2" or "abc" gives 0. Use AttributIntNullable when the difference matters.
        /// </summary>
        public static int AttributInt(this XElement ElementPere, string Attribut)
        {
            string _Result = ElementPere.AttributNullable(Attribut);
            int _IntResult = 0;
            if (!string.IsNullOrEmpty(_Result) && int.TryParse(_Result, out _IntResult))
            {
                return _IntResult;
            }
            return 0;
        }
        /// <summary>
        /// Same parsing as AttributInt, but missing, empty or unparsable text yields null instead
        /// of 0.
        /// </summary>
        public static int? AttributIntNullable(this XElement ElementPere, string Attribut)
        {
            string _Result = ElementPere.AttributNullable(Attribut);
            int _IntResult = 0;
            if (!string.IsNullOrEmpty(_Result) && int.TryParse(_Result, out _IntResult))
            {
                return _IntResult;
            }
            return null;
        }
        /// <summary>
        /// Accepts the words bool.TryParse understands, true and false in any letter case, and also
        /// the integers 0 and 1. Anything else, such as "yes" or "2", gives null, as does a missing
        /// or empty attribute.
        /// </summary>
        public static bool? AttributBoolNullable(this XElement ElementPere, string Attribut)
        {
            string _Result = ElementPere.AttributNullable(Attribut);
            if (!string.IsNullOrEmpty(_Result))
            {
                bool _BoolResult = false;
                if (bool.TryParse(_Result, out _BoolResult))
                {
                    return _BoolResult; // true or false
                }
                int _Int = -1;
                if (int.TryParse(_Result, out _Int))
                {
                    // Only 0 and 1 map to a value; any other integer falls through to the final
                    // null.
                    if (_Int == 0 || _Int == 1) return (_Int == 1);
                }
            }
            return null;
        }

        /// <summary>
        /// Collapses the nullable result so that a missing or unreadable value counts as false; "1"
        /// or "True" give true.
        /// </summary>
        public static bool AttributBool(this XElement ElementPere, string Attribut)
        {
            var BoolResult = ElementPere.AttributBoolNullable(Attribut);
            return BoolResult.HasValue && BoolResult.Value == true;
        }
        /// <summary>
        /// Unlike AttributNullable, a missing attribute gives string.Empty here, so callers cannot
        /// tell it from an attribute that is present but empty.
        /// </summary>
        public static string Attribut(this XElement ElementPere, string Attribut)
        {
            string _Result;
            if (ElementPere.AttributExits(Attribut, out _Result))
            {
                return _Result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes into the caller's variable instead of returning a value. The variable is set to
        /// null when the attribute is missing or when DateTime.TryParse, which follows the current
        /// culture, rejects the text.
        /// </summary>
        public static void AttributDateNullable(this XElement ElementPere, string Attribut, ref DateTime? Variable)
        {
            string _Result;
            if (!ElementPere.AttributExits(Attribut, out _Result))
            {
                Variable = null;
                return;
            }
            DateTime _DateTimeResult;
            if (_Result != null && DateTime.TryParse(_Result, out _DateTimeResult))
            {
                Variable = _DateTimeResult;
            }
            else Variable = null;


        }

        /// <summary>
        /// Returning form of the ref overload above, with the same null outcomes for a missing
        /// attribute or unparsable text.
        /// </summary>
        public static DateTime? AttributDateNullable(this XElement ElementPere, string Attribut)
        {

            string _Result;
            DateTime _DateTimeResult;
            if (ElementPere.AttributExits(Attribut, out _Result) && _Result != null && DateTime.TryParse(_Result, out _DateTimeResult))
            {
                return _DateTimeResult;
            }

            return null;
        }
        /// <summary>
        /// Non-nullable variant: a missing or unparsable attribute sets the variable to
        /// default(DateTime), which is 1 January 0001 at midnight.
        /// </summary>
        public static void AttributDate(this XElement ElementPere, string Attribut, ref DateTime Variable)
        {
            string _Result;
            if (!ElementPere.AttributExits(Attribut, out _Result))
            {
                Variable = default(DateTime);
                return;
            }
            DateTime _DateTimeResult;
            if (_Result != null && DateTime.TryParse(_Result, out _DateTimeResult))
            {
                Variable = _DateTimeResult;
            }
            else Variable = default(DateTime);


        }

        public static DateTime AttributDate(this XElement ElementPere, string Attribut)
        {

            string _Result;
            DateTime _DateTimeResult;
            if (ElementPere.AttributExits(Attribut, out _Result) && _Result != null && DateTime.TryParse(_Result, out _DateTimeResult))
            {
                return _DateTimeResult;
            }

            return default(DateTime);
        }
        /// <summary>
        /// Looks the attribute up by name twice, once for the test and once for the value. Valeur
        /// is null exactly when the method returns false, which the nullable readers rely on.
        /// </summary>
        public static bool AttributExits(this XElement ElementPere, string Attribut, out string Valeur)
        {
            bool isExists = ElementPere.Attribute(Attribut) != null;
            Valeur = isExists ? ElementPere.Attribute(Attribut).Value : null;
            return isExists;
        }
        /// <summary>
        /// Child-element counterpart of AttributExits. XElement.Value joins all descendant text, so
        /// an element with nested children yields their text run together.
        /// </summary>
        public static bool ElementExits(this XElement ElementPere, string Element, out string Valeur)
        {
            bool isExists = ElementPere.Element(Element) != null;
            Valeur = isExists ? ElementPere.Element(Element).Value : null;
            return isExists;

        }
        /// <summary>
        /// Element-based version of the ref AttributDateNullable, with the same rule: null when the
        /// element is missing or its text is not a date.
        /// </summary>
        public static void ElementDateNullable(this XElement ElementPere, string Element, ref DateTime? Variable)
        {
            string _Result;
            if (!ElementPere.ElementExits(Element, out _Result))
            {
                Variable = null;
                return;
            }
            DateTime _DateTimeResult;
            if (_Result != null && DateTime.TryParse(_Result, out _DateTimeResult))
            {
                Variable = _DateTimeResult;
            }
            else Variable = null;
        }
        public static DateTime? ElementDateNullable(this XElement ElementPere, string Element)
        {
            string _Result;
            DateTime _DateTimeResult;
            if (ElementPere.ElementExits(Element, out _Result) && _Result != null && DateTime.TryParse(_Result, out _DateTimeResult))
            {
                return _DateTimeResult;
            }
            return null;
        }
        /// <summary>
        /// A missing element or unparsable text sets the variable to default(DateTime), not null.
        /// </summary>
        public static void ElementDate(this XElement ElementPere, string Element, ref DateTime Variable)
        {
            string _Result;
            if (!ElementPere.ElementExits(Element, out _Result))
            {
                Variable = default(DateTime);
                return;
            }
            DateTime _DateTimeResult;
            if (_Result != null && DateTime.TryParse(_Result, out _DateTimeResult))
            {
                Variable = _DateTimeResult;
            }
            else Variable = default(DateTime);
        }
        public static DateTime ElementDate(this XElement ElementPere, string Element)
        {
            string _Result;
            DateTime _DateTimeResult;
            if (ElementPere.ElementExits(Element, out _Result) && _Result != null && DateTime.TryParse(_Result, out _DateTimeResult))
            {
                return _DateTimeResult;
            }
            return default(DateTime);
        }
        /// <summary>
        /// A missing element or non-integer text gives 0, so ElementIntNullable is needed to tell
        /// absence apart from a stored zero.
        /// </summary>
        public static int ElementInt(this XElement ElementPere, string Element)
        {
            string _Result;
            int _IntResult;
            if (ElementPere.ElementExits(Element, out _Result) && _Result != null && int.TryParse(_Result, out _IntResult))
            {
                return _IntResult;
            }
            return 0;
        }
        public static int? ElementIntNullable(this XElement ElementPere, string Element)
        {
            string _Result;
            int _IntResult;
            if (ElementPere.ElementExits(Element, out _Result) && _Result != null && int.TryParse(_Result, out _IntResult))
            {
                return _IntResult;
            }
            return null;
        }
        /// <summary>
        /// double.TryParse here follows the current culture, so text like "1.5" versus "1,5" may
        /// parse differently depending on machine settings. Any failure gives 0.
        /// </summary>
        public static double ElementDouble(this XElement ElementPere, string Element)
        {
            string _Result;
            double _DoubleResult;
            if (ElementPere.ElementExits(Element, out _Result) && _Result != null && double.TryParse(_Result, out _DoubleResult))
            {
                return _DoubleResult;
            }
            return 0;
        }
        public static double? ElementDoubleNullable(this XElement ElementPere, string Element)
        {
            string _Result;
            double _DoubleResult;
            if (ElementPere.ElementExits(Element, out _Result) && _Result != null && double.TryParse(_Result, out _DoubleResult))
            {
                return _DoubleResult;
            }
            return null;
        }
        /// <summary>
        /// Same accepted forms as AttributBoolNullable: true/false words and the integers 0 and 1.
        /// An absent element or unrecognised text gives false directly.
        /// </summary>
        public static bool ElementBool(this XElement ElementPere, string Element)
        {
            string _Result;
            if (ElementPere.ElementExits(Element, out _Result) && _Result != null)
            {
                bool _BoolResult;
                if (bool.TryParse(_Result, out _BoolResult))
                {
                    return _BoolResult; // true or false
                }
                int _Int = -1;
                if (int.TryParse(_Result, out _Int))
                {
                    if (_Int == 0 || _Int == 1) return (_Int == 1);
                }
            }
            return false;
        }
        /// <summary>
        /// Nullable form of ElementBool: null for a missing element or for text that is neither a
        /// bool word nor 0 or 1.
        /// </summary>
        public static bool? ElementBoolNullable(this XElement ElementPere, string Element)
        {
            string _Result;
            if (ElementPere.ElementExits(Element, out _Result) && _Result != null)
            {
                bool _BoolResult;
                if (bool.TryParse(_Result, out _BoolResult))
                {
                    return _BoolResult; // true or false
                }
                int _Int = -1;
                if (int.TryParse(_Result, out _Int))
                {
                    if (_Int == 0 || _Int == 1) return (_Int == 1);
                }
            }
            return null;
        }
        /// <summary>
        /// Returns string.Empty for a missing element, whereas ElementStringNullable returns null.
        /// </summary>
        public static string ElementString(this XElement ElementPere, string Element)
        {
            string _Result;
            if (ElementPere.ElementExits(Element, out _Result))
            {
                return _Result;
            }
            return string.Empty;
        }
        /// <summary>
        /// Ignores the boolean result and relies on ElementExits setting the out value to null when
        /// the element is missing.
        /// </summary>
        public static string ElementStringNullable(this XElement ElementPere, string Element)
        {
            string _Result;
            ElementPere.ElementExits(Element, out _Result);
            return _Result;
        }
        #endregion

        /// <summary>
        /// Returns null when the name is null, the file does not exist, or reading or parsing
        /// throws. Only the thrown case is logged; a missing file returns null silently.
        /// </summary>
        public static XDocument XmlFileToDocument(string SrcFilename, ILogManager logger)
        {
            XDocument _Result = null;
            if (SrcFilename != null && System.IO.File.Exists(SrcFilename))
            {
                try
                {
                    // The whole file is read into a string and parsed, so the reader is closed
                    // before the document is used.
                    using (var sr = new StreamReader(SrcFilename))
                    {
                        _Result = XDocument.Parse(sr.ReadToEnd());
                    }
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.Error(LogPrefix + " : Parse xml Document from " + SrcFilename + " Error : " + ex.Message);
                }

            }
            return _Result;
        }


        /// <summary>
        /// Saves only when the target's folder already exists; no folder is created. A bare name
        /// like "out.xml" has an empty directory part, which Directory.Exists rejects, so such a
        /// name returns false without saving. A save that throws is logged and also returns false.
        /// </summary>
        public static bool DocumentToXmlFile(string DstFilename, XDocument DstDocument, ILogManager logger)
        {
            if (DstFilename != null && Directory.Exists(Path.GetDirectoryName(DstFilename)))
            {
                try
                {
                    DstDocument.Save(DstFilename);
                    return true;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.Error(LogPrefix + " : save xml Document to " + DstFilename + " Error : " + ex.Message);
                }

            }
            return false;
        }





        /// <summary>
        /// Builds an XmlSerializer for T and reads the whole document through an XmlReader. Any
        /// failure, such as a root element that does not match T, is logged. In that case
        /// default(T) is returned, which is null for reference types.
        /// </summary>
        public static T Deserialize<T>(XDocument xmlDocument, ILogManager logger)
        {
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(T));
                using (XmlReader reader = xmlDocument.CreateReader())
                {
                    return (T)deserializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                if (logger != null) logger.Error(LogPrefix + " : Deserialize Error : " + ex.Message);
            }
            return default(T);
        }


        /// <summary>
        /// Writes obj into the given document through the writer the document creates, using ns for
        /// namespace prefixes. An XDocument holds only one root element, so the document should not
        /// already have one. Any exception is logged and gives false.
        /// </summary>
        public static bool Serialize<T>(XDocument xmlDocument, T obj, XmlSerializerNamespaces ns, ILogManager logger)
        {
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(T));
                using (XmlWriter writer = xmlDocument.CreateWriter())
                {
                    deserializer.Serialize(writer, obj, ns);
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (logger != null) logger.Error(LogPrefix + " : load xml Document Error : " + ex.Message);
            }
            return false;
        }
    }
}
