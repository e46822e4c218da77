using System;
using System.Threading.Tasks;
using AssistantBiblioCCAMLib.Datas;
using CalbeVo.Diagnostic;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using Tests.CyvelixWebApiClient;
using Xunit;

namespace Tests.AssistantBiblioCCAMLibTests
{
    /// <summary>
    /// The act chosen in the assistant is matched to the practice's act through the web API (the
    /// stand-in's practice.json: cabinet 1 sets HBLD036 as CCM, HBLD227 as BR3, NGAP C).
    /// </summary>
    [Collection(WebApiCollection.Name)]
    public class PracticeActsTests
    {
        private readonly WebApiStandIn _server;

        public PracticeActsTests(WebApiStandIn server)
        {
            _server = server;
        }

        [Fact]
        public async Task ChosenActIsMatchedToThePracticeActOfTheCabinet()
        {
            var logger = new ConsoleLogManager();
            // A context of practitioner 1 (the bridge tool's plain one: ContextLib would load and
            // save the users' preferences, which PrefUtilisateurTests points elsewhere).
            var context = new BridgeToolLib.BridgeToolContext { IDUtilisateur = 1 };
            var acteParams = new ActeParamService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new CalbeVo.Net.RestClient(), logger);
            var data = new CyvelixDataAccess(logger, context, null, null, acteParams, new NomenclatureCCAM(logger), null, null, null, null, null, null);
            var date = new DateTime(2024, 3, 1);

            var couronne = Assert.Single(await data.GetActesFromCodeAsync("HBLD036", date));
            Assert.Equal("CCM", couronne.RefActe);
            Assert.Equal("Couronne céramo-métallique", couronne.Libelle);
            Assert.Equal(550m, couronne.MontantAdulte);
            Assert.False(couronne.EstNGAP);
            Assert.Equal(date, couronne.DateReference);
            // Cabinet 2 sets the same code at its own price: cabinet 1's act is the one matched.
            Assert.Equal(1450m, Assert.Single(await data.GetActesFromCodeAsync("HBLD227", date)).MontantAdulte);
            var consultation = Assert.Single(await data.GetActesFromCodeAsync("C", date, true));
            Assert.True(consultation.EstNGAP);
            Assert.Equal("Consultation", consultation.Libelle);
            Assert.Empty(await data.GetActesFromCodeAsync("HBLD038", date));
        }
    }
}
