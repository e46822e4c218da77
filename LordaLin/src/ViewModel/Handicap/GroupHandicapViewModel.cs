/*
 * Models one assessment domain of the handicap form: a set of LineData rows, one per adaptation
 * level, plus the single level currently selected. The selection changes through
 * SelectedValueChangeCommand, which toggles a level on and off. Each real change re-notifies every
 * row so bindings on the rows re-read.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace LordaLin.ViewModel.Handicap
{
    public class GroupHandicapViewModel : ViewModelBase
    {
        private AdaptationPEC _selectedValue;
        private ObservableCollection<LineData> _datas = new ObservableCollection<LineData>();
        private RelayCommand<AdaptationPEC> _selectedValueChangeCommand;
        public GroupHandicapViewModel(GroupeType type)
        {
            Type = type;
        }

        public string Header { get; set; }
        public string SubHeader { get; set; }
        public DomaineAnnexe Annexe { get; set; }
        public GroupeType Type { get; private set; }
        public AdaptationPEC SelectedValue
        {
            get
            {
                return _selectedValue;
            }
            set
            {
                // Set returns false when the value is unchanged, so rows are re-notified only on a
                // real change; TypeAdaptation itself is not modified, the notification only makes
                // row bindings re-evaluate against the new selection.
                if (Set(() => SelectedValue, ref _selectedValue, value))
                {
                    foreach (LineData data in _datas)
                    {
                        data.RaisePropertyChanged(() => data.TypeAdaptation);
                    }
                }
            }
        }
        public ObservableCollection<LineData> Datas
        {
            get
            {
                return _datas;
            }
            set
            {
                Set(() => Datas, ref _datas, value);
            }
        }

        public ICommand SelectedValueChangeCommand
        {
            get
            {
                return _selectedValueChangeCommand ?? (_selectedValueChangeCommand = new RelayCommand<AdaptationPEC>((AdaptationPEC adaptation) =>
                 {
                     // Choosing the level already selected clears it: with Mineure selected, the
                     // command with Mineure sets Aucune, while Majeure sets Majeure.
                     SelectedValue = SelectedValue == adaptation ? AdaptationPEC.Aucune : adaptation;
                 }));
            }
        }
    }

    public class LineData : ViewModelBase
    {
        public AdaptationPEC TypeAdaptation { get; set; }
        public string Libelle { get; set; }

        /// <summary>
        /// True only for the Moderee and Majeure levels.
        /// </summary>
        public bool IsDisplay => TypeAdaptation == AdaptationPEC.Moderee || TypeAdaptation == AdaptationPEC.Majeure;
    }
}
