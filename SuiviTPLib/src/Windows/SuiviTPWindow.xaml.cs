/*
 * Window whose MainViewModel comes from the XAML DataContext. The constructor sets the Telerik
 * localization and the UI language, then passes the cabinet, practitioner, PS number and bank
 * (looked up by Numero in ListeBanques, null if absent) into that view model. Data loads only once
 * the window content has rendered. Closing removes the hosted controls and the window from the
 * shared Messenger and cleans up the locator.
 */
using GalaSoft.MvvmLight.Messaging;
using PeltaTro;
using SuiviTPLib.Models;
using SuiviTPLib.Properties;
using SuiviTPLib.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace SuiviTPLib.Windows
{
    /// <summary>
    /// Logique d'interaction pour SuiviTPWindow.xaml
    /// </summary>
    public partial class SuiviTPWindow : Window
    {
        /// <summary>
        /// Suivi TP new
        /// </summary>
        public SuiviTPWindow(int cabId, string prat, string numPS, int banque)
        {
            // This is set before InitializeComponent so it is in place when the XAML creates the
            // Telerik controls.
            Telerik.Windows.Controls.LocalizationManager.Manager = new CustomLocalizationManager();
            // Without this, WPF bindings format dates and decimals as en-US rather than in the
            // current culture.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.Name);
            InitializeComponent();
            (DataContext as MainViewModel).CabinetId = cabId;
            (DataContext as MainViewModel).PraticienNomPrenom = prat;
            (DataContext as MainViewModel).NumeroPS = numPS;
            (DataContext as MainViewModel).Banque = (DataContext as MainViewModel).ListeBanques.FirstOrDefault(x => x.Numero == banque);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Unregistering stops these user controls and the window from receiving Messenger
            // messages after close.
            Messenger.Default.Unregister(ucSuiviVirement);
            Messenger.Default.Unregister(ucSuiviFacture);
            Messenger.Default.Unregister(ucSuiviPaiementRetenue);
            Messenger.Default.Unregister(ucSuiviRspNonRapproche);
            Messenger.Default.Unregister(this);
            ViewModelLocator.Cleanup();
        }

        /// <summary>
        /// Loading after the first render lets the window appear first. The null-conditional call
        /// skips loading when no command is set.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            (DataContext as MainViewModel).GetDataCommand?.Execute(this);
        }
    }

    //---------------------------------------------------------------- CustomLocalizationManager ------------------------------------------------------
    public class CustomLocalizationManager : Telerik.Windows.Controls.LocalizationManager
    {
        public override string GetStringOverride(string key)
        {
            switch (key)
            {
                // Only the pager's "of" label is replaced. Every other key falls back to the base
                // lookup.
                case "RadDataPagerOf":
                    return "de";
                default:
                    return base.GetStringOverride(key);
            }
        }
    }
}
