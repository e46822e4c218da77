using System.IO;
using System.Linq;
using CalbeVo.Diagnostic;
using LordaLin.Services;
using LordaLin.ViewModel;
using Tests.CyvelixWebApiClient;
using Xunit;

namespace Tests.LordaLin
{
    /// <summary>
    /// The 2020 regulatory quote as CybeNo prints it (CyvelixApi.PrintDevisReglementaire2020):
    /// PrintDevis2020Service files the rendered quote in the patient's documents folder.
    /// </summary>
    [Collection(WebApiCollection.Name)]
    public class QuoteTests
    {
        private static PrintDevis2020Service Service() => new PrintDevis2020Service(new ConsoleLogManager(), new JDocumentService(new ConsoleLogManager()));

        [Fact]
        public void Quote_with_its_alternatives_is_filed_in_the_patient_folder()
        {
            using (var documents = new PatientDocuments())
            {
                var devis = new Devis2020 { NomPrenomPatient = "M. MARTIN Jean" };
                devis.LignesDevis.Add(new LigneDevis2020(1) { NumeroDents = "11", CodeActe = "HBLD036", Libelle = "Couronne céramo-métallique", Panier = "Libre", Honoraire = 650.5m, BaseDeRemboursement = 120m });
                devis.LignesAlternative100Sante.Add(new LigneDevis2020(1) { NumeroDents = "11", CodeActe = "HBLD634", Panier = "100% Santé", Honoraire = 500m });
                devis.LignesAlternativeModere.Add(new LigneDevis2020(1) { NumeroDents = "11", CodeActe = "HBLD491", Panier = "Modéré", Honoraire = 550m });

                Assert.True(Service().GenerateDevis2020(devis, propositionId: 2, patientId: 12, numDevis: 3));

                // No title: the file is named after the quote and proposition numbers.
                var file = Assert.Single(documents.FilesOf(12, "12_Devis_Num_3_Prop_2_*.pdf"));
                var text = File.ReadAllText(file);
                Assert.StartsWith("%PDF", text);
                Assert.Contains("M. MARTIN Jean", text);
                Assert.Contains("HBLD036", text);
                Assert.Contains("HBLD634", text);
                Assert.Contains("HBLD491", text);
                Assert.Contains(650.5m.ToString(), text);
            }
        }

        [Fact]
        public void Titles_name_the_file_and_the_blank_template_replaces_its_previous_copy()
        {
            using (var documents = new PatientDocuments())
            {
                var devis = new Devis2020 { Title = "Bridge 11/21", PropositionTitle = "Céramique" };
                Assert.True(Service().GenerateDevis2020(devis, 1, 12, 3));
                // Characters a file name can't hold become "_".
                Assert.Single(documents.FilesOf(12, "12_Devis_Bridge 11_21_Céramique_*.pdf"));

                // The blank template goes to folder "0" under a fixed name, rewritten each time.
                Assert.True(Service().GenerateDevis2020());
                Assert.True(Service().GenerateDevis2020());
                var blank = Assert.Single(documents.FilesOf(0, "*.pdf"));
                Assert.Equal("Devis.pdf", Path.GetFileName(blank));
                // 7 quote lines and 3 lines for each of the two alternatives.
                Assert.Equal(13, File.ReadAllLines(blank).Count(l => l.Contains("NumeroTraitement :")));
            }
        }
    }
}
