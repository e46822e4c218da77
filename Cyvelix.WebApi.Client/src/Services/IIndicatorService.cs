using PeltaTro.Indicators;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface IIndicatorService
    {
        /// <summary>
        /// Results are grouped by month over the from-to range; periodKind picks which kind of
        /// period the range is searched on, defaulting to months.
        /// </summary>
        Task<List<AppointementsByMonth>> GetAppointementsOnPeriodByPractitionerAsync(int practitionerPosition, DateTime from, DateTime to, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY);

        Task<List<OpenTimeByMonth>> GetOpenTimeOnPeriodByPractitionerAsync(int practitionerPosition, DateTime from, DateTime to, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY);

        /// <summary>
        /// From and to are optional here, unlike the per-month queries, which require both bounds.
        /// </summary>
        Task<AppointementStatistics> GetAppointementStatisticsByPractitionerAsync(int practitionerPosition, DateTime? from = null, DateTime? to = null, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY);

        Task<PracticeStatistics> GetPracticeStatisticsByPractitionerAsync(int practitionerPosition, DateTime? from = null, DateTime? to = null, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY);
        Task<ActeStatistics> GetActeStatisticsByPractitionerOnPeriodAsync(int practitionerPosition, DateTime from, DateTime to, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY);
        /// <summary>
        /// Unlike the other period queries, this one takes no period kind.
        /// </summary>
        Task<List<DevisByMonth>> GetDevisOnPeriodByPractitionerAsync(int practitionerPosition, DateTime from, DateTime to);

        /// <summary>
        /// Returns a DevisSoinsStatistics object with following 6 requests :
        /// GET count Devis (creation, Wait for validation, accepted)
        /// GET count Soins (same as above)
        /// GET sum value Devis (same as above)
        /// GET sum value Soins (same as above)
        /// GET count Devis/Soins unconform (refused soin, devis > 3 months wait, soin > 3 months wait)
        /// GET sum value Devis/Soins unconform (same as above)
        /// </summary>
        Task<DevisSoinsStatistics> GetDevisStatisticsByPractitionerAsync(int practitionerPosition);
        /// <summary>
        /// Both bounds are required; the result is a list of treatment statistics for the range.
        /// </summary>
        Task<List<SoinStatistics>> GetSoinsStatisticsByPractitionerOnPeriodAsync(int practitionerPosition, DateTime from, DateTime to);
    }
}
