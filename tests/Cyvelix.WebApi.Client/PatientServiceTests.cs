using System;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using Xunit;

namespace Tests.CyvelixWebApiClient
{
    /// <summary>
    /// PatientService as the screens register it: an OblaDorProxyConfiguration on the server's Uri,
    /// the RestClient and a log.
    /// </summary>
    [Collection(WebApiCollection.Name)]
    public class PatientServiceTests
    {
        /// <summary>
        /// Supplied by xUnit from the collection's fixture, so patients inserted by one test stay
        /// on the server for the others.
        /// </summary>
        private readonly WebApiStandIn _server;

        public PatientServiceTests(WebApiStandIn server)
        {
            _server = server;
        }

        /// <summary>
        /// Every call builds a new service, client and log, so no client-side state carries from
        /// one call to the next; only the server keeps state.
        /// </summary>
        private static PatientService Service(Uri uri)
            => new PatientService(new OblaDorProxyConfiguration { Uri = uri }, new RestClient(), new ConsoleLogManager());

        [Fact]
        public async Task Inserted_patient_is_read_back_with_its_update()
        {
            var service = Service(_server.Uri);

            var created = await service.Insert("M", "Jean", "Martin", "0612345678", "jean@example.org", "1 rue Haute", null, "69001", "Lyon");
            Assert.NotNull(created);
            Assert.True(created.Id > 0);

            // Null arguments leave those fields as they were. The read below finds the first name
            // "Jean" and the town "Lyon" unchanged, while the address and postcode are replaced.
            Assert.True(await service.Update((int)created.Id, null, null, "2 rue Basse", null, "69002", null));

            var read = await service.GetFullAsync((int)created.Id);
            Assert.Equal("MARTIN", read.Nom);  // PatientV3 keeps names in capitals
            Assert.Equal("Jean", read.Prenom);
            Assert.Equal("2 rue Basse", read.Adresse1);
            Assert.Equal("69002", read.CodePostal);
            Assert.Equal("Lyon", read.Ville);
        }

        [Fact]
        public async Task Server_error_or_no_server_gives_null_and_no_exception()
        {
            // The server answers 404 for an unknown patient.
            Assert.Null(await Service(_server.Uri).GetFullAsync(987654));

            // Nobody listens: the token request fails first, and the service still answers null.
            var down = Service(WebApiStandIn.NobodyListening());
            // Each call on the unreachable service gives its empty answer: null for reads and
            // inserts, false for HasChanged.
            Assert.Null(await down.GetFullAsync(1));
            Assert.Null(await down.Insert("M", "Jean", "Martin", null, null, null, null, null, null));
            Assert.False(await down.HasChanged());
        }

        [Fact]
        public async Task Phone_and_address_with_plus_or_ampersand_are_stored_as_typed()
        {
            var service = Service(_server.Uri);

            // A plus sign and an ampersand have special meanings in URL queries and form bodies.
            // The asserts check that both come back exactly as typed.
            var created = await service.Insert("M", "Paul", "Durand", "+33612345678", null, "1 rue Haute", null, "69001", "Lyon");
            Assert.True(await service.Update((int)created.Id, null, null, "Bat. A & B, 2 rue Basse", null, null, null));

            var read = await service.GetFullAsync((int)created.Id);
            Assert.Equal("+33612345678", read.TelephoneSMS);
            Assert.Equal("Bat. A & B, 2 rue Basse", read.Adresse1);
        }

        [Fact]
        public async Task Unwanted_patient_list_that_cannot_be_read_is_null_not_empty()
        {
            // A local factory with the same configuration shape as the patient service, for the
            // appointment client.
            CyvelixRdvService Rdv(Uri uri) => new CyvelixRdvService(new OblaDorProxyConfiguration { Uri = uri }, new RestClient(), new ConsoleLogManager());

            // A readable list is non-null even when it has no entries, and an unreachable server
            // gives null. Callers can therefore tell "none" from "could not read".
            Assert.NotNull(await Rdv(_server.Uri).GetAllPatientNotAsync());
            Assert.Null(await Rdv(WebApiStandIn.NobodyListening()).GetAllPatientNotAsync());
        }
    }
}
