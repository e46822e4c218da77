/*
 * Converts a DataComparerViewModel.DossierState into one of four settable DataTemplates, one per
 * state, so the bound view shows the template matching the current state.
 */
using System;
using System.Windows;
using System.Windows.Data;
using LordaLin.ViewModel;

namespace LordaLin.Converters
{
    public class DossierStateToDataTemplateConverter : IValueConverter
    {
        public DataTemplate WaitingDT { get; set; }
        public DataTemplate DossierInfosDT { get; set; }
        public DataTemplate IsAmbigousDT { get; set; }
        public DataTemplate NoDossierFoundDT { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is DataComparerViewModel.DossierState state)
            {
                switch (state)
                {
                    case DataComparerViewModel.DossierState.IsAmbigous: return IsAmbigousDT;
                    case DataComparerViewModel.DossierState.IsOk: return DossierInfosDT;
                    case DataComparerViewModel.DossierState.NoDossierFound: return NoDossierFoundDT;
                    case DataComparerViewModel.DossierState.WaitingForResult: return WaitingDT;
                }
            }
            // A value that is not a DossierState, null included, and any state not listed above
            // both fall back to DossierInfosDT, the same template as IsOk.
            return DossierInfosDT;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
