/*
 * Turns the DMP query state into what the view shows: a template, a waiting flag, a not-found
 * flag, an availability flag and a status text. Each converter accepts a DMPState value or a
 * DMPAuthorizationViewModel, whose DMPStatus is read instead. Any other input, null included,
 * counts as NotDefined. The waiting and not-found flags can be flipped with a ResultWay parameter.
 * All of these converters are one-way, since ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LordaLin.Converters
{
    /// <summary>
    /// Template selector based on states of DMP creation vm
    ///     - Not defined: nothing to do yet
    ///     - Loading : provide a waiting template to indicate you just have to wait
    ///     - Exist : DMP has been found but not opened yet
    ///     - NotExist : no DMP found
    /// </summary>
    public class DmpdDataTemplateSelector  : IValueConverter
    {
        /// <summary>
        /// Each template property serves one state; if one is left unset, Convert returns null for
        /// that state.
        /// </summary>
        public DataTemplate WaitingDT { get; set; }
        public DataTemplate DMPExistDT { get; set; }
        public DataTemplate DMPErrorDT { get; set; }
        public DataTemplate NoDMPFoundDT { get; set; }
        public DataTemplate DMPClosedDT { get; set; }
        /// <summary>
        /// Returned for NotDefined and for any state the switch does not name, including a value of
        /// an unrelated type.
        /// </summary>
        public DataTemplate DMPNotDefined { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Starting at NotDefined sends null or an unrelated value to the default branch; for
            // example, a bound string gives DMPNotDefined.
            var status = ViewModel.DMP.DMPState.NotDefined;
            // Because the view model is accepted as well as the bare state, a binding can target
            // either the whole context or its DMPStatus.
            if (value is ViewModel.DMP.DMPState dmpStatus)
                status = dmpStatus;
            else if (value is ViewModel.DMP.DMPAuthorizationViewModel auth_vm)
                status = auth_vm.DMPStatus;
            switch (status)
            {
                case ViewModel.DMP.DMPState.WaitingForResult:
                    return WaitingDT;
                case ViewModel.DMP.DMPState.Exist:
                    return DMPExistDT;
                case ViewModel.DMP.DMPState.NotExisting:
                    return NoDMPFoundDT;
                case ViewModel.DMP.DMPState.Closed:
                    return DMPClosedDT;
                case ViewModel.DMP.DMPState.Error:
                    return DMPErrorDT;
                default: return DMPNotDefined;
            }
        }

        /// <summary>
        /// This throws, so the binding must stay one-way; a two-way binding would fail as soon as
        /// the target pushed a value back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// Converter permetant d'afficher un contrôle popur informer l'utilisateur de l'état d'avancement de l'interrogation de DMP
    /// </summary>
    public class DmpdStatusToPendingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Check parameter status
            ResultWay way;
            // A missing parameter, or text that does not parse as a ResultWay, falls back to
            // Classic. This TryParse overload is case-sensitive, so a lowercase "inverted" also
            // gives Classic.
            if (parameter == null ||
                !Enum.TryParse<ResultWay>(parameter.ToString(), out way))
            {
                way = ResultWay.Classic;
            };
            // Action
            bool res = false;
            var status = ViewModel.DMP.DMPState.NotDefined;
            if (value is ViewModel.DMP.DMPState dmpStatus)
                status = dmpStatus;
            else if (value is ViewModel.DMP.DMPAuthorizationViewModel auth_vm)
                status = auth_vm.DMPStatus;
            // True only while the query is WaitingForResult; for example, Exist gives false, which
            // becomes true under Inverted.
            res = status == ViewModel.DMP.DMPState.WaitingForResult;
            return way == ResultWay.Inverted ? !res : res;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Converter permetant d'afficher un contrôle popur informer l'utilisateur de l'état d'avancement de l'interrogation de DMP
    /// </summary>
    public class DmpdStatusToNoneExistingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Check parameter status
            ResultWay way;
            // Same parameter rule as the waiting converter: only a value that parses to Inverted
            // flips the result.
            if (parameter == null ||
                !Enum.TryParse<ResultWay>(parameter.ToString(), out way))
            {
                way = ResultWay.Classic;
            };
            // Action
            bool res = false;
            var status = ViewModel.DMP.DMPState.NotDefined;
            if (value is ViewModel.DMP.DMPState dmpStatus)
                status = dmpStatus;
            else if (value is ViewModel.DMP.DMPAuthorizationViewModel auth_vm)
                status = auth_vm.DMPStatus;
            // True only for NotExisting; for example, a null value reads as NotDefined and gives
            // false, which Inverted turns to true.
            res = status == ViewModel.DMP.DMPState.NotExisting;
            return way == ResultWay.Inverted ? !res : res;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Converter qui précise si une action est accessible
    /// </summary>
    public class DmpdStatusToAccesible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Same input rule as the other converters; a null binding reads as NotDefined and so
            // disables the action.
            var status = ViewModel.DMP.DMPState.NotDefined;
            if (value is ViewModel.DMP.DMPState dmpStatus)
                status = dmpStatus;
            else if (value is ViewModel.DMP.DMPAuthorizationViewModel auth_vm)
                status = auth_vm.DMPStatus;
            // The action is blocked while a query is pending or after it failed. NotDefined also
            // gives false, and every other state, such as Exist, NotExisting or Closed, gives
            // true.
            switch (status)
            {
                case ViewModel.DMP.DMPState.WaitingForResult:
                case ViewModel.DMP.DMPState.Error:
                    return false;
                default:
                    return status != ViewModel.DMP.DMPState.NotDefined;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// Converter qui retourne une information textuel contextuel permettant de décrire la status courant du DMP
    /// </summary>
    public class DmpStatutToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unrelated or null value reads as NotDefined and gets the empty string below.
            var status = ViewModel.DMP.DMPState.NotDefined;
            if (value is ViewModel.DMP.DMPState dmpStatus)
                status = dmpStatus;
            else if (value is ViewModel.DMP.DMPAuthorizationViewModel auth_vm)
                status = auth_vm.DMPStatus;
            // Each named state maps to a fixed French message shown to the user.
            switch (status)
            {
                case ViewModel.DMP.DMPState.WaitingForResult:
                    return "Interrogation serveur DMP en cours...";
                case ViewModel.DMP.DMPState.Exist:
                    return "DMP trouvé";
                case ViewModel.DMP.DMPState.NotExisting:
                    return "DMP inexistant";
                case ViewModel.DMP.DMPState.Closed:
                    return "DMP Fermé";
                case ViewModel.DMP.DMPState.Error:
                    return "Echec de la connexion au DMP.";
            }
            // NotDefined and any state without a case give an empty string, so a bound text shows
            // nothing rather than a stale message.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
