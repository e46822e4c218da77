using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AssistantBiblioCCAMLib.Datas;
using AssistantBiblioCCAMLib.Models;
using AssistantBiblioCCAMLib.ViewModel;
using CalbeVo.Diagnostic;
using CommonServiceLocator;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using GalaSoft.MvvmLight.Ioc;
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

        /// <summary>The light assistant opened first: its locator keeps its data access as
        /// "DataAccessLight", no "DataAccessLib" exists, and the decided code's practice acts are
        /// converted as its choices convert them.</summary>
        [Fact]
        public async Task PracticeActConvertsWhenOnlyTheLightAssistantsDataAccessExists()
        {
            var logger = new ConsoleLogManager();
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            Assert.False(SimpleIoc.Default.IsRegistered<IDataAccess>("DataAccessLib"));
            var acteParams = new ActeParamService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new CalbeVo.Net.RestClient(), logger);
            var data = new CyvelixDataAccess(logger, new BridgeToolLib.BridgeToolContext { IDUtilisateur = 1 }, null, null, acteParams, new NomenclatureCCAM(logger), null, null, null, null, null, null);

            List<ActeParam> acts = await data.GetActesFromCodeAsync("HBLD036", DateTime.Now, false);
            ActeParamViewModel couronne = Assert.Single(acts.ConvertAll(new Converter<ActeParam, ActeParamViewModel>(ActeParamViewModel.ActeParamToActeParamViewModel)));
            Assert.NotNull(couronne);
            Assert.Equal("CCM", couronne.RefActe);
            Assert.False(couronne.AppliqueFacturationSpecifique);
        }
    }
}
