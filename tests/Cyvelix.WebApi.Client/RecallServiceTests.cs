/*
 * Calls RecallService directly against the web API process from WebApiStandIn. The first test
 * stores a recall process, reads the entry back with its process, sets an appointment on it and
 * posts it back, then checks that both the entry lookup and the lookup by process id see the
 * change. The second saves a practitioner's settings with one SMS contact point, creates a process
 * and its contact points, then reads that month's processes with media bound. Random patient and
 * practitioner numbers keep these records apart from others on the shared server.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using PeltaTro.OblaDor;
using Xunit;

namespace Tests.CyvelixWebApiClient
{
    /// <summary>
    /// RecallService as CybeNo's AssignAppointement uses it through 037's ShortNoticeListApi (which
    /// holds a WPF window and does not load under Mono): the patient's recall entry is read back
    /// with its process, the appointment is set on that process and the process posted back.
    /// </summary>
    [Collection(WebApiCollection.Name)]
    public class RecallServiceTests
    {
        private readonly WebApiStandIn _server;

        public RecallServiceTests(WebApiStandIn server)
        {
            _server = server;
        }

        [Fact]
        public async Task Recall_is_assigned_its_appointment_once_its_process_was_stored()
        {
            var recalls = new RecallService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new RestClient(), new ConsoleLogManager());
            int patient = new Random().Next(100000, 900000);
            var created = await recalls.CreateProcessFromEntryAsync(new RecallEntry { ExternalId = patient, PractitionerPosition = 1, RecallDate_locale = DateTime.Today.AddMonths(2), Duration_minute = 30 });
            // A positive id shows the process was stored; it is reused for the lookup by id at the
            // end.
            Assert.True(created.RecallProcessId > 0);

            // Assert.Single fails on zero or several entries and returns the one found, so this
            // patient must hold exactly the entry just created.
            var entry = Assert.Single(await recalls.GetRecallEntriesByExternalIdAsync(patient));
            Assert.NotNull(entry.RecallProcess);
            var appointment = DateTime.Today.AddMonths(2).AddHours(9);
            entry.RecallProcess.AssignedAppointement = appointment;
            entry.RecallProcess.AssignedAppointementDuration = 30;
            entry.RecallProcess.AssignedAppointementFauteuil = 2;
            Assert.True(await recalls.UpdateProcessAsync(entry.RecallProcess));

            var process = Assert.Single(await recalls.GetRecallEntriesByExternalIdAsync(patient)).RecallProcess;
            Assert.Equal(appointment, process.AssignedAppointement);
            Assert.Equal(2, process.AssignedAppointementFauteuil);
            // The appointment is checked through both read paths, the entry's process and the
            // process fetched by its id.
            Assert.Equal(appointment, (await recalls.GetProcessByIdAsync(created.RecallProcessId)).AssignedAppointement);
        }

        [Fact]
        public async Task Created_contact_point_comes_back_with_its_media_made()
        {
            var recalls = new RecallService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new RestClient(), new ConsoleLogManager());
            int practitioner = new Random().Next(1000, 900000);
            var due = DateTime.Today.AddMonths(2);
            var settings = new RecallSettings { PractitionerPosition = practitioner };
            // One SMS point is placed seven days before the due day, using template 3.
            settings.ContactPoints.Add(new ContactPoint { Media = EMedia.Sms, MediaTemplateId = 3, NbOfDaysFromDueDay = -7 });
            Assert.NotNull(await recalls.UpdateSettingsAsync(settings));
            var process = await recalls.CreateProcessFromEntryAsync(new RecallEntry { PractitionerPosition = practitioner, PhoneNumber = "0611111111", RecallDate_locale = due });

            // The points returned on creation still carry PendingMediaCreate.
            var point = Assert.Single(await recalls.CreateContactPointsAsync(process));
            Assert.True(point.PendingMediaCreate);

            // Read again as the recall list reads its month: no longer "Création du media".
            var read = Assert.Single(Assert.Single(await recalls.GetProcessesAsync(practitioner, due, due, bindMedia: true)).RecallContactPoints);
            Assert.False(read.PendingMediaCreate);
            Assert.Equal(point.RecallContactPointId, read.MessageId);
        }
    }
}
