/*
 * Extension methods that read typed values from an XElement's attributes and child elements. They
 * are declared in System.Xml.Linq, so they are available wherever that namespace is imported.
 * Every reader goes through AttributExits or ElementExits, which report whether the item is
 * present and return its raw text, or null when it is missing. The int and bool attribute readers
 * use TryParse and fall back to 0, null or false. Element readers and all date readers call Parse
 * and throw on malformed text.
 */
using System;
using System.Globalization;

namespace System.Xml.Linq
{
    public static class XMLExtensions
    {
        /// <summary>Retourne la valeur nulle d'un Attribut en tenant compte des cas d'absence, d'abscence de valeur et de valeur nulle</summary>
        /// <param name="ElementPere">Element contenant l'Attribut recherch√©</param>
        /// <param name="Attribut">Nom de l'Attribut recherch√©</param>
        public static string AttributNullable(this XElement ElementPere, string Attribut)
        {
            // A present but empty attribute returns an empty string. Only a missing attribute
            // gives null.
            string Return;
            return AttributExits(ElementPere, Attribut, out Return) ? Return : null;
        }

        public static int AttributInt(this XElement ElementPere, string Attribut)
        {
            string AttributStr = AttributNullable(ElementPere, Attribut);
            int AttributInt;
            // Missing, empty and unparsable values all give 0, so "12a" cannot be told apart from
            // an absent attribute. Parsing uses the current culture.
            return !string.IsNullOrEmpty(AttributStr) && int.TryParse(AttributStr, out AttributInt) ? AttributInt : 0;
        }

        public static int? AttributIntNullable(this XElement ElementPere, string Attribut)
        {
            string AttributStr = AttributNullable(ElementPere, Attribut);
            int AttributInt;
            // Follows the same rules as AttributInt but returns null instead of 0, so a genuine 0
            // can be told apart from a missing value.
            return !string.IsNullOrEmpty(AttributStr) && int.TryParse(AttributStr, out AttributInt) ? AttributInt : new int?();
        }

        public static bool? AttributBoolNullable(this XElement ElementPere, string Attribut)
        {
            string AttributStr = AttributNullable(ElementPere, Attribut);
            bool AttributBool;
            // bool.TryParse accepts "true" or "False" in any case, with surrounding spaces. Values
            // such as "1" or "yes" give null.
            return !string.IsNullOrEmpty(AttributStr) && bool.TryParse(AttributStr, out AttributBool) ? (bool?)AttributBool : null;
        }
        public static bool AttributBool(this XElement ElementPere, string Attribut)
        {
            return AttributBoolNullable(ElementPere, Attribut) ?? false;
        }

        /// <seealso cref="AttributNullable(System.Xml.Linq.XElement,System.String)"/>
        public static string Attribut(this XElement ElementPere, string Attribut)
        {
            string Return;
            // A missing attribute gives string.Empty, so callers cannot tell an absent attribute
            // from an empty one.
            return AttributExits(ElementPere, Attribut, out Return) ? Return : string.Empty;
        }

        public static void AttributDateNullable(this XElement ElementPere, string Attribut, ref DateTime Variable)
        {
            string Return;
            // Leaves Variable unchanged when the attribute is missing, so the caller's earlier
            // value acts as the default. DateTime.Parse follows the current culture and throws
            // FormatException on text such as an empty value.
            if (AttributExits(ElementPere, Attribut, out Return)) if (Return != null) Variable = DateTime.Parse(Return);
        }
        public static DateTime AttributDateNullable(this XElement ElementPere, string Attribut)
        {
            string Return;
            // A missing attribute yields DateTime.MinValue. Present text is parsed as in the ref
            // overload.
            return (AttributExits(ElementPere, Attribut, out Return) && Return != null) ? DateTime.Parse(Return) : default(DateTime);
        }

        /// <summary>Fonction permettant de vérifier l'existance d'un attribut en vérifiant à la fois l'attribut en lui même et sa valeur</summary>
        /// <param name="ElementPere">Element contenant l'attribut</param>
        /// <param name="Attribut">Nom de l'attribut</param>
        /// <param name="Valeur">Variable contenant la valeur de l'attribut si celui si existe</param>
        public static bool AttributExits(this XElement ElementPere, string Attribut, out string Valeur)
        {
            // Attribut is converted implicitly to an XName with no namespace, so a namespaced
            // attribute is found only when given in {namespace}name form.
            bool Exists = ElementPere.Attribute(Attribut) != null;
            Valeur = Exists ? ElementPere.Attribute(Attribut).Value : null;
            return Exists;
        }

        public static bool ElementExits(this XElement ElementPere, string Attribut, out string Valeur)
        {
            bool Exists = ElementPere.Element(Attribut) != null;
            // Only the first child element with that name is used. Its Value is the concatenated
            // text of all its descendants, so <a><b>1</b><c>2</c></a> reads as "12".
            Valeur = Exists ? ElementPere.Element(Attribut).Value : null;
            return Exists;
        }
        public static void ElementDateNullable(this XElement ElementPere, string Attribut, ref DateTime Variable)
        {
            string Return;
            if (ElementExits(ElementPere, Attribut, out Return)) if (Return != null) Variable = DateTime.Parse(Return);
        }
        public static DateTime ElementDateNullable(this XElement ElementPere, string Attribut)
        {
            string Return;
            return (ElementExits(ElementPere, Attribut, out Return) && Return != null) ? DateTime.Parse(Return) : default(DateTime);
        }

        public static int ElementInt(this XElement ElementPere, string Attribut)
        {
            string Return;
            // Unlike AttributInt, an empty element such as <n/> or non-numeric text makes
            // int.Parse throw FormatException instead of returning 0.
            return (ElementExits(ElementPere, Attribut, out Return) && Return != null) ? int.Parse(Return) : 0;
        }

        public static int? ElementIntNullable(this XElement ElementPere, string Attribut)
        {
            string Return;
            return (ElementExits(ElementPere, Attribut, out Return) && Return != null) ? int.Parse(Return) : new int?();
        }

        public static double ElementDouble(this XElement ElementPere, string Attribut)
        {
            string Return;
            // The invariant culture means "1.5" reads as 1.5 even where the current culture uses a
            // comma as the decimal separator.
            return (ElementExits(ElementPere, Attribut, out Return) && Return != null) ? double.Parse((Return), CultureInfo.InvariantCulture) : 0;
        }

        public static double? ElementDoubleNullable(this XElement ElementPere, string Attribut)
        {
            string Return;
            return (ElementExits(ElementPere, Attribut, out Return) && Return != null) ? double.Parse(Return, CultureInfo.InvariantCulture) : new double?();
        }

        public static bool ElementBool(this XElement ElementPere, string Attribut)
        {
            string Return;
            // An absent element short-circuits to false. Present text other than a true/false word
            // makes bool.Parse throw.
            return (ElementExits(ElementPere, Attribut, out Return) && Return != null) && bool.Parse(Return);
        }

        public static string ElementString(this XElement ElementPere, string Attribut)
        {
            string Return;
            return ElementExits(ElementPere, Attribut, out Return) ? Return : string.Empty;
        }

        public static string ElementStringNullable(this XElement ElementPere, string Attribut)
        {
            string Return;
            // The existence flag is ignored because Valeur is already null when the element is
            // missing.
            ElementExits(ElementPere, Attribut, out Return);
            return Return;
        }
    }
}
