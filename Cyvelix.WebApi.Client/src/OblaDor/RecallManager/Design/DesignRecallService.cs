/*
 * Implements the recall service interface with randomly generated recall processes, contact
 * points, settings and monthly statistics in place of stored data, and most methods await
 * Task.Delay before returning so callers see a delay. The generators build RecallProcess and
 * RecallEntry objects with sequential or random ids, and several attach an SMS body from
 * FakeSmsBody through BindMedia. The only state kept between calls is a JSON list of RecallProcess
 * in DataFakeRecall.dat under the common application data folder. CreateProcessFromEntryAsync
 * reads that list, appends to it and rewrites it, and GetDetailsByMonthAsync merges matching
 * entries from it into its own generated list. A process created through the first therefore
 * appears in the second only for the month of its contact point's send date.
 */
using PeltaTro.Extensions;
using PeltaTro.OblaDor;
using PeltaTro.Sms;
using Cyvelix.WebApi.Client.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OblaDor.RecallManager.Design
{
    /// <summary>
    /// Has no fields, and every method creates its own Random, so results differ between calls and
    /// nothing generated is remembered except what goes through the data file.
    /// </summary>
    public class DesignRecallService : IRecallService
    {
        /// <summary>
        /// Builds one random process carrying the requested id after a one-second delay; every
        /// other field comes from Random, so two calls with the same id return different data.
        /// </summary>
        public async Task<PeltaTro.OblaDor.RecallProcess> GetProcessByIdAsync(int recallProcessId)
        {
            Random r = new Random();

            // The offset from now has a magnitude of 1 to 179 days (r.Next(1, 180)); this
            // startDate also dates the contact point and the assigned appointment built below.
            DateTime startDate = DateTime.Now.AddDays((r.Next(0, 2) > 1 ? -1 : 1) * r.Next(1, 180));

            await Task.Delay(1000);

            // Eight random digits follow the "06" prefix, giving a ten-character phone number.
            var phoneNumber = new string[8];
            for (int i = 0; i < 8; i++)
            {
                phoneNumber[i] = r.Next(0, 10).ToString();
            }

            // Five random digits make up the postal code.
            var postalCode = new string[5];
            for (int i = 0; i < 5; i++)
            {
                postalCode[i] = r.Next(0, 10).ToString();
            }

            // About half the processes count as booked: prise decides whether the three
            // AssignedAppointement fields are set or left null.
            bool prise = r.Next(0, 2) > 0;
            int RecallEntryId = r.Next(1, 9999);
            // Null about half the time, otherwise 10 to 999; it is passed on to the contact point.
            long? MessageId = r.Next(0, 2) > 0 ? (long?)r.Next(10, 1000) : null;

            // CabinetId and PractitionerPosition are fixed at 1 here. Creation dates use r.Next(6,
            // 12) * 30 + r.Next(0, 31), which is 180 to 360 days ago (for example 8 * 30 + 12 =
            // 252 days). The error message is set only when r.Next(0, 10) == 9, about one time in
            // ten. The contact point list is empty when r.Next(0, 10) <= 4, five times in ten.
            RecallProcess fakeProcess = new RecallProcess()
            {
                RecallEntry = new RecallEntry()
                {
                    RecallEntryId = RecallEntryId,
                    PhoneNumber = "06" + string.Join("", phoneNumber),
                    Email = $"patient_inconnu@email.com",
                    Adresse1 = $"mon_adresse_est_celleci",
                    CodePostal = string.Join("", postalCode),
                    Ville = $"Ma_ville",
                    Duration_minute = r.Next(5, 75),
                    Name = $"Nom",
                    FirstName = $"Prénom",
                    Note = r.Next(0, 3) > 0 ? $"une note pour le patient" : null,

                    RecallDate_locale = startDate,
                    PractitionerPosition = 1,
                    ExternalId = r.Next(10, 999),
                    CabinetId = 1,
                    CreatedAt = DateTime.Now.AddDays(-(r.Next(6, 12) * 30 + r.Next(0, 31)))
                },
                CabinetId = 1,
                RecallEntryId = RecallEntryId,
                IsDeleted = false,
                PractitionerPosition = 1,
                ErrorMessage = r.Next(0, 10) == 9 ? "Une erreur s'est produite" : "",
                RecallProcessId = recallProcessId,

                RecallContactPoints = (r.Next(0, 10) <= 4) ? (new System.Collections.ObjectModel.Collection<RecallContactPoint>())
                : (new System.Collections.ObjectModel.Collection<RecallContactPoint>
                {
                    new RecallContactPoint
                    {
                        // The single contact point is sent 0 to 9 days after the recall date and
                        // created 6 to 11 months before it; its media is a random 0, 1 or 2 cast
                        // to EMedia.
                        CabinetId = 1,
                        Media = (EMedia)r.Next(0, 3),
                        SendAt_locale = startDate.AddDays(r.Next(0,10)),
                        CreatedAt = startDate.AddMonths(-r.Next(6, 12)),
                        RecallContactPointId = r.Next(1, 8000),
                        MessageId = MessageId,
                    }
                }),
                CreatedAt = DateTime.Now.AddDays(-(r.Next(6, 12) * 30 + r.Next(0, 31))),
                AssignedAppointement = !prise ? null : new DateTime?(startDate.AddDays(-r.Next(1, 5))),
                AssignedAppointementDuration = !prise ? null : new int?(15),
                AssignedAppointementFauteuil = !prise ? null : new int?(1),
            };

            return fakeProcess;
        }

        /// <summary>
        /// Generates processes day by day over the half-open range [from, to) without touching the
        /// data file; the recall date of each process is the day it was generated for.
        /// </summary>
        public async Task<List<PeltaTro.OblaDor.RecallProcess>> GetProcessesAsync(int? practitionerPosition, DateTime? from, DateTime? to, PeltaTro.Extensions.ERecallProcessStatus[] status = null, bool bindMedia = false, string recallEntryQuery = null)
        {
            List<RecallProcess> response = new List<RecallProcess>();

            // The first day of the current month anchors the default window: a null from becomes
            // five months earlier and a null to becomes ten months later. In mid-April the window
            // runs from 1 November to 1 February, and the end day itself is excluded. Given bounds
            // are cut to their date part.
            DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            var startDate = from == null ? now.AddMonths(-5) : from.Value.Date;
            var endDate = to == null ? now.AddMonths(10) : to.Value.Date;

            Random r = new Random();

            // Each pass is one day and awaits 50 ms, Sundays included, so the default window of
            // about 450 days takes more than 20 seconds.
            while (startDate < endDate)
            {
                await Task.Delay(50);

                // Sundays get no processes.
                if (startDate.DayOfWeek == DayOfWeek.Sunday)
                {
                    startDate = startDate.AddDays(1);
                    continue;
                }

                // Past days get 0 to 9 processes. Future days use daysGap, the days ahead divided
                // by 18 and rounded, and draw r.Next(0, 10 - daysGap). For example, 40 days ahead
                // gives 2.2, rounded to 2, so 0 to 7 processes. A gap of exactly 10 gives
                // r.Next(0, 0), which is 0, and from about 189 days ahead the count is 0, so days
                // further out thin out.
                var maxI = 0;
                if (startDate <= DateTime.Now)
                    maxI = r.Next(0, 10);
                else
                {
                    var daysGap = (int)Math.Round((startDate - DateTime.Now).TotalDays / 18.0);
                    maxI = daysGap <= 10 ? r.Next(0, 10 - daysGap) : 0;
                }

                // i restarts each day, so RecallEntryId i and RecallProcessId 1000 + i repeat
                // across days; ids are distinct only within one day.
                for (int i = 0; i < maxI; i++)
                {
                    var phoneNumber = new string[8];
                    for (int j = 0; j < 8; j++)
                    {
                        phoneNumber[j] = r.Next(0, 10).ToString(); ;
                    }

                    var postalCode = new string[5];
                    for (int j = 0; j < 5; j++)
                    {
                        postalCode[j] = r.Next(0, 10).ToString(); ;
                    }

                    bool prise = r.Next(0, 2) > 0;
                    long? MessageId = r.Next(0, 2) > 0 ? (long?)r.Next(10, 1000) : null;

                    // The contact point list is empty four times in ten (r.Next(0, 10) <= 3).
                    // Otherwise it holds one SMS contact point sent 30 days before the recall day.
                    // A booked appointment falls 1 to 9 days before the recall day.
                    var fakeProcess = new RecallProcess()
                    {
                        RecallProcessId = 1000 + i,
                        RecallEntry = new RecallEntry()
                        {
                            RecallEntryId = i,
                            PhoneNumber = "06" + string.Join("", phoneNumber),
                            Email = $"patient_{i}@email.com",
                            Adresse1 = $"mon_adresse_est_{i}",
                            CodePostal = string.Join("", postalCode),
                            Ville = $"Ma_ville_{i}",
                            Duration_minute = r.Next(5, 75),
                            Name = $"Nom_{i}",
                            FirstName = $"Prénom_{i}",
                            Note = r.Next(0, 3) > 0 ? $"une note pour le patient {i}" : null,

                            RecallDate_locale = startDate,
                            PractitionerPosition = practitionerPosition.GetValueOrDefault(),
                            ExternalId = i,
                            CabinetId = 1,
                            CreatedAt = DateTime.Now.AddDays(-(r.Next(6, 12) * 30 + r.Next(0, 31)))
                        },
                        CabinetId = 1,
                        RecallEntryId = i,
                        IsDeleted = false,
                        PractitionerPosition = practitionerPosition.GetValueOrDefault(),
                        ErrorMessage = r.Next(0, 10) == 9 ? "Une erreur s'est produite" : "",

                        RecallContactPoints = (r.Next(0, 10) <= 3) ? (new System.Collections.ObjectModel.Collection<RecallContactPoint>()) :
                            (new System.Collections.ObjectModel.Collection<RecallContactPoint>()
                        {
                            new RecallContactPoint()
                            {
                                // The send date of 30 days before the recall day is the same date
                                // handed to FakeSmsBody below, so the contact point and the SMS
                                // body agree.
                                CabinetId = 1,
                                Media = EMedia.Sms,
                                SendAt_locale = startDate.AddDays(-30),
                                CreatedAt = startDate.AddMonths(-r.Next(6, 12)),
                                RecallContactPointId = r.Next(1, 8000),
                                MessageId = MessageId
                            }
                        }),
                        CreatedAt = DateTime.Now.AddDays(-(r.Next(6, 12) * 30 + r.Next(0, 31))),
                        AssignedAppointement = !prise ? null : new DateTime?(startDate.AddDays(-r.Next(1, 10))),
                        AssignedAppointementDuration = !prise ? null : new int?(15),
                        AssignedAppointementFauteuil = !prise ? null : new int?(1),
                    };

                    // Only with bindMedia does the process get an SMS body, built with the same
                    // date and MessageId as its contact point.
                    if (bindMedia)
                    {
                        fakeProcess.BindMedia(FakeSmsBody(Convert.ToUInt32(practitionerPosition), startDate.AddDays(-30), MessageId));
                    }

                    response.Add(fakeProcess);
                }

                startDate = startDate.AddDays(1);
            }

            return response;
        }

        /// <summary>
        /// Returns fixed settings after one second; RecallSettingsId is the only random value. The
        /// recall window is 4 to 12 months, with one SMS contact point using template 1 and placed
        /// 30 days before the due day.
        /// </summary>
        public async Task<RecallSettings> GetSettingsByPractitionerAsync(int practitionerPosition)
        {
            Random r = new Random();

            await Task.Delay(1000);

            RecallSettings result = new RecallSettings()
            {
                CabinetId = 1,
                PractitionerPosition = practitionerPosition,
                IsDeleted = false,

                RecallSettingsId = r.Next(1, 1000),
                MaxDelayToGetIntoRecall_month = 12,
                MinDelayToGetIntoRecall_month = 4,

                ContactPoints = new List<ContactPoint>()
                {
                    new ContactPoint()
                    {
                        CabinetId = 1,
                        ContactPointId = r.Next(1, 1000),
                        IsDeleted = false,
                        Media = EMedia.Sms,
                        MediaTemplateId = 1,
                        NbOfDaysFromDueDay = -30
                    }
                }
            };

            return result;
        }

        /// <summary>
        /// Returns the same instance unchanged after one second; nothing is stored.
        /// </summary>
        public async Task<RecallSettings> UpdateSettingsAsync(RecallSettings practitionerSettings)
        {
            await Task.Delay(1000);

            return practitionerSettings;
        }

        /// <summary>
        /// Returns fixed initializer values after one second; only the practitioner position is
        /// taken from the argument.
        /// </summary>
        public async Task<RecallInitializerSettings> GetInitializerSettingsByPractitionerAsync(int practitionerPosition)
        {
            await Task.Delay(1000);

            return new RecallInitializerSettings()
            {
                RecallInitializerSettingsId = 1,
                PractitionerPosition = practitionerPosition,
                FromInterval_month = 6,
                ToInterval_month = 12,
                SpreadOver_month = 3,
                BetOnSuccess_percent = 20,
                LostTreatedPatientsComeFirst = true,
                FillsInRate_percent = 25,
                MissedAppointementThreshold = 5
            };
        }

        /// <summary>
        /// Yields true for any non-null query and false for null; nothing is stored.
        /// </summary>
        public async Task<bool> SetInitializerSettingsAsync(RecallInitializerSettings query)
        {
            await Task.Delay(1000);

            return query != null;
        }

        /// <summary>
        /// Produces fifteen monthly rows. The base month is the first day of the month five months
        /// ago, the loop starts three months before it (eight months ago) and stops before twelve
        /// months after it (seven months ahead).
        /// </summary>
        public async Task<List<RecallStatisticsByMonth>> GetStatistictsByMonthAsync(int practitionerPosition)
        {
            Random r = new Random();
            var now = DateTime.Now.AddMonths(-5);
            now = new DateTime(now.Year, now.Month, 1);

            var startDate = now.AddMonths(-3);
            var endDate = now.AddMonths(12);

            // futureRate is shared with FillEntries and multiplied by 0.7 each time its last
            // branch runs, so those months use 100 %, 70 %, 49 % and so on of their remaining
            // total.
            double futureRate = 1;

            List<RecallStatisticsByMonth> results = new List<RecallStatisticsByMonth>();

            // The local function reads startDate and futureRate from the enclosing method rather
            // than from parameters, so it must run before startDate advances and in month order.
            // It splits one month's total across five buckets according to the flags.
            void FillEntries(bool isPast, bool isRunningMonth, bool isCurrentMonth, int nbTotalPatientsActivated)
            {
                var nbPatientsWithoutFutureAppointementAndWithoutRecall = 0;
                var nbPatientsWithoutAppointementAndWithRecallInThePast = 0;
                var nbPatientsWithoutAppointementAndWithRecallInTheFuture = 0;
                var nbPatientsWithAppointementCreatedFromARecall = 0;
                var nbPatientsWhoAttentedTheirAppointementsCreatedFromARecall = 0;




                // The first bucket is 50 to 59 % of the total when isPast is false (indexes 0 to
                // 2), 20 to 29 % for indexes 3 to 8, and zero for later indexes. For example, a
                // total of 320 with r = 55 gives 176.
                if (!isPast)
                {
                    nbPatientsWithoutFutureAppointementAndWithoutRecall = (int)Math.Round(nbTotalPatientsActivated * 0.01 * r.Next(50, 60));
                }
                else if (isRunningMonth || isCurrentMonth)
                {
                    nbPatientsWithoutFutureAppointementAndWithoutRecall = (int)Math.Round(nbTotalPatientsActivated * 0.01 * r.Next(20, 30));
                }

                // The other four buckets share only what is left after the first one.
                nbTotalPatientsActivated -= nbPatientsWithoutFutureAppointementAndWithoutRecall;

                if (isPast)
                {
                    // Index 8 splits the remainder into 10 to 14 %, 20 to 39 % and 10 to 19 %, and
                    // the attended bucket takes the rest. For example, from 240 with 12 %, 30 %
                    // and 15 %: 28.8 rounds to 29, then 72 and 36, leaving 240 - 29 - 72 - 36 =
                    // 103.
                    if (isCurrentMonth)
                    {
                        nbPatientsWithoutAppointementAndWithRecallInThePast = (int)Math.Round(nbTotalPatientsActivated * 0.01 * r.Next(10, 15)); // passé
                        nbPatientsWithoutAppointementAndWithRecallInTheFuture = (int)Math.Round(nbTotalPatientsActivated * 0.01 * r.Next(20, 40)); // futur
                        nbPatientsWithAppointementCreatedFromARecall = (int)Math.Round(nbTotalPatientsActivated * 0.01 * r.Next(10, 20));
                        nbPatientsWhoAttentedTheirAppointementsCreatedFromARecall = nbTotalPatientsActivated - nbPatientsWithoutAppointementAndWithRecallInThePast - nbPatientsWithoutAppointementAndWithRecallInTheFuture - nbPatientsWithAppointementCreatedFromARecall;
                    }
                    else if (isRunningMonth)
                    {
                        // Indexes 3 to 7 put 25 to 34 % in the past-recall bucket and the rest in
                        // the attended bucket; the other two stay zero.
                        nbPatientsWithoutAppointementAndWithRecallInThePast = (int)Math.Round(nbTotalPatientsActivated * 0.01 * r.Next(25, 35)); // passé
                        nbPatientsWithoutAppointementAndWithRecallInTheFuture = 0;
                        nbPatientsWithAppointementCreatedFromARecall = 0;
                        nbPatientsWhoAttentedTheirAppointementsCreatedFromARecall = nbTotalPatientsActivated - nbPatientsWithoutAppointementAndWithRecallInThePast - nbPatientsWithoutAppointementAndWithRecallInTheFuture - nbPatientsWithAppointementCreatedFromARecall;
                    }
                    else
                    {
                        // Indexes 9 to 14 leave the first and attended buckets at zero and split
                        // the decayed total between the two future buckets.
                        var scaledTotal = nbTotalPatientsActivated * futureRate;

                        nbPatientsWithoutAppointementAndWithRecallInThePast = 0; // passé
                        nbPatientsWithoutAppointementAndWithRecallInTheFuture = (int)Math.Round(scaledTotal * 0.01 * r.Next(60, 70)); // futur
                        // This is the rounded remainder of the scaled total, so the two future
                        // buckets together match scaledTotal.
                        nbPatientsWithAppointementCreatedFromARecall = (int)Math.Round(scaledTotal - nbPatientsWithoutAppointementAndWithRecallInTheFuture);
                        nbPatientsWhoAttentedTheirAppointementsCreatedFromARecall = 0;

                        // The reduced rate applies to the next month that reaches this branch.
                        futureRate *= 0.7;
                    }
                }

                // Months takes the captured startDate, which is the month currently being
                // processed.
                results.Add(new RecallStatisticsByMonth()
                {
                    PractitionerPosition = practitionerPosition,
                    Months = startDate,

                    PatientsWithoutFutureAppointementAndWithoutRecall = nbPatientsWithoutFutureAppointementAndWithoutRecall,
                    PatientsWithoutAppointementAndWithRecallInThePast = nbPatientsWithoutAppointementAndWithRecallInThePast,
                    PatientsWithoutAppointementAndWithRecallInTheFuture = nbPatientsWithoutAppointementAndWithRecallInTheFuture,
                    PatientsWithAppointementCreatedFromARecall = nbPatientsWithAppointementCreatedFromARecall,
                    PatientsWhoAttentedTheirAppointementsCreatedFromARecall = nbPatientsWhoAttentedTheirAppointementsCreatedFromARecall,
                });
            }

            // nbEntries runs from 0 to 14 and alone chooses the branch in FillEntries. isPast is
            // true from index 3, isRunningMonth below index 8, and isCurrentMonth only at index 8.
            // Index 8 is the current calendar month, since the loop starts eight months back.
            var nbEntries = 0;
            while (startDate < endDate)
            {
                bool isPast = nbEntries > 2;
                bool isRunningMonth = nbEntries < 8;
                bool isCurrentMonth = nbEntries == 8;

                // August totals are 150 to 199 and other months 300 to 349.
                var nbTotalPatientsActivated = startDate.Month == 8 ? r.Next(150, 200) : r.Next(300, 350); // nombre de patients comptabilisés dans le mois

                FillEntries(isPast, isRunningMonth, isCurrentMonth, nbTotalPatientsActivated);

                // 200 ms per month adds about three seconds over the fifteen months.
                await Task.Delay(200);
                nbEntries++;
                startDate = startDate.AddMonths(1);
            }

            return results;
        }

        /// <summary>
        /// Returns 50 to 99 random processes for the month, plus stored processes from the data
        /// file whose contact point is sent in that month.
        /// </summary>
        public async Task<List<RecallProcess>> GetDetailsByMonthAsync(int practitionerPosition, DateTime month)
        {
            List<RecallProcess> response = new List<RecallProcess>();

            var now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            // Months earlier than the first day five months back get an empty list after 100 ms.
            // In June the threshold is 1 January, so December is empty while 1 January itself
            // passes, because the comparison is strict.
            if (now.AddMonths(-5) > month)
            {
                await Task.Delay(100);
                return response;
            }

            Random r = new Random();
            int nbOfEntries = r.Next(50, 100);

            for (int i = 0; i < nbOfEntries; i++)
            {
                await Task.Delay(1);

                var phoneNumber = new string[8];
                for (int j = 0; j < 8; j++)
                {
                    phoneNumber[j] = r.Next(0, 10).ToString(); ;
                }

                var postalCode = new string[5];
                for (int j = 0; j < 5; j++)
                {
                    postalCode[j] = r.Next(0, 10).ToString(); ;
                }

                // Recall dates fall 0 to 28 days after the given date, which keeps them inside the
                // month when month is its first day.
                var recallDate = month.AddDays(r.Next(0, 29));

                var fakeProcess = new RecallProcess()
                {
                    RecallEntry = new RecallEntry()
                    {
                        RecallEntryId = i,
                        PhoneNumber = "06" + string.Join("", phoneNumber),
                        Email = $"patient_{i}@email.com",
                        Adresse1 = $"mon_adresse_est_{i}",
                        CodePostal = string.Join("", postalCode),
                        Ville = $"Ma_ville_{i}",
                        Duration_minute = r.Next(5, 75),
                        Name = $"Nom_{i}",
                        FirstName = $"Prénom_{i}",
                        Note = r.Next(0, 3) > 0 ? $"une note pour le patient {i}" : null,

                        RecallDate_locale = recallDate,
                        PractitionerPosition = practitionerPosition,
                        ExternalId = i,
                        CabinetId = 1,
                        CreatedAt = DateTime.Now.AddDays(-(r.Next(6, 12) * 30 + r.Next(0, 31)))
                    },
                    CabinetId = 1,
                    RecallEntryId = i,
                    IsDeleted = false,
                    PractitionerPosition = practitionerPosition,
                    ErrorMessage = r.Next(0, 10) == 9 ? "Une erreur s'est produite" : "",
                    RecallProcessId = 1000 + i,

                    RecallContactPoints = new System.Collections.ObjectModel.Collection<RecallContactPoint>()
                        {
                            new RecallContactPoint()
                            {
                                // Each process has exactly one contact point, sent on its recall
                                // date. Its MessageId is null when r.Next(0, 10) <= 7, eight times
                                // in ten.
                                CabinetId = 1,
                                Media = (EMedia)r.Next(0, 3),
                                SendAt_locale = recallDate,
                                CreatedAt = month.AddMonths(-r.Next(6, 12)),
                                RecallContactPointId = r.Next(1, 8000),
                                MessageId = r.Next(0, 10) <= 7 ? (long?)null : (long?)r.Next(1, 10000)
                            }
                        },
                    CreatedAt = DateTime.Now.AddDays(-(r.Next(6, 12) * 30 + r.Next(0, 31))),
                };

                // The SMS body takes the recall date and the MessageId of that one contact point.
                fakeProcess.BindMedia(FakeSmsBody(Convert.ToUInt32(practitionerPosition), recallDate, fakeProcess.RecallContactPoints.Last().MessageId));

                response.Add(fakeProcess);
            }

            // Any exception is swallowed and the generated list is returned alone. This covers a
            // missing file (FileMode.Open does not create one), unreadable JSON, and a stored
            // process whose RecallContactPoints is null.
            try
            {
                var strDesignDatFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Cyvelix Software\DataFakeRecall.dat");
                List<RecallProcess> recallProcessesses = null;

                using (var file = new System.IO.FileStream(strDesignDatFile, System.IO.FileMode.Open))
                using (var reader = new System.IO.StreamReader(file))
                {
                    var data = await reader.ReadToEndAsync();

                    if (!string.IsNullOrEmpty(data))
                    {
                        recallProcessesses = JsonConvert.DeserializeObject<List<RecallProcess>>(data);
                    }
                }

                // A stored process matches when it has the same practitioner and at least one
                // contact point sent in the same month and year, with the day ignored. Created
                // processes are sent one month before their recall date, so a recall on 15 March
                // is listed for February.
                if (recallProcessesses != null && recallProcessesses.Count > 0)
                {
                    var addedRecalls = recallProcessesses
                        .Where(rec => rec.PractitionerPosition == practitionerPosition
                            && rec.RecallContactPoints.Any(x => x.SendAt_locale.Month == month.Month
                                && x.SendAt_locale.Year == month.Year)
                            );

                    response.AddRange(addedRecalls);
                }
            }
            catch
            {
            }

            return response;
        }

        /// <summary>
        /// Appends a process built from the entry to the data file that GetDetailsByMonthAsync
        /// reads, and returns it; it returns null when reading or writing fails.
        /// </summary>
        public async Task<RecallProcess> CreateProcessFromEntryAsync(RecallEntry entry)
        {
            List<RecallProcess> recallProcessesses = null;

            // This must stay the same path as in GetDetailsByMonthAsync, or created processes will
            // not appear there.
            var strDesignDatFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Cyvelix Software\DataFakeRecall.dat");

            try
            {
                // OpenOrCreate makes an empty file when none exists, which gives an empty list. A
                // read or JSON failure returns null before anything is written.
                using (var file = new System.IO.FileStream(strDesignDatFile, System.IO.FileMode.OpenOrCreate))
                using (var reader = new System.IO.StreamReader(file))
                {
                    var data = await reader.ReadToEndAsync();

                    if (!string.IsNullOrEmpty(data))
                    {
                        recallProcessesses = JsonConvert.DeserializeObject<List<RecallProcess>>(data);
                    }
                }
            }
            catch
            {
                return null;
            }

            if (recallProcessesses == null)
                recallProcessesses = new List<RecallProcess>();

            var now = DateTime.Now;

            // The entry id is the number of stored processes (0 for an empty file, then 1, 2, and
            // so on), and it is written into the caller's entry object. The process id is 1000
            // more.
            entry.RecallEntryId = recallProcessesses.Count;

            var newProc = new RecallProcess()
            {
                RecallEntry = entry,
                CabinetId = 1,
                RecallEntryId = entry.RecallEntryId,
                IsDeleted = false,
                PractitionerPosition = entry.PractitionerPosition,
                ErrorMessage = "",
                RecallProcessId = 1000 + entry.RecallEntryId,

                RecallContactPoints = new System.Collections.ObjectModel.Collection<RecallContactPoint>()
                {
                    new RecallContactPoint()
                    {
                        // One SMS contact point, sent one month before the recall date, created
                        // now, with the fixed id 666666 and no MessageId.
                        CabinetId = 1,
                        Media = EMedia.Sms,
                        SendAt_locale = entry.RecallDate_locale.AddMonths(-1),
                        CreatedAt = now,
                        RecallContactPointId = 666666,
                    }
                },
                CreatedAt = now,
            };

            recallProcessesses.Add(newProc);

            // FileMode.Create truncates the file, so the whole list is written back and replaces
            // the old content. A serialization exception is not caught here and reaches the
            // caller, while a write failure returns null.
            using (var file = new System.IO.FileStream(strDesignDatFile, System.IO.FileMode.Create))
            using (var writer = new System.IO.StreamWriter(file))
            {
                string strjsonData = JsonConvert.SerializeObject(recallProcessesses);

                try
                {
                    await writer.WriteAsync(strjsonData);
                }
                catch
                {
                    return null;
                }

                if (!string.IsNullOrEmpty(strjsonData))
                {
                    recallProcessesses = JsonConvert.DeserializeObject<List<RecallProcess>>(strjsonData);
                }
            }

            // Returns the object built here, not one read back from the file.
            return newProc;
        }

        /// <summary>
        /// Returns true after one second, whatever the process holds.
        /// </summary>
        public async Task<bool> UpdateProcessAsync(RecallProcess process)
        {
            await Task.Delay(1000);

            return true;
        }

        /// <summary>
        /// Returns the given ids unchanged after one second.
        /// </summary>
        public async Task<int[]> CancelProcessesAsync(params int[] processIds)
        {
            await Task.Delay(1000);

            return processIds;
        }

        public async Task<RecallContactPoint> GetRecallContactPointByIdAsync(int recallContactPointId)
        {
            Random r = new Random();
            // This random practitioner position from 1 to 9 is used only for the SMS body.
            int practitionerPosition = r.Next(1, 10);

            await Task.Delay(2000);
            var cabinetContactPointId = r.Next(1, 1000);
            // The nested ContactPoint and the outer ContactPointId share one random id. The send
            // time is now, and AcknoledgedAt_locale is left null.
            var contactPoint = new RecallContactPoint
            {
                RecallContactPointId = recallContactPointId,
                CabinetId = 1,
                ContactPoint = new ContactPoint()
                {
                    CabinetId = 1,
                    ContactPointId = cabinetContactPointId,
                    IsDeleted = false,
                    Media = EMedia.Sms,
                    MediaTemplateId = 1,
                    NbOfDaysFromDueDay = -30
                },
                Media = EMedia.Sms,
                SendAt_locale = DateTime.Now,
                MediaTemplateId = r.Next(1, 2000),
                MessageId = r.Next(1, 10000),
                CreatedAt = DateTime.Now.AddDays(-r.Next(10, 30)),
                IsDeleted = false,
                ErrorMessage = "",
                ContactPointId = cabinetContactPointId,
                AcknoledgedAt_locale = null,
                UpdatedAt = DateTime.Now.AddDays(-r.Next(1, 10)),
            };

            // A minimal parent process holding only this contact point; the back-reference below
            // links the two both ways.
            var fakeProcess = new RecallProcess()
            {
                RecallProcessId = r.Next(1, 10000),
                RecallContactPoints = new List<RecallContactPoint>() { contactPoint }
            };

            contactPoint.RecallProcess = fakeProcess;

            var phoneNumber = new string[8];
            for (int i = 0; i < 8; i++)
            {
                phoneNumber[i] = r.Next(0, 10).ToString();
            }

            // A recall date 1 to 49 days ahead sends FakeSmsBody down its future branch, so the
            // status is 1000 or 3000.
            var recallDate = DateTime.Now.AddDays(r.Next(1, 50));

            contactPoint.BindMedia(FakeSmsBody(Convert.ToUInt32(practitionerPosition), recallDate, contactPoint.MessageId));

            return contactPoint;
        }

        public async Task<List<RecallContactPoint>> GetRecallContactPointsAsync(
                                            int? practitionerPosition = null,
                                            DateTime? sendFrom = null,
                                            DateTime? sendTo = null,
                                            PeltaTro.OblaDor.EMediaStatus[] mediaStatus = null)
        {
            Random r = new Random();

            await Task.Delay(2000);

            // Generates processes from ten months before now to ten months after without media,
            // which takes many 50 ms day steps on top of the 2-second delay.
            var processes = await GetProcessesAsync(practitionerPosition, DateTime.Now.AddMonths(-10), DateTime.Now.AddMonths(10), null, false);

            // Keeps contact points whose send date lies between sendFrom and sendTo inclusive,
            // taking the last match per process. A comparison with a null bound is false, so a
            // null sendFrom or sendTo gives an empty list.
            return processes
                .Where(x => x.RecallContactPoints != null && x.RecallContactPoints.Any(y => y.SendAt_locale >= sendFrom && y.SendAt_locale <= sendTo))
                .Select(x => x.RecallContactPoints.Last(y => y.SendAt_locale >= sendFrom && y.SendAt_locale <= sendTo))
                .ToList();
        }

        /// <summary>
        /// Yields null after two seconds, whatever ids are passed.
        /// </summary>
        public async Task<List<RecallContactPoint>> GetRecallContactPointsAsync(int[] ids)
        {
            Random r = new Random();

            await Task.Delay(2000);
            return null;
        }

        /// <summary>
        /// Returns true after two seconds, whatever the contact point holds.
        /// </summary>
        public async Task<bool> UpdateContactPointAsync(RecallContactPoint contactPoint)
        {
            await Task.Delay(2000);
            
            return true;
        }

        /// <summary>
        /// Returns false when the send date has already passed and true otherwise, never null; a
        /// null argument throws NullReferenceException.
        /// </summary>
        public async Task<bool?> RemoveContactPointAsync(RecallContactPoint contactPoint)
        {
            await Task.Delay(2000);

            if (contactPoint.SendAt_locale < DateTime.Now)
                return false;

            return true;
        }

        /// <summary>
        /// Builds an SMS body whose StatutLogique depends on whether rdv is still ahead; the other
        /// fields are placeholders or random values.
        /// </summary>
        private SmsBody FakeSmsBody(uint practitionerPosition, DateTime rdv, long? idSms = null, PeltaTro.Sms.ESmsType type = PeltaTro.Sms.ESmsType.RECALL)
        {
            Random r = new Random();

            var statutLogique = 1000;
            // For a future date the status is 1000 or 3000, each about half the time.
            if (rdv > DateTime.Now)
            {
                var dateReply = r.Next(0, 2) > 0 ? null : (r.Next(500000, 600000)).ToString();
                // future process
                statutLogique = dateReply == null ? 1000 : 3000;
            }
            else
            {
                // For a past date r.Next(0, 10) > 7 holds only for 8 and 9, so 12200 comes up two
                // times in ten and 13002 otherwise.
                var validated = (r.Next(500000, 600000)).ToString();
                statutLogique = r.Next(0, 10) > 7 ? 12200 : 13002;
            }

            // Durations are multiples of 5 from 5 to 95. DateRendezVous equals rdv for RECALL and
            // is the next day for any other type. Sid is null about half the time, IdSMS is idSms
            // when given or else 1 to 49999, and FauteuilIndex is 1 or 2.
            var body = new SmsBody()
            {
                Destinataire = new Recipient()
                {
                    idClientCyvelix = (uint)r.Next(1, 30000),
                    Nom = "Recipient.Nom",
                    Prénom = "Recipient.Prenom",
                    Civilité = "Recipient.Civ",
                    Téléphone = FakePhoneNumber(),
                },
                Emetteur = new Transmitter()
                {
                    Nom = "Transmitter.Nom",
                    Prénom = "Transmitter.Prenom",

                    IdCyvelix = practitionerPosition,
                    Id = 1,
                    Login = "TEST_LOG"
                },
                Sms = new Message()
                {
                    Duration_minutes = r.Next(1, 20) * 5,

                    DateEnvoiProgrammé = rdv,
                    DateRendezVous = type == PeltaTro.Sms.ESmsType.RECALL ? rdv : rdv.AddDays(1),

                    Type = type,
                    Sid = r.Next(0, 2) > 0 ? null : (r.Next(500000, 600000)).ToString(),
                    Rid = (r.Next(1000, 2000)).ToString(), // idRdv
                    FauteuilIndex = r.Next(1, 3),
                    IdSMS = idSms ?? r.Next(1, 50000),
                    StatutLogique = statutLogique
                }
            };

            return body;
        }

        /// <summary>
        /// Returns eight random digits, without the "06" prefix that the entries' phone numbers
        /// get.
        /// </summary>
        private string FakePhoneNumber()
        {
            Random r = new Random();

            var phone = new string[8];
            for (int i = 0; i < 8; i++)
            {
                phone[i] = r.Next(0, 10).ToString(); ;
            }

            return string.Join("", phone);
        }

        /// <summary>
        /// Returns an empty list after one second; the process is not read.
        /// </summary>
        public async Task<IList<RecallContactPoint>> CreateContactPointsAsync(RecallProcess recallProcess)
        {
            await Task.Delay(1000);

            return new List<RecallContactPoint>();
        }

        /// <summary>
        /// Returns fixed machine settings that carry the given machineId; the JSON field is a
        /// literal string.
        /// </summary>
        public async Task<RecallMachineSettings> GetMachineSettingsAsync(Guid machineId)
        {
            await Task.Delay(1000);

            return new RecallMachineSettings()
            {
                RecallMachineSettingsId = machineId,
                IsDeleted = false,
                ShowThesePractitionersInWaitingRoom_json = "{1; 2}",
                ShowWaitingRoomAtStartup = true,
            };
        }

        /// <summary>
        /// Looks up settings for the id given by FingerPrint.MachineId.
        /// </summary>
        public async Task<RecallMachineSettings> GetMachineSettingsAsync()
        {
            return await GetMachineSettingsAsync(CalbeVo.Security.FingerPrint.MachineId);
        }

        /// <summary>
        /// Returns true after two seconds.
        /// </summary>
        public async Task<bool> UpdateMachineSettingsAsync(RecallMachineSettings machineSettings)
        {
            await Task.Delay(2000);

            return true;
        }

        /// <summary>
        /// Only the id is set; every other field keeps its default.
        /// </summary>
        public async Task<RecallEntry> GetRecallEntryByIdAsync(int recallEntryId)
        {
            await Task.Delay(500);

            return new RecallEntry
            {
                RecallEntryId = recallEntryId,
            };
        }

        /// <summary>
        /// Returns 1 to 4 entries numbered from 0, each carrying the given externalId.
        /// </summary>
        public async Task<IList<RecallEntry>> GetRecallEntriesByExternalIdAsync(int externalId)
        {
            await Task.Delay(2000);
            var r = new Random();
            int nbFakeEntries = r.Next(1, 5);

            var fakeList = new List<RecallEntry>();

            for (int i = 0; i < nbFakeEntries; i++)
            {
                RecallEntry entryModel = new RecallEntry
                {
                    RecallEntryId = i,
                    ExternalId = externalId
                };
                fakeList.Add(entryModel);
            }

            return fakeList;
        }

        /// <summary>
        /// Sets only the practitioner position, with no delays or contact points, unlike
        /// GetSettingsByPractitionerAsync.
        /// </summary>
        public async Task<RecallSettings> GetSettingsByPractitionerOrDefaultAsync(int practitionerPosition)
        {
            await Task.Delay(1000);
            var settings = new RecallSettings()
            {
                PractitionerPosition = practitionerPosition
            };
            return settings;
        }
    }
}
