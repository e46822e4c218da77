/*
 * Implements IPractitionerService entirely from in-memory values, with no remote calls.
 * Practitioners, act colors and the weekly schedule are built fresh on each call. Appointments
 * come from four embedded JSON resources that are parsed once, shifted so their dates fall near
 * the current week, and cached in a static list shared by all instances. Update, remove and create
 * report success or return a built object without touching that cache, so later reads never show
 * their effects. Most methods await a token delay so they complete asynchronously; several throw
 * NotImplementedException instead.
 */
using PeltaTro;
using PeltaTro.CaldelixNetModel.ComposedModel;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;
using PeltaTro.CyvelixRdv;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Design
{
    /// <summary>
    /// Holds no instance state; the only shared state is the static appointment cache, so every
    /// instance sees the same shifted data.
    /// </summary>
    public class DesignPractitionerService : IPractitionerService
    {
        /// <summary>
        /// Returns two fixed practitioners with ids 1 and 2, each with a single RGB color; the list
        /// and objects are rebuilt per call, and CreatedAt takes that call's clock time.
        /// </summary>
        public async Task<List<PractitionerResource>> GetAllAsync()
        {
            // Awaiting Task.Delay makes the method yield before returning, so callers'
            // continuations run as after a real request rather than inline.
            await Task.Delay(1);
            return new List<PractitionerResource>
            {
                new PractitionerResource
                {
                    Civility = "M",
                    CreatedAt = DateTime.Now,
                    FirstName = "Paul",
                    Name = "Lemoine",
                    ExternalId = 1,
                    PractitionerId = 1,
                    PhoneNumber = "0601020304",
                    Colors = new Color[]
                    {
                        new Color
                        {
                            R=152,
                            G=240,
                            B=136
                        },
                    }
                },
                new PractitionerResource
                {
                    Civility = "Mme",
                    CreatedAt = DateTime.Now,
                    FirstName = "Marie",
                    Name = "Bouvier",
                    ExternalId = 2,
                    PractitionerId = 2,
                    PhoneNumber = "0605020304",
                    Colors = new Color[]
                    {
                        new Color
                        {
                            R=240,
                            G=136,
                            B=220
                        }
                    }
                },
            };
        }

        /// <summary>
        /// Filled on the first GetAppointmentsAsync call and reused afterwards; being static, it
        /// outlives any instance and nothing here refreshes or clears it.
        /// </summary>
        static List<PeltaTro.EntitiesV3.Rdv> appointements;
        /// <summary>
        /// Loads and date-shifts the embedded appointments on first use, then filters the cached
        /// list by practitioner number and by a window on DateRdv that includes from and excludes
        /// to.
        /// </summary>
        public async Task<List<PeltaTro.EntitiesV3.Rdv>> GetAppointmentsAsync(int practitionerPosition, DateTime from, DateTime? to, int pageIndex = 0, int pageSize = 1000)
        {
            if (appointements == null)
            {
                // A ConcurrentBag is used because the parallel delegates add items from several
                // threads at once; its enumeration order is not insertion order, so neither the
                // cached list nor the returned list is sorted by date.
                ConcurrentBag<PeltaTro.EntitiesV3.Rdv> container = new ConcurrentBag<PeltaTro.EntitiesV3.Rdv>();
                Parallel.ForEach
                    (
                    new byte[][]
                    {
                        Cyvelix.WebApi.Client.Properties.Resources.GetApp_1,
                        Cyvelix.WebApi.Client.Properties.Resources.GetApp_2,
                        Cyvelix.WebApi.Client.Properties.Resources.GetApp_3,
                        Cyvelix.WebApi.Client.Properties.Resources.GetApp_4,
                    },
                    x =>
                    {
                        // Each resource is UTF-8 JSON holding a list of Rdv; the four are parsed
                        // concurrently and merged into one bag.
                        foreach (PeltaTro.EntitiesV3.Rdv rdv in JsonConvert.DeserializeObject<List<PeltaTro.EntitiesV3.Rdv>>(Encoding.UTF8.GetString(x)))
                        {
                            container.Add(rdv);
                        }
                    }
                    );
                // OrderBy followed by First gives the earliest appointment, truncated to midnight;
                // an empty bag would make First throw.
                DateTime lastAppDateTime = container.OrderBy(x => x.DateRdv).First().DateRdv.Date;
                // The anchor starts five days before today and walks back one day at a time until
                // its weekday matches the earliest appointment's, taking at most six steps.
                DateTime now = DateTime.Today.AddDays(-5);
                while (now.DayOfWeek != lastAppDateTime.DayOfWeek)
                {
                    now = now.AddDays(-1);
                }
                // Both values are midnights on the same weekday, so diff is a whole number of
                // weeks. Example: if today is a Wednesday, the anchor starts on the previous
                // Friday. If the earliest appointment is a Monday, the anchor moves back four days
                // to the Monday nine days before today. If that Monday is 70 days after the
                // earliest appointment, every date moves forward 70 days and keeps its weekday and
                // time of day.
                double diff = (now - lastAppDateTime).TotalDays;
                List<PeltaTro.EntitiesV3.Rdv> shifted = container.ToList();
                shifted.ForEach
                    (
                    r =>
                    {
                        // The top-level DateRdv and the nested RdvV3 date are moved by the same
                        // amount, so they keep the same offset from each other.
                        r.DateRdv = r.DateRdv.AddDays(diff);
                        r.RdvV3.DateRdv = r.RdvV3.DateRdv.AddDays(diff);
                    });
                // Set only after shifting, so the null check above skips loading and shifting on
                // every later call.
                appointements = shifted;
            }
            await Task.Delay(1);
            // NumeroCabinet is compared with the int position after numeric promotion; each call
            // returns a new list built from the cached entries.
            return
                appointements
                .Where(x => x.NumeroCabinet == practitionerPosition && x.DateRdv >= from && x.DateRdv < to)
                .ToList();
        }

        /// <summary>
        /// Ignores its arguments and returns an empty list, so no free slot is ever offered.
        /// </summary>
        public async Task<List<AvailabilitySlot>> GetAvailabilitiesAsync(int practitionerPosition, int fauteuilIndex, DateTime from, DateTime to)
        {
            await Task.Delay(1);
            return new List<AvailabilitySlot>();
        }

        /// <summary>
        /// Reports success without applying the changes to the cached appointments.
        /// </summary>
        public async Task<bool> UpdateAppointmentsAsync(AgendaRdvComposedId appointementId, RdvChanges changes, string refHistoSoinsLbl)
        {
            await Task.Delay(1);
            return true;
        }

        /// <summary>
        /// Builds one practitioner whose ExternalId and PractitionerId both equal the requested
        /// position; every other field is the same for any position.
        /// </summary>
        public async Task<PractitionerResource> GetAsync(int position)
        {
            await Task.Delay(1);

            return new PractitionerResource
            {
                Civility = "Mme",
                CreatedAt = DateTime.Now,
                FirstName = "Luna",
                Name = "Vega",
                ExternalId = position,
                PractitionerId = position,
                PhoneNumber = "0609080706",
                Colors = new Color[]
                {
                    new Color
                    {
                        R=240,
                        G=136,
                        B=100
                    }
                }
            };
        }

        /// <summary>
        /// Returns seven act labels, each with its own agenda color and a 15-minute duration,
        /// whatever practitioner is asked for.
        /// </summary>
        public async Task<List<PeltaTro.EntitiesV3.AgendaCouleurActe>> GetColorsAndActesByPractitionerAsync(int practitionerPosition)
        {
            await Task.Delay(1);
            return new List<PeltaTro.EntitiesV3.AgendaCouleurActe>
            {
                new PeltaTro.EntitiesV3.AgendaCouleurActe
                {
                    Acte = "Chirurgie",
                    Color = PeltaTro.EntitiesV3.EAgendaColor.Bleu,
                    Duration_minute = 15,
                },
                new PeltaTro.EntitiesV3.AgendaCouleurActe
                {
                    Acte = "Détartrage",
                    Color = PeltaTro.EntitiesV3.EAgendaColor.Vert,
                    Duration_minute = 15,
                },
                new PeltaTro.EntitiesV3.AgendaCouleurActe
                {
                    Acte = "Nouveau patient",
                    Color = PeltaTro.EntitiesV3.EAgendaColor.Magenta,
                    Duration_minute = 15,
                },
                new PeltaTro.EntitiesV3.AgendaCouleurActe
                {
                    Acte = "Impl.",
                    Color = PeltaTro.EntitiesV3.EAgendaColor.Rouge,
                    Duration_minute = 15,
                },
                new PeltaTro.EntitiesV3.AgendaCouleurActe
                {
                    Acte = "Bloc",
                    Color = PeltaTro.EntitiesV3.EAgendaColor.Gris,
                    Duration_minute = 15,
                },
                new PeltaTro.EntitiesV3.AgendaCouleurActe
                {
                    Acte = "HV",
                    Color = PeltaTro.EntitiesV3.EAgendaColor.Jaune,
                    Duration_minute = 15,
                },
                new PeltaTro.EntitiesV3.AgendaCouleurActe
                {
                    Acte = "Entretien",
                    Color = PeltaTro.EntitiesV3.EAgendaColor.Rouge_clair,
                    Duration_minute = 15,
                }
            };
        }

        /// <summary>
        /// The throw sits inside an async method, so the caller gets a task that faults after the
        /// delay rather than an exception at call time.
        /// </summary>
        public async Task<List<AgendaLogV3>> GetLogAllPractitionersAsync(DateTime dayOfLogs)
        {
            await Task.Delay(1);
            throw new NotImplementedException();
        }

        public async Task<List<AgendaLogV3>> GetLogByPractitionerAsync(int position, DateTime dayOfLogs)
        {
            await Task.Delay(1);
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a new AgendaSpecialDays with no values set here.
        /// </summary>
        public async Task<AgendaSpecialDays> GetSpecialDays(int practitionerPosition)
        {
            await Task.Delay(1);
            return new AgendaSpecialDays();
        }

        /// <summary>
        /// Returns null rather than an empty list, so callers must check for null before
        /// enumerating.
        /// </summary>
        public async Task<List<SmsClientV3>> GetSmsClientsAsync(int practitionerPosition, DateTime? from = null, DateTime? to = null)
        {
            await Task.Delay(1);
            return null;
        }

        /// <summary>
        /// Returns the same weekly schedule for any practitioner. Every half-day carries open and
        /// close times even when its IsOpen flag is false, so times and flags are set
        /// independently. Thursday and Sunday have both halves closed, Wednesday has both open, and
        /// the other days have one half open.
        /// </summary>
        public async Task<AgendaWorkTime> GetWorkTimeByPractitionerAsync(int practitionerPosition)
        {
            await Task.Delay(1);
            return new AgendaWorkTime
            {
                Monday = new AgendaWorkDay
                {
                    OpenAtAM = TimeSpan.Parse("07:35"),
                    CloseAtAM = TimeSpan.Parse("11:30"),
                    IsOpenAM = false,
                    OpenAtPM = TimeSpan.Parse("14:10"),
                    CloseAtPM = TimeSpan.Parse("18:50"),
                    IsOpenPM = true,
                },
                Tuesday = new AgendaWorkDay
                {
                    OpenAtAM = TimeSpan.Parse("08:00"),
                    CloseAtAM = TimeSpan.Parse("13:00"),
                    IsOpenAM = false,
                    OpenAtPM = TimeSpan.Parse("14:00"),
                    CloseAtPM = TimeSpan.Parse("19:00"),
                    IsOpenPM = true,
                },
                Wednesday = new AgendaWorkDay
                {
                    OpenAtAM = TimeSpan.Parse("08:00"),
                    CloseAtAM = TimeSpan.Parse("12:00"),
                    IsOpenAM = true,
                    OpenAtPM = TimeSpan.Parse("16:30"),
                    CloseAtPM = TimeSpan.Parse("19:30"),
                    IsOpenPM = true,
                },
                Thursday = new AgendaWorkDay
                {
                    OpenAtAM = TimeSpan.Parse("05:00"),
                    CloseAtAM = TimeSpan.Parse("06:00"),
                    IsOpenAM = false,
                    OpenAtPM = TimeSpan.Parse("19:15"),
                    CloseAtPM = TimeSpan.Parse("23:15"),
                    IsOpenPM = false,
                },
                Friday = new AgendaWorkDay
                {
                    OpenAtAM = TimeSpan.Parse("12:00"),
                    CloseAtAM = TimeSpan.Parse("12:30"),
                    IsOpenAM = true,
                    OpenAtPM = TimeSpan.Parse("13:00"),
                    CloseAtPM = TimeSpan.Parse("14:30"),
                    IsOpenPM = false,
                },
                Saturday = new AgendaWorkDay
                {
                    OpenAtAM = TimeSpan.Parse("08:00"),
                    CloseAtAM = TimeSpan.Parse("12:00"),
                    IsOpenAM = false,
                    OpenAtPM = TimeSpan.Parse("17:35"),
                    CloseAtPM = TimeSpan.Parse("18:40"),
                    IsOpenPM = true,
                },
                Sunday = new AgendaWorkDay
                {
                    OpenAtAM = TimeSpan.Parse("08:12"),
                    CloseAtAM = TimeSpan.Parse("09:14"),
                    IsOpenAM = false,
                    OpenAtPM = TimeSpan.Parse("14:28"),
                    CloseAtPM = TimeSpan.Parse("18:59"),
                    IsOpenPM = false,
                },
            };
        }

        /// <summary>
        /// Not async: chains a continuation on the delay that produces a new, empty
        /// AgendaTreatementsSlots.
        /// </summary>
        public Task<AgendaTreatementsSlots> GetAgendaTreatementSlots(int practitionerPosition)
        {
            return Task.Delay(1).ContinueWith(t => new AgendaTreatementsSlots());
        }

        /// <summary>
        /// Not async, so the exception is raised synchronously at the call rather than stored in a
        /// returned task.
        /// </summary>
        public Task<bool?> SetAgendaTreatementSlots(int practitionerPosition, AgendaTreatementsSlots slots)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reports success without removing anything from the cached appointments.
        /// </summary>
        public async Task<bool> RemoveAppointmentAsync(Rdv rdv)
        {
            await Task.Delay(1);
            return true;
        }

        /// <summary>
        /// Waits a full second, then builds an Rdv from the arguments without adding it to the
        /// cache. Casts run unchecked by default, so out-of-range values wrap: fauteuilId 300
        /// becomes 44, and duration 70000 becomes 4464. A null patient gives null names and client
        /// number 0. Notes fill both ApercuRemarque and Observation.
        /// </summary>
        public async Task<Rdv> CreateAppointementAsync(int practitionerPosition, int fauteuilId, DateTime appointementDate, int duration_min, PersonBaseModel patient, string notes = null, EnumRdvFlags? status = null, ushort colors = 0)
        {
            await Task.Delay(1000);
            return new PeltaTro.EntitiesV3.Rdv
            {
                Colors = colors,
                ApercuRemarque = notes,
                DateRdv = appointementDate,
                DelaiSMS = 0,
                Duree = (ushort)duration_min,
                NomClient = patient?.Name,
                PrenomClient = patient?.FirstName,
                NumeroCabinet = (uint)practitionerPosition,
                NumeroClient = (uint)(patient?.ExternalId ?? 0),
                NumeroFauteuil = (byte)fauteuilId,
                Observation = notes,
            };
        }

        /// <summary>
        /// Like SetAgendaTreatementSlots, this is not async, so it throws synchronously at the
        /// call.
        /// </summary>
        public Task<List<AgendaLogV3>> GetLogsInPeriodAsync(DateTime from, DateTime? to = null, int? practitionerPosition = null, EAgendaLogSearchKind kind = EAgendaLogSearchKind.ByRdvDate)
        {
            throw new NotImplementedException();
        }

        public Task<List<MultiCriteriaSearch>> GetMultiCriteriaSearches(int? practitionerPosition)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws synchronously at the call; no search is stored.
        /// </summary>
        public Task<bool?> InsertMultiCriteriaSearchBasedOnSoinLabel(int practitionerPosition, string label, string searchName, DateTime? dateFrom = null, DateTime? dateTo = null)
        {
            throw new NotImplementedException();
        }
    }
}
