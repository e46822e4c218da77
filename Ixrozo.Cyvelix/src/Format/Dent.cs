#region Entêtes
// ----------------------------------------------------------------------
// Fichier  : Dent.cs
//
// Classe   : Dent
//
// Role     : utilisé pour renvoyer les numèros de dents en fonction de la normalisation
//
//            Pour le modéliser il suffit de créer 2 dictionnaires
//
//                  DentFromFDITable      dictionnaire Numerotation FDI-> Numerotation
//                  DentToFDITable        dictionnaire Numerotation-> Numerotation FDI
#endregion Entêtes

using System;
using System.Collections.Generic;

namespace Ixrozo.Cyvelix.Format
{
    /// <summary>
    /// Classe qui gère les systèmes de classification des dents
    /// </summary>
    public class Dent
    {
        #region Propriétes

        /// <summary>
        /// Type de système de numérotation
        /// </summary>
        public enum DentNumerotationSystems
        {
            /// <summary>
            /// Pas de système défini
            /// </summary>
            None = 0,

            /// <summary>
            /// Système de numérotation FDI
            /// </summary>
            FDI,

            /// <summary>
            /// Système de numérotation Universel
            /// </summary>
            Universel
        }

        #endregion Propriétes

      
        /// <summary>
        /// Holds the active numbering system for the whole process. As a static enum field it
        /// starts at None (0) until Init or the property setter assigns it. While it is None, the
        /// single-code converters return their input unchanged and CheckValue rejects every value.
        /// </summary>
        static DentNumerotationSystems dentNumerotationSystem;

        /// <summary>
        /// Gets or sets the dent numerotation system.
        /// </summary>
        /// <value>The dent numerotation system.</value>
        public static DentNumerotationSystems DentNumerotationSystem
        {
            get
            {
               
                return dentNumerotationSystem;
            }
            set
            {
                dentNumerotationSystem = value;
                // Each assignment rebuilds the lookup tables at once, so the dictionaries match
                // the system just set. The bool that InitCodeTable returns is dropped here, so an
                // unsupported value stays assigned and is only reported through the warning log.
                InitCodeTable();
            }
        }


        #region Attributs

        /// <summary>
        /// Valeurs correctes des numéros de dents en classification FDI
        /// </summary>
        static List<string> correctFDIValues;
        static List<string> CorrectFDIValues 
        {
            get{
                 // The list is built on first read and kept afterward. It holds 32 permanent FDI
                 // codes (quadrants 1–4, positions 1–8) and 20 deciduous codes (quadrants 5–8,
                 // positions 1–5), 52 entries in all. The supernumerary "9xx" form isn't listed;
                 // callers test it by dropping the leading 9 and checking the rest.
                 if (correctFDIValues== null)
                 {
                     correctFDIValues = new List<string>();
                     correctFDIValues.AddRange(new string[] {"11","12","13","14","15","16","17","18", 
                                          "21","22","23","24","25","26","27","28", 
                                          "31","32","33","34","35","36","37","38", 
                                          "41","42","43","44","45","46","47","48", 
                                          "51","52","53","54","55",
                                          "61","62","63","64","65",
                                          "71","72","73","74","75",
                                          "81","82","83","84","85"});
                 }
                 return correctFDIValues;
            }
        
        }
        /// <summary>
        /// Valeurs correctes des numéros de dents en classification universelle
        /// </summary>
        static List<string> correctUniverselValues;
        static List<string> CorrectUniverselValues 
        {
            get{
                 // Built lazily in the same way: the numbers 1–32 for permanent teeth and the
                 // letters A–T for deciduous ones, 52 entries. Letters are upper case only, so
                 // lower-case letters and the "s" suffix are accepted by CheckValue through its
                 // regex, not through this list.
                 if (correctUniverselValues == null)
                 {
                     correctUniverselValues = new List<string>();
                     correctUniverselValues.AddRange(new string[] { "1", "2", "3", "4", "5", "6", "7", "8", 
                                          "9", "10", "11", "12", "13", "14", "15", "16", 
                                          "17", "18", "19", "20", "21", "22", "23", "24", 
                                          "25", "26", "27", "28", "29", "30", "31", "32", 
                                          "A", "B", "C","D","E","F","G","H","I","J","K","L","M","N",
                                          "O","P","Q","R","S","T"});
                 }
                 return correctUniverselValues;
            }

        }

        /// <summary>
        /// Dictionnaire Numerotation FDI -> Numérotation
        /// </summary>
        public static Dictionary<string, string> DentFromFDITable;

        /// <summary>
        /// Dictionnaire Numérotation -> Numerotation FDI
        /// </summary>
        public static Dictionary<string, string> DentToFDITable;

        #region variables intermèdiaires
        /// <summary>
        /// Scratch values shared by CodeFromFDI and CodeToFDI. Because they are static, every call
        /// writes into the same fields. Each call resets strDent before its lookup so a result left
        /// by an earlier call isn't returned.
        /// </summary>
        static string strDent=null;
        static int intCodeDent;


        #endregion variables intermèdiaires

        #endregion Attributs

        #region méthodes de classe
        /// <summary>
        /// Initialisation des variables du module
        /// </summary>
        public static void Init()
        {
            // Reads the "ClassificationTooth" application parameter, with "1" as its fallback.
            // Following the enum order, 0 is None, 1 is FDI and 2 is Universel. A numeric value
            // outside the enum, such as "5", still casts without error and reaches InitCodeTable,
            // which logs a warning. Non-numeric or negative text makes Convert.ToUInt32 throw, and
            // the catch forces FDI.
            try
            {
                string param = Configuration.ParameterAccess.GetParamValue(Configuration.Parameter.RangeParameter.Application, "Configuration", "ClassificationTooth", "1");
                // Assigning through the property rather than the field is what triggers the table
                // rebuild.
                DentNumerotationSystem = (DentNumerotationSystems)Convert.ToUInt32(param);
            }
            catch (System.Exception ex)
            {
                // The fallback also goes through the property, so the tables are rebuilt for FDI
                // before the error is logged.
                DentNumerotationSystem = DentNumerotationSystems.FDI;
                Diagnostic.Log.LogManage.WriteLog(Ixrozo.Cyvelix.Diagnostic.Log.LogManage.LogLevel.Error, "Tooth classification system is incorrect", true);
                Ixrozo.Cyvelix.Exception.ExceptionManager.CatchException(ex);
            }
        }

        /// <summary>
        /// initialisation des tables de codes des dents
        /// </summary>
        static bool InitCodeTable()
        {
            bool bRetour = true;
            try
            {
                // Clearing first lets the Universel case run its Adds again when the system is
                // reassigned. Without it, the second Add of "11" would throw ArgumentException for
                // a duplicate key, and the catch would report failure.
                if (DentFromFDITable != null)
                {
                    DentFromFDITable.Clear();
                }
                if (DentToFDITable != null)
                {
                    DentToFDITable.Clear();
                }
                // Dictionaries are only created for non-FDI systems; under FDI they may stay null.
                // The FDI branches of the converters never read them.
                if (dentNumerotationSystem != DentNumerotationSystems.FDI)
                {
                    if (DentFromFDITable == null)
                    {
                        DentFromFDITable = new Dictionary<string, string>();
                    }
                    if (DentToFDITable == null)
                    {
                        DentToFDITable = new Dictionary<string, string>();
                    }
                }
                switch (dentNumerotationSystem)
                {
                    case DentNumerotationSystems.Universel:
                        // Maps FDI to Universel for permanent teeth. Quadrant 1 (11–18) runs
                        // backward onto 8–1, quadrant 2 (21–28) onto 9–16, quadrant 3 (31–38)
                        // backward onto 24–17 and quadrant 4 (41–48) onto 25–32. For example, 36
                        // becomes 19 and 46 becomes 30.
                        DentFromFDITable.Add("11", "8");
                        DentFromFDITable.Add("12", "7");
                        DentFromFDITable.Add("13", "6");
                        DentFromFDITable.Add("14", "5");
                        DentFromFDITable.Add("15", "4");
                        DentFromFDITable.Add("16", "3");
                        DentFromFDITable.Add("17", "2");
                        DentFromFDITable.Add("18", "1");
                        DentFromFDITable.Add("21", "9");
                        DentFromFDITable.Add("22", "10");
                        DentFromFDITable.Add("23", "11");
                        DentFromFDITable.Add("24", "12");
                        DentFromFDITable.Add("25", "13");
                        DentFromFDITable.Add("26", "14");
                        DentFromFDITable.Add("27", "15");
                        DentFromFDITable.Add("28", "16");
                        DentFromFDITable.Add("31", "24");
                        DentFromFDITable.Add("32", "23");
                        DentFromFDITable.Add("33", "22");
                        DentFromFDITable.Add("34", "21");
                        DentFromFDITable.Add("35", "20");
                        DentFromFDITable.Add("36", "19");
                        DentFromFDITable.Add("37", "18");
                        DentFromFDITable.Add("38", "17");
                        DentFromFDITable.Add("41", "25");
                        DentFromFDITable.Add("42", "26");
                        DentFromFDITable.Add("43", "27");
                        DentFromFDITable.Add("44", "28");
                        DentFromFDITable.Add("45", "29");
                        DentFromFDITable.Add("46", "30");
                        DentFromFDITable.Add("47", "31");
                        DentFromFDITable.Add("48", "32");
                        // Deciduous teeth map to letters: 55–51 to A–E, 61–65 to F–J, 75–71 to K–O
                        // and 81–85 to P–T. For example, 53 becomes C and 74 becomes L.
                        DentFromFDITable.Add("51", "E");
                        DentFromFDITable.Add("52", "D");
                        DentFromFDITable.Add("53", "C");
                        DentFromFDITable.Add("54", "B");
                        DentFromFDITable.Add("55", "A");
                        DentFromFDITable.Add("61", "F");
                        DentFromFDITable.Add("62", "G");
                        DentFromFDITable.Add("63", "H");
                        DentFromFDITable.Add("64", "I");
                        DentFromFDITable.Add("65", "J");
                        DentFromFDITable.Add("71", "O");
                        DentFromFDITable.Add("72", "N");
                        DentFromFDITable.Add("73", "M");
                        DentFromFDITable.Add("74", "L");
                        DentFromFDITable.Add("75", "K");
                        DentFromFDITable.Add("81", "P");
                        DentFromFDITable.Add("82", "Q");
                        DentFromFDITable.Add("83", "R");
                        DentFromFDITable.Add("84", "S");
                        DentFromFDITable.Add("85", "T");

                        // This table is the exact inverse of the one above, with key and value
                        // swapped, 52 entries each way. The two must be edited together, or a
                        // round trip through CodeFromFDI and CodeToFDI stops returning the
                        // original code.
                        DentToFDITable.Add("8", "11");
                        DentToFDITable.Add("7", "12");
                        DentToFDITable.Add("6", "13");
                        DentToFDITable.Add("5", "14");
                        DentToFDITable.Add("4", "15");
                        DentToFDITable.Add("3", "16");
                        DentToFDITable.Add("2", "17");
                        DentToFDITable.Add("1", "18");
                        DentToFDITable.Add("9", "21");
                        DentToFDITable.Add("10", "22");
                        DentToFDITable.Add("11", "23");
                        DentToFDITable.Add("12", "24");
                        DentToFDITable.Add("13", "25");
                        DentToFDITable.Add("14", "26");
                        DentToFDITable.Add("15", "27");
                        DentToFDITable.Add("16", "28");
                        DentToFDITable.Add("24", "31");
                        DentToFDITable.Add("23", "32");
                        DentToFDITable.Add("22", "33");
                        DentToFDITable.Add("21", "34");
                        DentToFDITable.Add("20", "35");
                        DentToFDITable.Add("19", "36");
                        DentToFDITable.Add("18", "37");
                        DentToFDITable.Add("17", "38");
                        DentToFDITable.Add("25", "41");
                        DentToFDITable.Add("26", "42");
                        DentToFDITable.Add("27", "43");
                        DentToFDITable.Add("28", "44");
                        DentToFDITable.Add("29", "45");
                        DentToFDITable.Add("30", "46");
                        DentToFDITable.Add("31", "47");
                        DentToFDITable.Add("32", "48");
                        DentToFDITable.Add("E", "51");
                        DentToFDITable.Add("D", "52");
                        DentToFDITable.Add("C", "53");
                        DentToFDITable.Add("B", "54");
                        DentToFDITable.Add("A", "55");
                        DentToFDITable.Add("F", "61");
                        DentToFDITable.Add("G", "62");
                        DentToFDITable.Add("H", "63");
                        DentToFDITable.Add("I", "64");
                        DentToFDITable.Add("J", "65");
                        DentToFDITable.Add("O", "71");
                        DentToFDITable.Add("N", "72");
                        DentToFDITable.Add("M", "73");
                        DentToFDITable.Add("L", "74");
                        DentToFDITable.Add("K", "75");
                        DentToFDITable.Add("P", "81");
                        DentToFDITable.Add("Q", "82");
                        DentToFDITable.Add("R", "83");
                        DentToFDITable.Add("S", "84");
                        DentToFDITable.Add("T", "85");
                        break;

                    case DentNumerotationSystems.FDI:
                        // on est déjà ajusté sur le FDI
                        break;

                    // None and any out-of-range value leave the tables empty (created but not
                    // filled) and report failure.
                    case DentNumerotationSystems.None:
                    default:
                        Ixrozo.Cyvelix.Diagnostic.Log.LogManage.WriteLog(Ixrozo.Cyvelix.Diagnostic.Log.LogManage.LogLevel.Warn, "Tooth classification system is incorrect");
                        bRetour = false;
                        break;
                }
            }
            catch (System.Exception ex)
            {
                Ixrozo.Cyvelix.Exception.ExceptionManager.CatchException(ex);
                Diagnostic.Log.LogManage.WriteLog(Ixrozo.Cyvelix.Diagnostic.Log.LogManage.LogLevel.Warn, "Tooth classification system is incorrect");
                bRetour = false;
            }

            // Returns true only for FDI, and for Universel when every Add succeeded.
            return bRetour;
        }

        /// <summary>
        /// Converti le numéro d'une dent en FDI en numéro usuel
        /// </summary>
        /// <param name="codeDentFDI">Numéro de dent FDI</param>
        /// <returns>Numéro de dent en système usuel</returns>
        public static string CodeFromFDI(string codeDentFDI)
        {
            // Null or empty input gives an empty string, not null.
            if (string.IsNullOrEmpty(codeDentFDI))
            {
                return string.Empty;
            }
            try
            {
                switch (dentNumerotationSystem)
                {
                    // None and FDI need no table, because the code is already in the output
                    // numbering.
                    case DentNumerotationSystems.None:
                    case DentNumerotationSystems.FDI:
                        return codeDentFDI;
                    case DentNumerotationSystems.Universel:
                        // The numeric value picks the branch. Below 100 is a plain two-digit code
                        // looked up directly; 100 and above is a supernumerary "9xx" code whose
                        // last two digits are looked up. Non-numeric input makes Convert.ToInt32
                        // throw, and the catch returns it unchanged.
                        intCodeDent = Convert.ToInt32(codeDentFDI);
                        strDent = null;
                        if (intCodeDent < 100)
                        {
                            DentFromFDITable.TryGetValue(codeDentFDI, out strDent);
                        }
                        else
                        {
                            // The leading "9" is dropped before the lookup. Permanent teeth (below
                            // 950) become the Universel number plus 50: "911" gives "11", then
                            // "8", then "58". Deciduous teeth (950 and above) get an "S" after the
                            // letter: "953" gives "53", then "C", then "CS".
                            DentFromFDITable.TryGetValue(codeDentFDI.Substring(1, 2), out strDent);
                            if (intCodeDent < 950)
                            {
                                strDent = Convert.ToString(Convert.ToInt32(strDent) + 50);
                            }
                            else
                            {
                                strDent += "S";
                            }
                        }
                        return strDent;
                    default:
                        return codeDentFDI;
                }
            }
            catch (System.Exception ex)
            {
                // Any conversion failure, including a number too large for Int32, is logged and
                // the input is returned as it was.
                Ixrozo.Cyvelix.Exception.ExceptionManager.CatchException(ex);
                return codeDentFDI;
            }
        }

        /// <summary>
        /// Converti le numéro d'une dent de type usuel en numéro FDI
        /// </summary>
        /// <param name="codeDentUsuel">Numéro de dent en système usuel</param>
        /// <returns>Numéro de dent FDI</returns>
        public static string CodeToFDI(string codeDentUsuel)
        {
            if (string.IsNullOrEmpty(codeDentUsuel))
            {
                // Unlike CodeFromFDI, null or empty input is returned as given rather than turned
                // into "".
                return codeDentUsuel;
            }
            try
            {
                switch (dentNumerotationSystem)
                {
                    case DentNumerotationSystems.None:
                    case DentNumerotationSystems.FDI:
                        return codeDentUsuel;
                    case DentNumerotationSystems.Universel:
                        strDent = null;
                        try
                        {
                            // Numeric text is a permanent tooth. Convert.ToInt32 throws
                            // FormatException for letters, which sends deciduous codes to the
                            // catch. There intCodeDent is set to -1, so the numeric branch below
                            // is skipped.
                            intCodeDent = Convert.ToInt32(codeDentUsuel);
                        }
                        catch (FormatException)
                        {
                            intCodeDent = -1;
                            // A single letter is looked up directly, so "C" gives "53". Longer
                            // text is read as a letter plus suffix: only its first character is
                            // looked up and "9" is prepended, so "CS" gives "C", then "53", then
                            // "953".
                            if (codeDentUsuel.Length == 1)
                            {
                                DentToFDITable.TryGetValue(codeDentUsuel, out strDent);
                            }
                            else
                            {
                                DentToFDITable.TryGetValue(codeDentUsuel.Substring(0, 1), out strDent);
                                strDent = "9" + strDent;
                            }
                        }
                        if (intCodeDent > 0)
                        {
                            // Numbers above 50 are supernumerary permanent teeth: subtract 50,
                            // look up, then prefix "9". So "58" gives "8", then "11", then "911".
                            // Numbers 1–50 are looked up as given, so "19" gives "36".
                            if (intCodeDent > 50)
                            {
                                DentToFDITable.TryGetValue(Convert.ToString((intCodeDent - 50)), out strDent);
                                strDent = "9" + strDent;
                            }
                            else
                            {
                                DentToFDITable.TryGetValue(codeDentUsuel, out strDent);
                            }
                        }
                        return strDent;
                    default:
                        return codeDentUsuel;
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions other than FormatException, such as OverflowException from a very
                // long number, land here.
                Ixrozo.Cyvelix.Exception.ExceptionManager.CatchException(ex);
                return codeDentUsuel;
            }
        }

        /// <summary>
        /// Convertit une liste de dents formatée séparées par des ; de la numérotation FDI vers le système courant
        /// </summary>
        /// <param name="codeDentFDI">numéro de dent FDI </param>
        /// <returns>Retourne la liste de dents formatées séparées par des ;</returns>
        public static string CodeStringFromFDI(string codeDentFDI)
        {
            try
            {
                if (string.IsNullOrEmpty(codeDentFDI))
                {
                    return "";
                }
                // Input made only of ';' characters is treated as empty.
                if (string.IsNullOrEmpty(codeDentFDI.Replace(";", "")))
                {
                    return "";
                }
                // Wrapping the text in ';' puts every code between two separators, which the scan
                // below needs in order to find the first and last codes.
                if (!codeDentFDI.StartsWith(";"))
                {
                    codeDentFDI = ";" + codeDentFDI;
                }
                if (!codeDentFDI.EndsWith(";"))
                {
                    codeDentFDI += ";";
                }
                if (dentNumerotationSystem == DentNumerotationSystems.FDI)
                {
                    // Under FDI the normalized string is returned without touching the codes. None
                    // goes through the scan instead, where CodeFromFDI leaves each code unchanged.
                    return codeDentFDI;
                }
                else
                {
                    // Both ';' (list) and '-' (range) count as separators. Each is copied to the
                    // output in place, so ranges survive conversion.
                    string s = ";-";
                    char[] CArr = s.ToCharArray();
                    string res = ";";
                    string res2 = ";";
                    int iFirst = 0, iSecond = 0;
                    int iPos = 0;
                    // Each pass takes the text between the separator at iFirst and the next one at
                    // iSecond, converts it, and appends it followed by that next separator. iPos
                    // then moves to iSecond, so that separator opens the next code. Trace in
                    // Universel: for ";11-18;", "11" gives "8" and "-", then "18" gives "1" and
                    // ";", so the result is ";8-1;". Empty text between two adjacent separators
                    // converts to "", so ";;" is kept.
                    while (iPos < codeDentFDI.Length && iFirst > -1)
                    {
                        iFirst = codeDentFDI.IndexOfAny(CArr, iPos);
                        if (iFirst == -1)
                            break;
                        iSecond = codeDentFDI.IndexOfAny(CArr, iFirst + 1);
                        if (iSecond == -1)
                            break;

                        res2 = codeDentFDI.Substring(iSecond, 1);
                        res += CodeFromFDI(codeDentFDI.Substring(iFirst + 1, iSecond - iFirst - 1));
                        res += res2;

                        iPos = iSecond;
                    }
                    // The result always starts with ';'. The scan ends at the last separator
                    // because none follows it.
                    return res;
                }
            }
            catch (System.Exception ex)
            {
                Ixrozo.Cyvelix.Exception.ExceptionManager.CatchException(ex);
                return codeDentFDI;
            }
        }

        /// <summary>
        /// Convertit une liste de dents formatée séparées par des ; en numérotation FDI à partir d'un système supplémentaire
        /// </summary>
        /// <param name="codeDentUsuel">numéro de dent au format usuel</param>
        /// <returns>Retourne la liste de dents formatées séparées par des ;</returns>
        public static string CodeStringToFDI(string codeDentUsuel)
        {
            try
            {
                if (string.IsNullOrEmpty(codeDentUsuel))
                {
                    return "";
                }
                if (string.IsNullOrEmpty(codeDentUsuel.Replace(";", "")))
                {
                    return "";
                }
                if (!codeDentUsuel.StartsWith(";"))
                {
                    codeDentUsuel = ";" + codeDentUsuel;
                }
                if (!codeDentUsuel.EndsWith(";"))
                {
                    codeDentUsuel += ";";
                }
                // There is no FDI shortcut here, but CodeToFDI returns each code unchanged under
                // FDI and None, so the result is the normalized input.
                string s = ";-";
                char[] CArr = s.ToCharArray();

                string res = ";";
                string res2 = ";";
                int iFirst = 0, iSecond = 0;
                int iPos = 0;
                // Same separator walk as CodeStringFromFDI, calling CodeToFDI instead. In
                // Universel, ";C;58;" gives ";53;911;", and "1-8" gives ";18-11;".
                while (iPos < codeDentUsuel.Length && iFirst > -1)
                {
                    iFirst = codeDentUsuel.IndexOfAny(CArr, iPos);
                    if (iFirst == -1)
                        break;
                    iSecond = codeDentUsuel.IndexOfAny(CArr, iFirst + 1);
                    if (iSecond == -1)
                        break;

                    res2 = codeDentUsuel.Substring(iSecond, 1);
                    res += CodeToFDI(codeDentUsuel.Substring(iFirst + 1, iSecond - iFirst - 1));
                    res += res2;

                    iPos = iSecond;
                }
                return res;
            }
            catch (System.Exception ex)
            {
                Ixrozo.Cyvelix.Exception.ExceptionManager.CatchException(ex);
                return codeDentUsuel;
            }
        }

        /// <summary>
        /// Vérifie qu'un numéro de dent est correct en classification FDI
        /// </summary>
        /// <param name="value">Valeur de la dent</param>
        /// <returns>Retourne vrai si c'est une valeur correcte</returns>
        public static bool CorrectFDIToothNumber(string value)
        {
            try
            {
                // Accepts a listed code, or "9" followed by a listed code. So "36" and "936" pass,
                // while "19" and "999" fail. A null value fails Contains and then throws on
                // value.Length, which the catch turns into false.
                if (CorrectFDIValues.Contains(value) || ((value.Length == 3) && (value[0] == '9') && CorrectFDIValues.Contains(value.Substring(1))))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Vérifie une liste de dents formatée en classification FDI
        /// </summary>
        /// <param name="value">Liste de dents</param>
        /// <returns>Retourne vrai si c'est une valeur correcte</returns>
        public static bool CorrectFDITeethList(string value)
        {
            try
            {
                // Ranges are expanded first, so every tooth in a range is checked. "11-14" becomes
                // ";11;12;13;14;", while "18-21" also produces 19 and 20 and so fails. If
                // expansion fails it returns null, the Split below throws, and the catch returns
                // false.
                value = Dent.FormatteListeDents(value);
                // The leading and trailing ';' produce empty first and last entries, which the
                // loop skips.
                string[] phrases = value.Split(';');
                bool correct = true;
                // The loop stops at the first invalid number. A null or empty list formats to "",
                // whose single empty entry is skipped, so that list is reported as correct.
                for (int i = 0; i < phrases.GetLength(0); i++)
                {
                    if (phrases[i] != "")
                    {
                        correct = Dent.CorrectFDIToothNumber(phrases[i]);
                    }
                    if (!correct)
                    {
                        break;
                    }
                }
                return correct;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Vérifie un numéro de dent dans le système de numérotation courant
        /// </summary>
        /// <param name="value">Numéro de dent</param>
        /// <param name="complete">Vrai si la saisie est terminée</param>
        /// <returns>Retourne vrai si c'est une valeur correcte</returns>
        public static bool CheckValue(string value, bool complete)
        {
            if (value == null)
            {
                return false;
            }

            // FDI checks depend on whether input is finished, while Universel applies one rule set
            // either way.
            switch (dentNumerotationSystem)
            {
                case DentNumerotationSystems.FDI:
                    // Once input is complete, the value must be a listed FDI number or its
                    // supernumerary "9xx" form.
                    if (complete)
                    {
                        //vérification dans l'éliste des dents du système FDI
                        if (!CorrectFDIToothNumber(value))
                        {
                            return false;
                        }
                    }
                    else if (CorrectFDIValues.Contains(value) || ((value.Length == 3) && (value[0] == '9') && CorrectFDIValues.Contains(value.Substring(1))))
                    {
                        // While typing, a value that already forms a full code is accepted at
                        // once.
                        return true;
                    }
                    else
                    {
                        //On est en cours de saisie vérification du squelette du numéro
                        System.Text.RegularExpressions.Regex rxFDI = new System.Text.RegularExpressions.Regex("^(\\d{1,3})$");
                        // Otherwise the value must still be able to grow into a valid code, so
                        // only one to three digits can pass.
                        if (!rxFDI.Match(value).Success)
                        {
                            return false;
                        }
                        //Si le numéro est de 2 et ne commence pas par 9 c'est pas correct
                        if (value.Length == 2)
                        {
                            // A two-digit value not in the list can only grow into the start of a
                            // "9xx" code. So "91" passes while "19" fails.
                            if (!value.StartsWith("9"))
                            {
                                return false;
                            }
                        }
                        //Si le numéro est de 3 c'est pas correct
                        else if (value.Length == 3)
                        {
                            // Three digits that aren't already valid can't be extended, because no
                            // code is longer than three.
                            return false;
                        }
                        //Si le numéro commence par 0 c'est pas correct
                        if (value.StartsWith("0"))
                        {
                            // Only a lone "0" reaches this test, since two-digit values must start
                            // with 9. The digits 1–9 pass as possible first digits.
                            return false;
                        }

                    }
                    // Accepted FDI input falls through to the final return true.
                    break;
                case DentNumerotationSystems.Universel:
                    {
                        System.Text.RegularExpressions.Regex rxChiffre;

                        // Universel ignores the complete flag, so the same rules apply while
                        // typing and after.
                        if (CorrectUniverselValues.Contains(value))
                        {
                            return true;
                        }
                        else
                        {
                            // One letter A-T in either case, optionally followed by an 's' in
                            // either case, is accepted as a deciduous tooth or its supernumerary
                            // form, e.g. "E", "es" or "ES".
                            rxChiffre = new System.Text.RegularExpressions.Regex("^[a-tA-T]{1}[sS]?$");
                            if (rxChiffre.Match(value).Success)
                            {
                                return true;
                            }
                            else if(int.TryParse(value, out int num) && num > 50 && CorrectUniverselValues.Contains("" + (num - 50) ))
                            {
                                // Numbers 51–82 are accepted as supernumerary permanent teeth,
                                // since subtracting 50 gives a listed 1–32. This matches the +50
                                // that CodeFromFDI applies.
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                case DentNumerotationSystems.None:
                default:
                    // With None or an unknown system, no value is valid.
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Formatte une chaine avec un ou plusieurs numéros de dents en liste de dents séparées par des ';'
        /// </summary>
        /// <param name="dents">liste de dents</param>
        /// <returns>Liste des dents formatées</returns>
        public static string FormatteListeDents(string dents)
        {
            string res;
            try
            {
                // Null or empty input yields "" without the ';' wrapping.
                res = "";
                if (!string.IsNullOrEmpty(dents))
                {
                    // Only the text around the first '-' is used: the part before it, and the part
                    // after it up to the next '-'.
                    if (dents.Contains("-"))
                    {
                        string strTemp1;
                        string strTemp2;
                        strTemp1 = dents.Split('-')[0];
                        strTemp2 = dents.Split('-')[1];
                        // A leading ';' is removed by taking the segment after the first ';', so
                        // ";11" gives "11".
                        if (strTemp1.StartsWith(";"))
                            strTemp1 = strTemp1.Split(';')[1];
                        // A trailing ';' is removed by keeping what comes before the first ';', so
                        // "14;" gives "14".
                        if (strTemp2.EndsWith(";"))
                            strTemp2 = strTemp2.Split(';')[0];
                        // int.Parse throws on letters or an empty part, such as Universel letters
                        // or "-14", and the catch then returns null.
                        int iPos1 = int.Parse(strTemp1);
                        int iPos2 = int.Parse(strTemp2);
                        // The range is inclusive, so "11-14" gives "11;12;13;14;". If the start is
                        // larger than the end nothing is added, and the wrapping below turns ""
                        // into ";".
                        for (int i = iPos1; i <= iPos2; i++)
                        {
                            res = res + i.ToString() + ";";
                        }
                    }
                    else
                    {
                        // Without '-' the text is kept as given and only wrapped in ';' below.
                        res = dents;
                    }
                    // Wrapping gives the same ";a;b;" shape that the list converters build, so
                    // Split(';') yields empty first and last entries.
                    if (!res.StartsWith(";"))
                    {
                        res = ";" + res;
                    }
                    if (!res.EndsWith(";"))
                    {
                        res = res + ";";
                    }
                }
            }
            catch
            {
                // Any failure returns null, so callers must handle null as well as "".
                res = null;
            }
            return res;
        }

        #endregion méthodes de classe
    }
}
