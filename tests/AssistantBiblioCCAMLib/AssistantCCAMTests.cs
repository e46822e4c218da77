using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AssistantBiblioCCAMLib;
using AssistantBiblioCCAMLib.Datas;
using AssistantBiblioCCAMLib.Extensions;
using AssistantBiblioCCAMLib.Models;
using AssistantBiblioCCAMLib.ViewModel;
using CalbeVo.Diagnostic;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using Xunit;

namespace Tests.AssistantBiblioCCAMLibTests
{
    /// <summary>The assistant's data as the locator joins it: the context, the CCAM library, the data access.</summary>
    public class AssistantFixture
    {
        public readonly ILogManager Logger = new LogManager(Path.Combine(Path.GetTempPath(), "assistantccam-tests.log"));
        public readonly ContextLib Context;
        public readonly CyvelixDataAccess DataAccess;

        public AssistantFixture()
        {
            Context = new ContextLib(Logger);
            // The web services are not reached by these jobs.
            DataAccess = new CyvelixDataAccess(Logger, Context, null, null, null, new NomenclatureCCAM(Logger), null, null, null, null, null, null);
        }
    }

    public class AssistantCCAMTests : IClassFixture<AssistantFixture>
    {
        private readonly AssistantFixture _f;

        public AssistantCCAMTests(AssistantFixture f)
        {
            _f = f;
        }

        [Fact]
        public void LibraryIsReadAndSearchedByCodeTextAndFamily()
        {
            List<ElementRechercheActe> elements = _f.DataAccess.GetNomenclatureRElements(new DateTime(2024, 3, 1));
            Assert.Equal(new[] { 101, 201, 301, 302 }, elements.Select(e => e.ActeID.Value));
            ElementRechercheActe couronne = elements.Single(e => e.ActeID == 301);
            Assert.Equal("Prothèse fixe", couronne.FamilleName);
            Assert.Equal(31, couronne.ParentSFamID);

            // By code: the decision whose code holds the text is the act proposed.
            Acte acte = _f.DataAccess.GetActeNomenclatureById(301);
            Assert.True(acte.TestActeRecherche("hbld036", ref couronne));
            Assert.Equal("HBLD036", couronne.ActeDirect);

            // By text: the words in order, accents ignored.
            ElementRechercheActe avulsion = elements.Single(e => e.ActeID == 201);
            Assert.True(_f.DataAccess.GetActeNomenclatureById(201).TestActeRecherche("avulsion dent", ref avulsion));
            ElementRechercheActe detartrage = elements.Single(e => e.ActeID == 101);
            Assert.False(_f.DataAccess.GetActeNomenclatureById(101).TestActeRecherche("avulsion dent", ref detartrage));

            Assert.True(_f.DataAccess.GetActeNomenclatureByCode("HBLD038", new DateTime(2024, 3, 1), out Acte byCode));
            Assert.Equal(301, byCode.ID);

            // The decisions the criterion leads to, as the practitioner's choice reads them.
            Assert.Equal(CritereType.GenericRadio, acte.Criteres.Single().Type);
            ValeurDecisionnelle ceramo = acte.Decisions.Single(d => d.Conditions.Single(c => c.CritereID == 1).Valeurs.SequenceEqual(new[] { "2" }));
            Assert.Equal("HBLD036", ceramo.Acte.Code);
            Assert.Equal(PanierDeSoin.Modere, ceramo.Acte.PanierDeSoin);
            // An act with no end date stays open.
            Assert.Equal(DateTime.MaxValue, acte.DateFin);

            // The bridge act is one the practitioner designs in the bridge tool (its choice asks
            // for the tool, OPEN_BRIDGETOOL; the choice's view model holds WPF types and is not run here).
            Acte bridge = _f.DataAccess.GetActeNomenclatureById(elements.Single(e => e.SFamilleName == "Bridges").ActeID.Value);
            Assert.Equal(SpecialActionType.ConfigurerBridge, bridge.SpecialAction);
            Assert.Equal("Configurer le bridge", bridge.SpecialActionText);
        }

        /// <summary>The crown's material chosen as the chosen-act template does it: a box sets the
        /// value's IsSelected, then the criterion's CheckCritereCommand runs with the value's ID.</summary>
        [Fact]
        public void RadioCriterionKeepsOneValueAndAsksForTheDecision()
        {
            var parent = new DecisionParent();
            // A complementary act holds its criteria as the chosen act does (it is their parent).
            var choix = new ChoixPratActeComplementaire(_f.DataAccess.GetActeNomenclatureById(301), parent, _f.Logger, _f.Context) { EstActif = true };
            CritereViewModel materiau = choix.CriteresActeSelection.Single();
            CriterePossibleValeurViewModel metal = materiau.ValeursPossibles[0], ceramo = materiau.ValeursPossibles[1];

            metal.IsSelected = true;
            materiau.CheckCritereCommand.Execute(metal.IDValeur);
            ceramo.IsSelected = true;
            materiau.CheckCritereCommand.Execute(ceramo.IDValeur);
            Assert.False(metal.IsSelected);
            Assert.Equal(2, materiau.ValeurSelection);
            Assert.Equal(new[] { "True/True", "True/True" }, parent.Calls);

            // Unchecked again: nothing chosen, the decision is tried again.
            ceramo.IsSelected = false;
            materiau.CheckCritereCommand.Execute(ceramo.IDValeur);
            Assert.Null(materiau.ValeurSelection);
            Assert.Equal("False/True", parent.Calls.Last());

            // An inactive act ignores the clicks.
            choix.EstActif = false;
            metal.IsSelected = true;
            materiau.CheckCritereCommand.Execute(metal.IDValeur);
            Assert.Null(materiau.ValeurSelection);
            Assert.Equal(3, parent.Calls.Count);
        }

        /// <summary>A spin criterion (a number between its bounds, no listed values) set by code,
        /// as a favourite sets it, keeps its number.</summary>
        [Fact]
        public void SpinCriterionSetByCodeKeepsItsNumber()
        {
            var spin = new CritereViewModel(new DecisionParent(), new CritereDecisionnel { ID = 2, Type = CritereType.GenericSpin, ValeurMin = 1, ValeurMax = 8 }, _f.Logger, _f.Context);
            Assert.True(spin.SelectValue(3));
            Assert.Equal(3, spin.ValeurSelection);
        }

        /// <summary>A practice act converted for the assistant, then completed as the base
        /// lookup completes it: its flag follows the reimbursement rules.</summary>
        [Fact]
        public void PracticeActFlagFollowsTheReimbursementRules()
        {
            // No CCAM amount and no overrun cause: non-reimbursable from the start.
            var sansBase = (ActeParamViewModel)new ActeParam { RefActe = "CCM", CodeCCAM = "HBLD036", CauseDepassementAdulte = "", TarifOpposable = true };
            Assert.True(sansBase.EstInitialementNR);
            sansBase.UpdateFlagIndicateur(true);
            Assert.Equal(FlagIndicateur.NonRemboursable, sansBase.Indicateur);

            // An NRD grouping: opposable while its NRD box stays checked, not once it is unchecked.
            var bridge = (ActeParamViewModel)new ActeParam { RefActe = "BR3", CodeCCAM = "HBLD227", MontantActeCCAM = 279.5m, TarifOpposable = true, CodeRegroupement = "PF0" };
            Assert.Equal(FlagIndicateur.Opposable, bridge.Indicateur);
            bridge.EstNRD = false;
            Assert.Equal(FlagIndicateur.NonRemboursable, bridge.Indicateur);
        }

        /// <summary>The chosen act, which tries the decision (its view model holds WPF types).</summary>
        private class DecisionParent : IChoixPraticien
        {
            public List<string> Calls = new List<string>();
            public Task TryMakeDecisionAsync(bool critActivation, bool ActeCompOnly = false)
            {
                Calls.Add(critActivation + "/" + ActeCompOnly);
                return Task.CompletedTask;
            }
            public bool EstActif { get; set; } = true;
            public bool DecisionPrise { get; set; }
            public bool ChoixValide { get; set; }
            public string RaisonNonValidite { get; set; }
            public DecisionViewModel ActeDetermine { get; set; }
            public ActeViewModel ActeSelection { get; set; }
            public ObservableCollection<CritereViewModel> CriteresActeSelection { get; set; }
            public ObservableCollection<ActeParamViewModel> ActesCyvelix { get; set; }
            public ActeParamViewModel ActeCyvelixSelection { get; set; }
            public int IndexActeCyvelixSelection { get; set; }
            public int NbActesCyvelix => 0;
            public decimal MontantActeCyvelixSelection { get; set; }
            public void RaisePropertyChangedActesCyvelix() { }
        }
    }

    /// <summary>The preferences file sits in the program folder the Cyvelix key names, a key the web API tests write too.</summary>
    [Collection(Tests.CyvelixWebApiClient.WebApiCollection.Name)]
    public class PrefUtilisateurTests
    {
        [Fact]
        public void UserPreferencesOfBothAssistantsAreSavedOnCloseAndReadBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), "assistantccam-prefs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string key = @"HKEY_LOCAL_MACHINE\" + CalbeVo.Juliew.Registries.KRoot;
            object savedPrg = Registry.GetValue(key, CalbeVo.Juliew.Registries.VPrg, null);
            Registry.SetValue(key, CalbeVo.Juliew.Registries.VPrg, folder + Path.DirectorySeparatorChar);
            try
            {
                var logger = new LogManager(Path.Combine(folder, "log.txt"));
                var context = new ContextLib(logger) { IDUtilisateur = 7 };
                // A user met for the first time gets the pinned window.
                Assert.True(context.CurrentUserPrefs.PinWindow);
                context.CurrentUserPrefs.OriginXPosition = 12.5;
                context.CurrentUserPrefs.PinWindow = false;
                context.CurrentUserPrefs.HorizontalGridSplitterPosition = 0;

                Messenger.Default.Send(new NotificationMessage(MvvmMessengerHelper.CLOSE), context.ContextName);
                Assert.True(File.Exists(Path.Combine(folder, "AssistantBiblioCCAM_UsersPrefs.xml")));

                var next = new ContextLib(logger) { IDUtilisateur = 7 };
                Assert.Equal(12.5, next.CurrentUserPrefs.OriginXPosition);
                Assert.False(next.CurrentUserPrefs.PinWindow);
                // A collapsed splitter comes back at its default size.
                Assert.Equal(200, next.CurrentUserPrefs.HorizontalGridSplitterPosition);

                // The light assistant keeps its own file: the user who disabled it stays so.
                var light = new AssistantBiblioCCAMLight.ContextLight(logger) { IDUtilisateur = 7 };
                light.CurrentUserPrefs.CanDisableAssistant = false;
                Messenger.Default.Send(new NotificationMessage(MvvmMessengerHelper.CLOSE), light.ContextName);
                Assert.True(File.Exists(Path.Combine(folder, "AssistantBiblioCCAMLight_UsersPrefs.xml")));
                var nextLight = new AssistantBiblioCCAMLight.ContextLight(logger) { IDUtilisateur = 7 };
                Assert.False(nextLight.CurrentUserPrefs.CanDisableAssistant);
            }
            finally
            {
                if (savedPrg == null)
                    Registry.LocalMachine.OpenSubKey(CalbeVo.Juliew.Registries.KRoot, true)?.DeleteValue(CalbeVo.Juliew.Registries.VPrg, false);
                else
                    Registry.SetValue(key, CalbeVo.Juliew.Registries.VPrg, savedPrg);
                Directory.Delete(folder, true);
            }
        }
    }
}
