/*
 * WinForms dialog, built in code, that lists the devices the server reports and has one button
 * that closes it. The list is filled when the form's Load event fires. Any failure to fetch or
 * parse the devices leaves a single error line in their place.
 */
namespace LorlaRex
{
    using System;
    using System.Windows.Forms;
    using CyvelixPadLinkClient;
    using Newtonsoft.Json;

    /// <summary>Fenêtre de configuration : liste des CyvelixTab connus du serveur et leur état.</summary>
    public class frmConfigDevice : Form
    {
        private readonly ListBox lstDevices = new ListBox { Dock = DockStyle.Fill };
        /// <summary>
        /// Because DialogResult is OK, a click closes a modal dialog and returns OK; as the
        /// AcceptButton it also answers the Enter key.
        /// </summary>
        private readonly Button btnFermer = new Button { Text = "Fermer", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };

        public frmConfigDevice()
        {
            this.Text = "Configuration des CyvelixTab";
            this.Controls.Add(this.lstDevices);
            // The button is added last, so it docks first at the bottom and the filled list takes
            // the space above it.
            this.Controls.Add(this.btnFermer);
            this.AcceptButton = this.btnFermer;
            this.Load += (s, e) => this.ChargerDevices();
        }

        /// <summary>Chaque appareil s'affiche par Device.ToString : nom et "Libre" ou "Occupé".</summary>
        private void ChargerDevices()
        {
            this.lstDevices.Items.Clear();
            try
            {
                // The server answers with a JSON array, so the array is wrapped as the Devices
                // property of an object to match DeviceList; a malformed answer throws and ends in
                // the catch.
                var lst = JsonConvert.DeserializeObject<DeviceList>("{ \"Devices\": " + RestClient.DevicesManager.GetDevices() + " }");
                if (lst != null && lst.Devices != null)
                {
                    lst.Devices.ForEach(d => this.lstDevices.Items.Add(d));
                }
            }
            catch (Exception)
            {
                this.lstDevices.Items.Add("Impossible d'obtenir la liste des appareils.");
            }
        }
    }
}
