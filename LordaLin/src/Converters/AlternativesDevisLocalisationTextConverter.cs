/*
 * Turns an int bit mask of ConfigLocalisation flags into a French list of tooth-group labels for
 * display. Enum.GetValues supplies every ConfigLocalisation member in ascending value order, and
 * each member whose bits overlap the mask contributes a label to one shared StringBuilder.
 * Incisors, premolars and molars collapse to a single group label when the mask holds the whole
 * group mask; otherwise each numbered member gets its own label. A bool converter parameter
 * switches between a slash-joined short form and one label per line, and the conversion is
 * one-way.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using LordaLin.ViewModel;
 

namespace LordaLin.Converters
{
    public class AlternativesDevisLocalisationTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed bool parameter selects the short form. Null or any other type falls
            // back to the multi-line long form.
            bool OneLineShort = parameter is bool ? (bool)parameter : false;
            // A value that is not a boxed int, including null, yields an empty string rather than
            // an exception.
            if (value is int)
            {
                int localisation = (int)value;
                StringBuilder sbLoc = new StringBuilder();
                (from object L in Enum.GetValues(typeof(ConfigLocalisation))
                 select (ConfigLocalisation)L).ToList().ForEach(L => {
                        string locString = string.Empty;
                        // Both sides are cast to byte, so only the low eight bits of the mask take
                        // part in this membership test and higher bits of the int are ignored.
                        if (((byte)L & (byte)localisation) > 0)
                        {
                            switch (L)
                            {
                                case ConfigLocalisation.Ins_1:
                                case ConfigLocalisation.Ins_2:
                                    // Ins_1 and Ins_2 collapse together only when every bit of
                                    // Ins_2_1 is present in the mask. A partial set falls through
                                    // to the per-member labels below.
                                    if ((localisation & (byte)ConfigLocalisation.Ins_2_1) == (byte)ConfigLocalisation.Ins_2_1)
                                        locString = OneLineShort ? "inc" : "Incisives";
                                    else
                                    {
                                        switch (L)
                                        {
                                            case ConfigLocalisation.Ins_1:
                                                locString = OneLineShort ? "inc1" : "1ères incisives";
                                                break;
                                            case ConfigLocalisation.Ins_2:
                                                locString = OneLineShort ? "inc2" : "2ndes incisives";
                                                break;
                                        }
                                    }
                                    break;
                                case ConfigLocalisation.Can:
                                    locString = OneLineShort ? "can" : "Canines";
                                    break;
                                case ConfigLocalisation.Premo_1:
                                case ConfigLocalisation.Premo_2:
                                    if ((localisation & (byte)ConfigLocalisation.Premo_All) == (byte)ConfigLocalisation.Premo_All)
                                        locString = OneLineShort ? "pm" : "Prémolaires";
                                    else
                                    {
                                        switch (L)
                                        {
                                            case ConfigLocalisation.Premo_1:
                                                locString = OneLineShort ? "pm1" : "1ères prémolaires";
                                                break;
                                            case ConfigLocalisation.Premo_2:
                                                locString = OneLineShort ? "pm2" : "2ndes prémolaires";
                                                break;
                                        }
                                    }
                                    break;
                                case ConfigLocalisation.Mol_1:
                                case ConfigLocalisation.Mol_2:
                                case ConfigLocalisation.Mol_3:
                                    // Molars follow the same rule against Mol_All. With all its
                                    // bits set, Mol_1, Mol_2 and Mol_3 each produce "Molaires",
                                    // and the duplicate check below keeps one copy.
                                    if ((localisation & (byte)ConfigLocalisation.Mol_All) == (byte)ConfigLocalisation.Mol_All)
                                        locString = OneLineShort ? "mol" : "Molaires";
                                    else
                                    {
                                        switch (L)
                                        {
                                            case ConfigLocalisation.Mol_1:
                                                locString = OneLineShort ? "mol1" : "1ères molaires";
                                                break;
                                            case ConfigLocalisation.Mol_2:
                                                locString = OneLineShort ? "mol2" : "2ndes molaires";
                                                break;
                                            case ConfigLocalisation.Mol_3:
                                                locString = OneLineShort ? "mol3" : "3èmes molaires";
                                                break;
                                        }
                                    }
                                    break;
                            }
                            // The label is appended only if its text is not already in the
                            // builder, which turns repeated group labels from sibling members into
                            // a single entry. The test is a substring match on the text built so
                            // far.
                            if(!sbLoc.ToString().Contains(locString))
                            {
                                if (OneLineShort)
                                    sbLoc.AppendFormat("{0}/", locString);
                                else
                                    sbLoc.AppendLine(locString);
                            }
                        }
                    });
                // The short form ends each label with '/', so the last character is dropped:
                // "inc/" plus "can/" gives "inc/can". The long form trims the final line break
                // left by AppendLine.
                if (OneLineShort)
                    return sbLoc.Length > 0 ? sbLoc.ToString().Substring(0, sbLoc.ToString().Length - 1) : string.Empty;
                else
                return sbLoc.ToString().Trim();
            }
            else
                return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
