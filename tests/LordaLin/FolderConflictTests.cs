using System.Collections.Generic;
using CalbeVo.Diagnostic;
using LordaLin.Services;
using Xunit;

namespace Tests.LordaLin
{
    /// <summary>
    /// The carte Vitale screen asks, for each beneficiary on the card, which patient folder to fill;
    /// DossierConflictSynchronisationService tells the beneficiaries' comparers when two of them
    /// chose the same folder and when that conflict is resolved.
    /// </summary>
    public class FolderConflictTests
    {
        [Fact]
        public void Two_beneficiaries_on_one_folder_conflict_until_one_chooses_another()
        {
            var service = new DossierConflictSynchronisationService(new ConsoleLogManager());
            var conflicts = new List<int>();
            var solved = new List<int>();
            var states = new List<bool>();
            service.OnDossierConflict += id => conflicts.Add(id);
            service.OnDossierConflictSolved += id => solved.Add(id);
            service.DossierConflictChanged += state => states.Add(state);

            service.SetSelection(1, 100);   // beneficiary 1 -> folder 100
            service.SetSelection(2, 100);   // beneficiary 2 -> folder 100 as well
            Assert.Equal(new[] { 100 }, conflicts);
            Assert.Equal(new[] { false, true }, states);

            service.SetSelection(2, 200);   // beneficiary 2 moves to folder 200
            Assert.Equal(new[] { 100 }, solved);
            Assert.Equal(new[] { false, true, false }, states);
        }
    }
}
