/*
 * Fills two areas of the care-need form for patient 8123, prints it and waits for the PDF to
 * appear in the patient's folder. The folders come from a PatientDocuments layout, which points
 * the registry's data folder at a temporary tree for the duration of the test. The file is read as
 * text to check each area's level, including one left untouched.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using LordaLin.Services;
using LordaLin.ViewModel.Handicap;
using Tests.CyvelixWebApiClient;
using Xunit;

namespace Tests.LordaLin
{
    /// <summary>
    /// The care-need form of a disabled patient (HandicapViewModel): the level chosen in each area
    /// is printed to the patient's documents folder by PrintFormulaireHandicapService.
    /// </summary>
    [Collection(WebApiCollection.Name)]
    public class HandicapFormTests
    {
        private readonly WebApiStandIn _server;

        public HandicapFormTests(WebApiStandIn server)
        {
            _server = server;
        }

        [Fact]
        public void Levels_chosen_in_each_area_are_printed_to_the_patient_folder()
        {
            using (var documents = new PatientDocuments())
            {
                var log = new ConsoleLogManager();
                var screen = new HandicapViewModel(log, new PrintFormulaireHandicapService(log, new JDocumentService(log)),
                    new PatientService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new RestClient(), log)) { PatientId = 8123 };

                screen.Groupes.Single(g => g.Type == GroupeType.Communication).SelectedValue = AdaptationPEC.Majeure;
                screen.Groupes.Single(g => g.Type == GroupeType.Autonomie).SelectedValue = AdaptationPEC.Moderee;
                screen.PrintCommand.Execute(null);

                // The file may appear after Execute returns, so the folder is polled every 50 ms
                // for up to 20 seconds. Assert.Single below fails if no file, or more than one,
                // appeared.
                var deadline = DateTime.UtcNow.AddSeconds(20);
                while (documents.FilesOf(8123, "8123_APECS_*.pdf").Length == 0 && DateTime.UtcNow < deadline)
                    Thread.Sleep(50);

                var text = File.ReadAllText(Assert.Single(documents.FilesOf(8123, "8123_APECS_*.pdf")));
                Assert.Contains("PEC_Communication : Majeure", text);
                Assert.Contains("PEC_Autonomie : Moderee", text);
                // Cooperation was never set, so it prints as Aucune.
                Assert.Contains("PEC_Cooperation : Aucune", text);
                // Stamped with the day it was made.
                Assert.Contains("DateTCreationFormulaire : " + DateTime.Today, text);
            }
        }
    }
}
