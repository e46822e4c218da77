/*
 * Adds a count-aware string extension backed by the English pluralization service.
 */
using System.Data.Entity.Design.PluralizationServices;
using System.Globalization;

namespace CalbeVo
{
    public static class PluralizeWithExtension
    {
        // Infra
        static System.Data.Entity.Design.PluralizationServices.PluralizationService pluralizer = System.Data.Entity.Design.PluralizationServices.PluralizationService.CreateService(CultureInfo.GetCultureInfo("en"));

        /// <summary>
        /// Pluraliser ou non selon un nombre (nb)
        /// </summary>
        public static string Pluralize(this string singular, int nb)
        {
            // Counts of 1, 0 or below keep the word unchanged. From 2 upward the English plural is
            // used, so 'category' becomes 'categories'.
            return nb <= 1 ? singular : pluralizer.Pluralize(singular);
        }
    }
}
