namespace PeltaTro.Extensions
{
  /// <summary>
  /// Extension pour convertir les dates SESAM-Vitale au format JDH
  /// </summary>
  public static class DateSvToDateDMPExtension
  {
    /// <summary>
    /// Converti une date de naissance SV en date de naissance JDH
    /// Ex 2022 11 01 10 31 => YYYYMMDDHHmm ==> 221101
    /// </summary>
    /// <param name="date">Date de naissance au format yyyyMMDD</param>
    /// <returns>Date de naissance au format yyMMDD</returns>
    public static string ConvertSVDayOfBirthToDMPDayOfBirth(this string date)
    {
      // Characters past the eighth are dropped, so "202211011031" becomes "20221101".
      if (date.Length > 8)
        date = date.Remove(8, date.Length - 8);

      // The century is dropped: "20221101" gives "221101"; input of 6 characters or fewer is
      // returned unchanged.
      if (date.Length > 6)
        date = date.Substring(2, 6);

      return date;
    }
  }
}
