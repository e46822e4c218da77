/*
 * Turns a list of two-digit numbers into a compact string. Runs of neighbouring numbers become
 * first-last ranges, and separate groups are joined by ';'. GetFormatedDentsStrFromList groups the
 * list in the order given. Convert accepts a non-empty List<int>, or a string of numbers split on
 * spaces, semicolons and commas, and returns an empty string for anything else.
 */
using AssistantBiblioCCAMLib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Globalization;


namespace AssistantBiblioCCAMLib.Converters
{
    public class DentsToStringConverter : IValueConverter
    {
        public static string GetFormatedDentsStrFromList(IEnumerable<int> numsDents)
        {
            List<int> dents = numsDents.ToList();
            // An empty list yields an empty string.
            if (dents == null || dents.Count == 0) return string.Empty;

            int premierNum = dents.First();
            string returnedStr = premierNum.ToString();

            for (int i = 1; i < dents.Count; i++)
            {
                int currentNum = dents[i];
                int previousNum = dents[i-1];

                // Takes the tens digit and folds 5 to 8 onto 1 to 4, so 62 gives 6 and then 2. The
                // folded value is used only for the side test; the raw tens digit is used for the
                // step test.
                int currentNumQuadrant = currentNum / 10  ;
                int previousNumQuadrant = previousNum / 10  ;

                if(currentNumQuadrant >= 5)
                {
                    currentNumQuadrant-= 4;
                }

                if (previousNumQuadrant >= 5)
                {
                    previousNumQuadrant-= 4;
                }

                // Two numbers are neighbours if they differ by one, or if both end in 1 with raw
                // tens one apart and folded tens on the same side of 2. So 11 and 21 join, 21 and
                // 31 do not, and 51 and 61 join.
                if (currentNum - 1 == previousNum || currentNum + 1 == previousNum || 
                    ( (previousNumQuadrant > 2) == (currentNumQuadrant > 2) &&
                     ((1 == currentNum % 10 && 1 == previousNum % 10) && ( 
                        ((currentNum / 10 == previousNum / 10 + 1) ||  
                        (currentNum / 10 == previousNum / 10 - 1))))))
                {
                    // Only a run that reaches the end of the list writes its closing '-n' here;
                    // every other run is closed when a break is found.
                    if (i + 1 == dents.Count)
                    {
                        returnedStr += "-" + currentNum.ToString();
                    }
                    continue;
                }
                else
                {
                    // A break closes the open run with its last number, unless the run has one
                    // member, and then starts a new group. For 11,12,13,21,22,31 the result is
                    // "11-13;21-22;31".
                    if (premierNum != previousNum )
                    {
                        returnedStr += "-" + previousNum.ToString();
                    }
                    returnedStr += ";" + currentNum.ToString();
                    premierNum = currentNum;
                }

                    
            }

            return returnedStr;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<int> dents = new List<int>();

            if (value is List<int> num && num.Count > 0 || value is string)
            {
                if(value is string)
                {
                    // If ToIntList returns false, the value converts to an empty string rather
                    // than to a partial result.
                    List<string> listStr = (value as string).Split(new char[] { ' ', ';', ',' }).ToList();
                    List<int> z = null ;
                    if(listStr.ToIntList(ref z))
                    {
                        dents = z;
                    }else
                    {
                        return string.Empty;
                    }
                }else
                {
                    dents = value as List<int>;
                }

                return GetFormatedDentsStrFromList(dents);
            }

            return string.Empty;
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }



}
