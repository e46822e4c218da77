/*
 * Points the registry value "Datas" at a temp folder holding small insurer tables, then builds
 * SearchAMCViewModel over AMCPyxManager. The tests check search by name or number, the drop-down
 * state and the selection event. The constructor saves the previous registry value, and Dispose
 * restores it, or deletes it when there was none, before removing the folder.
 */
using System;
using System.IO;
using System.Linq;
using BeldaZo.Manager;
using CalbeVo;
using CalbeVo.Diagnostic;
using CalleNix.Models;
using CalleNix.ViewModel;
using Microsoft.Win32;
using Xunit;

namespace Tests.CalleNixTests
{
    [Collection("BeldaZo.Manager")]
    public class SearchAMCViewModelTests : IDisposable
    {
        private readonly string _datas;
        /// <summary>
        /// This is null when the value did not exist, which tells Dispose to delete the value
        /// rather than restore it.
        /// </summary>
        private readonly object _previousDatas;

        // The view model reads the data folder from the registry, then the insurer tables under
        // pxdatas\tables: agreements (PYX.ACQ, 17 fields) and groupings (PYX.REG, 7 fields).
        public SearchAMCViewModelTests()
        {
            _datas = Path.Combine(Path.GetTempPath(), "datas-" + Guid.NewGuid().ToString("N"));
            var tables = Path.Combine(_datas, "pxdatas", "tables");
            Directory.CreateDirectory(tables);
            // The seven-digit number "1234567" is expected to be left out of the list. The last
            // line has too few fields, and loading is expected to go on past it.
            File.WriteAllLines(Path.Combine(tables, "PYX.ACQ"), new[]
            {
                "75084901,MUTUELLE GENERALE,Néant,TP,Néant,Accord,Néant,Néant,0,A1,1,1,1,OP1,R01,H01,mg.example",
                "77500012,HARMONIE SANTE,Néant,TP,Néant,Accord,Néant,Néant,0,A1,1,1,1,OP1,R01,H01,hs.example",
                "1234567,MUTUELLE COURTE,Néant,TP,Néant,Accord,Néant,Néant,0,A1,1,1,1,OP1,R01,H01,mc.example",
                "ligne incomplète",
            });
            // Grouping rows are expected after the agreement rows in the list.
            File.WriteAllLines(Path.Combine(tables, "PYX.REG"), new[]
            {
                "75099900,GROUPE MUTUALISTE,RG,Regroupement,Néant,750,SIGNATAIRE",
            });
            using (var key = Registry.LocalMachine.CreateSubKey(Juliew.Registries.KRoot))
            {
                _previousDatas = key.GetValue("Datas");
                key.SetValue("Datas", _datas);
            }
        }

        public void Dispose()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(Juliew.Registries.KRoot))
            {
                // Passing false to DeleteValue means no exception is thrown if the value is
                // already gone.
                if (_previousDatas == null) key.DeleteValue("Datas", false);
                else key.SetValue("Datas", _previousDatas);
            }
            Directory.Delete(_datas, true);
        }

        private static SearchAMCViewModel NewViewModel()
        {
            var logger = new ConsoleLogManager();
            return new SearchAMCViewModel(logger, new AMCPyxManager(logger));
        }

        [Fact]
        public void Insurers_are_found_by_name_and_number_and_the_chosen_one_handed_on()
        {
            var vm = NewViewModel();
            IMutuelleSearchVM handedOn = null;
            vm.OnMutuelleSelected += m => handedOn = m;

            // The tables are loaded at construction; short numbers are left out of the list.
            Assert.Equal(new[] { "75084901", "77500012", "75099900" }, vm.ListeMutuelleSearch.Select(x => x.NumeroOrganismeString));

            // The search ignores case: "mutu" matches MUTUELLE GENERALE and GROUPE MUTUALISTE.
            // MUTUELLE COURTE was already left out for its short number. Each entry shows "number
            // - name".
            vm.SearchText = "mutu";
            Assert.True(vm.IsDropDownOpen);
            Assert.Equal(new[] { "75084901 - MUTUELLE GENERALE", "75099900 - GROUPE MUTUALISTE" }, vm.ListeMutuelleSearch.Select(x => x.MutuelleSearch));

            // Digits are matched against the number, so only 77500012 remains.
            vm.SearchText = "775";
            var chosen = vm.ListeMutuelleSearch.Single();
            vm.SelectedMutuelleSearch = chosen;

            Assert.Same(chosen, handedOn);
            Assert.Equal(77500012, handedOn.NumeroOrganisme);
            Assert.Equal("HARMONIE SANTE", handedOn.LibelleOrganisme);
            Assert.False(handedOn.IsRegroupement);
            // An agreement row is not a grouping and carries no secondary criterion.
            Assert.Null(handedOn.CritereSecondaire);

            // Clearing the selection raises the event again, this time with null.
            vm.SelectedMutuelleSearch = null;
            Assert.Null(handedOn);
        }

        [Fact]
        public void No_match_gives_an_empty_open_list_and_a_too_short_search_clears_it()
        {
            var vm = NewViewModel();

            vm.SearchText = "inconnue";
            Assert.Empty(vm.ListeMutuelleSearch);
            Assert.True(vm.IsDropDownOpen);

            // A search of one character, or of blank text, sets the list to null and closes the
            // drop-down.
            vm.SearchText = "m";
            Assert.Null(vm.ListeMutuelleSearch);
            Assert.False(vm.IsDropDownOpen);

            vm.SearchText = "  ";
            Assert.Null(vm.ListeMutuelleSearch);
        }
    }
}
