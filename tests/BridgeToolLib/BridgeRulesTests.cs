using System;
using System.Collections.Generic;
using System.Linq;
using BridgeToolLib.Data;
using BridgeToolLib.Methods;
using BridgeToolLib.Model;
using BridgeToolLib.ViewModel;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using Tests.CyvelixWebApiClient;
using Xunit;

namespace Tests.BridgeToolLibTests
{
    // BridgeVM holds a WPF BitmapImage, so GetBridgeActes and the tool's view model do not load
    // under Mono; these tests take the rules they rest on: elements from the teeth, the base and
    // the CCAM act table.
    public class BridgeRulesTests
    {
        internal static List<DentBridgeVM> Dents(BridgeMateriau materiau, int[] numeros, params int[] absentes)
        {
            return numeros.Select(n => new DentBridgeVM(new DentVM
            {
                Numero = n,
                EstArcadeSup = true,
                Position = Array.IndexOf(BridgeToolLib.Resources.ArcadesNumeros.NumDentsArcadeSup, n),
                Absente = absentes.Contains(n)
            }) { Materiau = materiau }).OrderBy(d => d.Position).ToList();
        }

        private static List<ActeElementCCAM> ActesDeBase(DateTime date)
        {
            ActesTableBaseCCAM.SetCurrentDate(date);
            return ActesTableBaseCCAM.GetBridgeActesCodes().Select(ActesTableBaseCCAM.getDataActeRefFromCode)
                .Where(a => a.Type == ActeType.Base && a.NbElements == 3).ToList();
        }

        [Fact]
        public void ThreeElementBridgeGetsItsBaseAct()
        {
            // 14 and 16 present, 15 missing: two pillars around an intermediate.
            var dents = Dents(BridgeMateriau.Ceramometallique, new[] { 14, 15, 16 }, 15);
            Assert.Equal(new List<BridgeElementType> { BridgeElementType.Pilier, BridgeElementType.Inter, BridgeElementType.Pilier }, dents.Select(d => d.ElementType).ToList());

            Assert.True(MBridges.GenBridgeBaseElements(ref dents));
            Assert.True(MBridges.ValidateBase(dents));

            var codes = ActesDeBase(new DateTime(2024, 1, 1)).Where(a => MBridges.ValidateRules(dents, a)).Select(a => a.CodeCCAM).ToList();
            Assert.Equal(CodeBridgeCCAM.HBLD227, Assert.Single(codes));
            // Before the 2019 convention the same bridge was billed under the former code.
            codes = ActesDeBase(new DateTime(2019, 3, 1)).Where(a => MBridges.ValidateRules(dents, a)).Select(a => a.CodeCCAM).ToList();
            Assert.Equal(CodeBridgeCCAM.HBLD023, Assert.Single(codes));
        }

        [Fact]
        public void CantileverIsNotBilledAsABridgeBetweenTwoPillars()
        {
            // 13 and 14 present, 15 missing at the end: the intermediate is not between pillars.
            var dents = Dents(BridgeMateriau.Ceramometallique, new[] { 13, 14, 15 }, 15);

            var codes = ActesDeBase(new DateTime(2024, 1, 1)).Where(a => MBridges.ValidateRules(dents, a)).Select(a => a.CodeCCAM).ToList();
            Assert.Equal(CodeBridgeCCAM.HBLD750, Assert.Single(codes));
            // The rule checks put the teeth back in arch order.
            Assert.Equal(new[] { 15, 14, 13 }, dents.Select(d => d.Numero));
        }
    }

    // The bridge tool as the host gives it its data: the practice's act settings, read through the
    // web API (the stand-in's practice.json: cabinet 1 sets HBLD227 as BR3).
    [Collection(WebApiCollection.Name)]
    public class PracticeBridgeActsTests
    {
        private readonly WebApiStandIn _server;

        public PracticeBridgeActsTests(WebApiStandIn server)
        {
            _server = server;
        }

        [Fact]
        public async System.Threading.Tasks.Task BridgeIsProposedWithThePracticeActOfItsCode()
        {
            ActesTableBaseCCAM.SetCurrentDate(new DateTime(2024, 1, 1));
            var logger = new CalbeVo.Diagnostic.ConsoleLogManager();
            var context = new BridgeToolLib.BridgeToolContext { IDUtilisateur = 1 };
            var factory = new CyvelixV3DataFactory(context, logger, new ActeParamService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new CalbeVo.Net.RestClient(), logger));

            var actes = await factory.GetDataFromDBAsync();

            var dents = BridgeRulesTests.Dents(BridgeMateriau.Ceramometallique, new[] { 14, 15, 16 }, 15);
            Assert.True(MBridges.GenBridgeBaseElements(ref dents));
            var proposal = Assert.Single(actes.Where(a => a.Type == ActeType.Base && a.NbElements == 3 && MBridges.ValidateRules(dents, a)));
            Assert.Equal(CodeBridgeCCAM.HBLD227, proposal.CodeCCAM);
            Assert.Equal("BR3", proposal.RefActe);
            Assert.Equal("Bridge 3 éléments céramo-métallique", proposal.Libelle);
            Assert.Equal(1450, proposal.TarifStandard);
            Assert.Equal(1265, proposal.TarifCMU);
            Assert.Equal(DepassementBridge.ED, proposal.Depassement);
            // The stored colour's red and blue swapped.
            Assert.Equal("#ff0000ff", proposal.CouleurActe);
            // A code the practice did not set keeps the base table's act.
            var cantilever = Assert.Single(actes.Where(a => a.CodeCCAM == CodeBridgeCCAM.HBLD750));
            Assert.Equal(ActesTableBaseCCAM.getDataActeRefFromCode("HBLD750").TarifStandard, cantilever.TarifStandard);
        }
    }
}
