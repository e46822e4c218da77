/*
 * Produces randomly generated indicator data through the IIndicatorService contract instead of
 * computing real statistics. Each public method awaits a fixed Task.Delay, then builds its result
 * from private iterator methods that draw from one shared Random field, so every call returns
 * fresh numbers. The statistics methods return rolling monthly windows anchored on today (12, 13
 * or 24 entries, each dated on the first of a month). The period methods walk from a start date
 * toward the requested end in one-month or seven-day steps. Three methods accept only the MONTHLY
 * period kind and throw for any other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalbeVo.Extensions;
using PeltaTro.Indicators;
using Cyvelix.WebApi.Client.Services;

namespace Cyvelix.WebApi.Client.Design
{
    public class DesignIndicatorService : IIndicatorService
    {
        /// <summary>
        /// Any period kind other than MONTHLY throws NotImplementedException before the delay
        /// starts. After the one-second wait, three independent series are materialised with ToList
        /// for the given practitioner position: 12 months of new-patient counts, three fixed
        /// no-appointment categories, and 24 months of appointment figures.
        /// </summary>
        public async Task<AppointementStatistics> GetAppointementStatisticsByPractitionerAsync(int practitionerPosition, DateTime? from, DateTime? to, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY)
        {
            if (periodKind != ESearchPeriodKind.MONTHLY)
                throw new NotImplementedException("Pas de Moke pour un tri par semaine");

            await Task.Delay(1000);

            return new AppointementStatistics()
            {
                NewPatientsByMonths = FakeNewPatientsByMonths(practitionerPosition).ToList(),
                PatientsWithNoAppointement = FakePatientsWithNoAppointement(practitionerPosition).ToList(),
                AppointementsByMonths = FakeAppointementsByMonths(practitionerPosition).ToList()
            };
        }

        /// <summary>
        /// The number of entries depends on from, to and periodKind, because
        /// FakeAppointementsByPeriod emits one entry per step and scales its counts down for short
        /// ranges. ToList forces the lazy iterator, so all random draws happen during this call.
        /// </summary>
        public async Task<List<AppointementsByMonth>> GetAppointementsOnPeriodByPractitionerAsync(int practitionerPosition, DateTime from, DateTime to, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY)
        {
            await Task.Delay(1000);

            return FakeAppointementsByPeriod(practitionerPosition, from, to, periodKind).ToList();
        }

        /// <summary>
        /// Returns the same rolling 24-month quote series that
        /// GetDevisStatisticsByPractitionerAsync wraps, starting on the first of the month 24
        /// months before today.
        /// </summary>
        public async Task<List<DevisByMonth>> GetDevisOnPeriodByPractitionerAsync(int practitionerPosition, DateTime from, DateTime to)
        {
            await Task.Delay(1000);

            return FakeDevisByMonths(practitionerPosition).ToList();
        }

        public async Task<DevisSoinsStatistics> GetDevisStatisticsByPractitionerAsync(int practitionerPosition)
        {
            await Task.Delay(1000);

            return new DevisSoinsStatistics()
            {
                DevisByMonths = FakeDevisByMonths(practitionerPosition).ToList()                
            };
        }

        /// <summary>
        /// This single generator is shared by every iterator and both public builders. Because the
        /// iterators are lazy, their values are drawn only when ToList enumerates them, and each
        /// enumeration draws new ones.
        /// </summary>
        private Random r = new Random();

        /// <summary>
        /// Has no randomness: it yields three fixed categories with counts 15, 25 and 2, tagged
        /// only with the practitioner position.
        /// </summary>
        private IEnumerable<PatientsWithNoAppointement> FakePatientsWithNoAppointement(int practitionerPosition)
        {
            yield return new PatientsWithNoAppointement { PractitionerPosition = practitionerPosition, Category = "Entre 6 et 12 mois", Count = 15 };
            yield return new PatientsWithNoAppointement { PractitionerPosition = practitionerPosition, Category = "Entre 12 et 18 mois", Count = 25 };
            yield return new PatientsWithNoAppointement { PractitionerPosition = practitionerPosition, Category = "Entre 18 et 24 mois", Count = 2 };
        }

        private IEnumerable<NewPatientsByMonth> FakeNewPatientsByMonths(int practitionerPosition)
        {
            // Anchors the window on today's date without the time part, so repeated calls on one
            // day produce the same Months values, although the counts differ.
            var today = DateTime.Now.Date;
            var startDate = today.AddMonths(-12);
            // Resets the day to 1 so that every AddMonths(i) below lands on a month start. If
            // today is in month M, the 12 entries cover M-12 through M-1, and the current month is
            // excluded.
            startDate = new DateTime(startDate.Year, startDate.Month, 1);
            for (int i = 0; i < 12; i++)
            {
                yield return new NewPatientsByMonth
                {
                    PractitionerPosition = practitionerPosition,
                    Months = startDate.AddMonths(i),
                    NbOfNewPatients = r.Next(2, 10),                    
                };
            }
        }

        private IEnumerable<AppointementsByMonth> FakeAppointementsByPeriod(int practitionerPosition, DateTime from, DateTime to, ESearchPeriodKind kind = ESearchPeriodKind.MONTHLY)
        {
            // The first step starts from the first day of from's month, passed through the
            // FirstDayOfWeek extension. The resulting value is the first entry's Months.
            var startDate = new DateTime(from.Year, from.Month, 1);
            startDate = startDate.FirstDayOfWeek();

            // Ends as soon as the step start reaches or passes to. A computed start already at or
            // after to yields nothing.
            while (startDate < to)
            {
                double ratio = 1;
                // The month span depends only on from and to, so the ratio is the same for every
                // step. It is recomputed on each pass without changing.
                var months = from.NumberOfMonths(to);
                // Only spans of 1 to 6 months shrink the values; any other span keeps ratio at 1.
                // For example, 3 months gives (6.75 - 3) / 7.7 ≈ 0.487, and 6 months gives 0.75 /
                // 7.7 ≈ 0.097.
                if (months > 0 && months <= 6)
                {
                    ratio = ((6.75 - months) / 7.7);
                }

                // Weekly steps take a further quarter. For a 3-month weekly range the ratio is
                // about 0.122, so a draw of 80 for TotalWorkTimeF1InOpenPeriod becomes
                // Math.Round(9.74) = 10.
                if (kind == ESearchPeriodKind.WEEKLY)
                    ratio = ratio / 4;

                yield return new AppointementsByMonth
                {
                    PractitionerPosition = practitionerPosition,
                    Months = startDate,
                    TotalWorkTimeF1InOpenPeriod = (int)Math.Round(ratio * r.Next(50, 100)),
                    LostF1 = (int)Math.Round(ratio * r.Next(5, 15)),
                    Lost = (int)Math.Round(ratio * r.Next(7, 17)),
                    CancelledF1 = (int)Math.Round(ratio * r.Next(10, 20)),
                    Cancelled = (int)Math.Round(ratio * r.Next(20, 30)),
                    TotalWorkTimeF1InOpenPeriod_minutes = (int)Math.Round(ratio * r.Next(5000, 9000)),
                    TotalCancelledF1Time_minutes = (int)Math.Round(ratio * r.Next(60, 300)),
                    TotalCancelledTime_minutes = (int)Math.Round(ratio * r.Next(60, 300)),
                    TotalLostF1Time_minutes = (int)Math.Round(ratio * r.Next(40, 200)),
                    TotalLostTime_minutes = (int)Math.Round(ratio * r.Next(40, 200)),
                    Emergencies = (int)Math.Round(ratio * r.Next(3, 15)),
                    NbOfProcessedAppointements = (int)Math.Round(ratio * r.Next(100, 150)),
                    TimeOfProcessedAppointements_minutes = (int)Math.Round(ratio * r.Next(6000, 10000)),
                    TotalFromCyvelixRDV = r.Next(10, 50),
                    TotalFromCyvelixRDV_minutes = r.Next(100, 300)
                };

                // Any kind other than MONTHLY advances by seven days. In monthly mode, AddMonths
                // keeps the day of month of the adjusted start rather than returning to the first.
                startDate = kind == ESearchPeriodKind.MONTHLY ? startDate.AddMonths(1) : startDate.AddDays(7);
            }
        }

        /// <summary>
        /// Uses the same fields and unscaled ranges as the period version, over 24 consecutive
        /// month starts ending with the month before the current one. For example, LostF1 falls
        /// between 5 and 14.
        /// </summary>
        private IEnumerable<AppointementsByMonth> FakeAppointementsByMonths(int practitionerPosition)
        {
            var today = DateTime.Now.Date;
            var startDate = today.AddMonths(-24);
            startDate = new DateTime(startDate.Year, startDate.Month, 1);
            for (int i = 0; i < 24; i++)
            {
                yield return new AppointementsByMonth
                {
                    PractitionerPosition = practitionerPosition,
                    Months = startDate.AddMonths(i),
                    TotalWorkTimeF1InOpenPeriod = r.Next(50, 100),
                    LostF1 = r.Next(5, 15),
                    Lost = r.Next(7, 17),
                    CancelledF1 = r.Next(10, 20),
                    Cancelled = r.Next(20, 30),
                    TotalWorkTimeF1InOpenPeriod_minutes = r.Next(5000, 9000),
                    TotalCancelledF1Time_minutes = r.Next(60, 300),
                    TotalCancelledTime_minutes = r.Next(60, 300),
                    TotalLostF1Time_minutes = r.Next(40, 200),
                    TotalLostTime_minutes = r.Next(40, 200),
                    Emergencies = r.Next(3, 15),
                    NbOfProcessedAppointements = r.Next(100, 150),
                    TimeOfProcessedAppointements_minutes = r.Next(6000, 10000),
                    TotalFromCyvelixRDV = r.Next(10, 50),
                    TotalFromCyvelixRDV_minutes = r.Next(100, 300)
                };
            }
        }

        /// <summary>
        /// Only MONTHLY is served; other kinds throw before the delay. The three series each cover
        /// 13 months including the current one. The two totals are single draws, 10–99 and 5–49,
        /// that are not derived from the series.
        /// </summary>
        public async Task<PracticeStatistics> GetPracticeStatisticsByPractitionerAsync(int practitionerPosition, DateTime? from, DateTime? to, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY)
        {
            if (periodKind != ESearchPeriodKind.MONTHLY)
                throw new NotImplementedException("Pas de Moke pour un tri par semaine");

            await Task.Delay(1000);

            return new PracticeStatistics()
            {
                OpenTimeByMonths = FakeOpenTimeByMonths(practitionerPosition).ToList(),
                SmsByMonths = FakeSmsByMonths(practitionerPosition).ToList(),
                OblaDorByMonths = FakeOblaDorByMonths(practitionerPosition).ToList(),
                TotalRemindAppointements = r.Next(10, 100),
                TotalAppointementsCreatedByOblaDor = r.Next(5, 50),
            };
        }

        private IEnumerable<OpenTimeByMonth> FakeOpenTimeByMonths(int practitionerPosition)
        {
            var today = DateTime.Now.Date;
            var startDate = today.AddMonths(-12);
            startDate = new DateTime(startDate.Year, startDate.Month, 1);
            // Thirteen iterations starting 12 months back make the last entry the current month,
            // unlike the 12-entry new-patient series.
            for (int i = 0; i < 13; i++)
            {
                yield return new OpenTimeByMonth
                {
                    PractitionerPosition = practitionerPosition,
                    Months = startDate.AddMonths(i),
                    Total_minutes = r.Next(9000, 11000)
                };
            }
        }

        /// <summary>
        /// Yields 24 month starts ending with the previous month. The validated price is drawn from
        /// 5000–249999, independently of the proposition total drawn from 50000–99999.
        /// </summary>
        private IEnumerable<DevisByMonth> FakeDevisByMonths(int practitionerPosition)
        {
            var today = DateTime.Now.Date;
            var startDate = today.AddMonths(-24);
            startDate = new DateTime(startDate.Year, startDate.Month, 1);
            for (int i = 0; i < 24; i++)
            {
                yield return new DevisByMonth
                {
                    PractitionerPosition = practitionerPosition,
                    Months = startDate.AddMonths(i),
                    TotalDevis = r.Next(25, 50),
                    TotalDevisPropositions = r.Next(50, 100),
                    TotalPropositionsPrice_euros = r.Next(50000, 100000),
                    TotalValidatedDevis = r.Next(5, 30),
                    TotalValidatedDevisPrice_euros = r.Next(5000, 250000)
                };
            }
        }

        /// <summary>
        /// Yields 13 month starts through the current month, with reminder counts of 5–99 and
        /// 1000–2999 minutes.
        /// </summary>
        private IEnumerable<SmsByMonth> FakeSmsByMonths(int practitionerPosition)
        {
            var today = DateTime.Now.Date;
            var startDate = today.AddMonths(-12);
            startDate = new DateTime(startDate.Year, startDate.Month, 1);
            for (int i = 0; i < 13; i++)
            {
                yield return new SmsByMonth
                {
                    PractitionerPosition = practitionerPosition,
                    Months = startDate.AddMonths(i),
                    TotalReminders = r.Next(5, 100),
                    TotalRemindersTime_minutes = r.Next(1000, 3000)
                };
            }
        }

        /// <summary>
        /// Follows the same 13-month window as the SMS series, with 5–99 creations and 500–999
        /// minutes per month.
        /// </summary>
        private IEnumerable<OblaDorByMonth> FakeOblaDorByMonths(int practitionerPosition)
        {
            var today = DateTime.Now.Date;
            var startDate = today.AddMonths(-12);
            startDate = new DateTime(startDate.Year, startDate.Month, 1);
            for (int i = 0; i < 13; i++)
            {
                yield return new OblaDorByMonth
                {
                    PractitionerPosition = practitionerPosition,
                    Months = startDate.AddMonths(i),
                    TotalCreations = r.Next(5, 100),
                    TotalCreationsTime_minutes = r.Next(500, 1000)
                };
            }
        }

        /// <summary>
        /// Throws for any non-MONTHLY kind before waiting. The result carries only the color
        /// counters, and from and to do not affect them.
        /// </summary>
        public async Task<ActeStatistics> GetActeStatisticsByPractitionerOnPeriodAsync(int practitionerPosition, DateTime from, DateTime to, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY)
        {
            if (periodKind != ESearchPeriodKind.MONTHLY)
                throw new NotImplementedException("Pas de Moke pour un tri par semaine");

            await Task.Delay(1000);

            return new ActeStatistics()
            {
                Colors = FakeColors(practitionerPosition).ToList(),                
            };
        }

        public async Task<List<OpenTimeByMonth>> GetOpenTimeOnPeriodByPractitionerAsync(int practitionerPosition, DateTime from, DateTime to, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY)
        {
            // Unlike the iterator-based generators, this method builds the list eagerly inside the
            // async method after the delay.
            var result = new List<OpenTimeByMonth>();

            await Task.Delay(1000);

            // The walk starts from from.FirstDayOfWeek() directly, without first moving to the
            // month start as FakeAppointementsByPeriod does. A start at or after to returns an
            // empty list.
            var startDate = from.FirstDayOfWeek();            
            while (startDate < to)
            {
                result.Add(new OpenTimeByMonth
                {
                    Months = startDate,
                    PractitionerPosition = practitionerPosition,
                    Total_minutes = periodKind == ESearchPeriodKind.MONTHLY ? r.Next(9000, 11000) : r.Next(2250, 2750),
                });
                // Every non-MONTHLY kind steps by seven days, so the loop ends once the stepped
                // date reaches to.
                startDate = periodKind == ESearchPeriodKind.MONTHLY ? startDate.AddMonths(1) : startDate.AddDays(7);
            }

            return result;
        }

        /// <summary>
        /// Yields sixteen entries in a fixed order, each pairing an Acte label with a constant
        /// Color integer. Only Total is random, from 100 to 199.
        /// </summary>
        private IEnumerable<ColorCounter> FakeColors(int practitionerPosition)
        {
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Maron", Color = 0x808000 };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Bleu", Color = 0x000080 };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Jaune", Color = 0xFFFF00 };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Bleu_clair", Color = 0x0000FF };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Cyan_clair", Color = 0x00FFFF };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Noir", Color = 0x000000 };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Rouge", Color = 0x800000 };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Vert", Color = 0x008000 };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Magenta", Color = 0x800080 };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Cyan", Color = 0x008080 };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Gris", Color = 0x808080 };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Gris_clair", Color = 0xC0C0C0 };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Rouge_clair", Color = 0xFF0000 };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Vert_clair", Color = 0x00FF00 };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Magenta_clair", Color = 0xFF00FF };
            yield return new ColorCounter { PractitionerPosition = practitionerPosition, Total = r.Next(100, 200), Acte = "Blanc", Color = 0xFFFFFF };
        }

        public async Task<List<SoinStatistics>> GetSoinsStatisticsByPractitionerOnPeriodAsync(int practitionerPosition, DateTime from, DateTime to)
        {
            // Waits two seconds, twice as long as the other methods, before building the list.
            await Task.Delay(2000);
            return new List<SoinStatistics>
            {
                new SoinStatistics { CcamCode="CCAM1", CyvelixCode="Cyvelix1", Price=r.Next(500, 10000), Quantity=r.Next(40, 50)},
                new SoinStatistics { CcamCode="CCAM2", CyvelixCode="Cyvelix2", Price=r.Next(500, 10000), Quantity=r.Next(10, 25)},
                new SoinStatistics { CcamCode="CCAM3", CyvelixCode="Cyvelix3", Price=r.Next(1200, 1524), Quantity=r.Next(5, 10)},

                new SoinStatistics { CcamCode="CCAM4", CyvelixCode="Cyvelix4", Price=r.Next(500, 10000), Quantity=r.Next(40, 50), IsSoin=false},
                new SoinStatistics { CcamCode="CCAM5", CyvelixCode="Cyvelix5", Price=r.Next(500, 10000), Quantity=r.Next(10, 25)},
                new SoinStatistics { CcamCode="CCAM6", CyvelixCode="Cyvelix6", Price=r.Next(1200, 1524), Quantity=r.Next(5, 10), IsSoin=false},
            };
        }
    }
}
