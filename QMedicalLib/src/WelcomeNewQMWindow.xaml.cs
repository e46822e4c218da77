using JCFrameworkUILib.Extensions;
using Cyvelix;
using CalbeVo;
using CalbeVo.File;
using Microsoft.Win32;
using QMedicalLib.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using RegistriesCyvelix = CalbeVo.Juliew.Registries;

namespace QMedicalLib
{
    public partial class WelcomeNewQMWindow : Window
    {
        /// <summary>
        /// The slide radio buttons, in slide order. Their Tag values "1" to "3" are matched against
        /// the rotator content text.
        /// </summary>
        List<RadioButton> lstRadioButton;
        uint numeroCabinet;

        public WelcomeNewQMWindow(uint numCabinet) :
            base()
        {
            numeroCabinet = numCabinet;
            InitializeComponent();
            // Built after InitializeComponent, because the named buttons are only assigned there.
            lstRadioButton = new List<RadioButton>() { btnImage1, btnImage2, btnImage3 };
        }

        #region Gestion events

        /// <summary>
        /// Gère la fermeture de la fenêtre.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Lancement du fichier "Aide" expliquant le compteur.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPdf_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The help PDF path is the "Prg" value under KRoot in HKLM, followed by "pdf" and
                // the HELP_PDF file name.
                string fileHelp = Path.Combine(((String)Registry.LocalMachine.
                                  OpenSubKey(RegistriesCyvelix.KRoot).GetValue("Prg")), "pdf",
                                  QMedicalViewModel.HELP_PDF);
                // Vérification de l'existence du fichier d'aide
                if (File.Exists(fileHelp))
                {
                    // Ouverture du fichier pdf
                    Process.Start(fileHelp);
                }
                else
                {
                    MessageBox.Show("Le fichier " + fileHelp + " est manquant.", "Cyvelix",
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lancement de la sauvegarde dans le régistre.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOkNewQM_Click(object sender, RoutedEventArgs e)
        {
            // false stores "N", which means the new questionnaire is used.
            SetOldorNewQM(false);
            Close();
        }

        /// <summary>
        /// Lancement de la sauvegarde dans le régistre.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnKeepOldQM_Click(object sender, RoutedEventArgs e)
        {
            // true stores "O", which means the old questionnaire is kept.
            SetOldorNewQM(true);
            Close();
        }
        #endregion Gestion events

        #region Rotator Slide 
        /// <summary>
        /// Gere le status de la rotation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TheRotator_TransitionStatusChanged(object sender, Telerik.Windows.Controls.TransitionControl.TransitionStatusChangedEventArgs e)
        {
            // The selection is synced only once a transition is Ready. If the content text matches
            // no Tag, the current radio stays checked.
            if (e.Status == Telerik.Windows.Controls.TransitionControl.TransitionStatus.Ready)
            {
                //Récupération du n° de page en cours
                string page = TheRotator.Content.ToString();

                //Recherche du radiobouton correspondant
                RadioButton radio = lstRadioButton.Where(x => x.Tag.ToString() == page).FirstOrDefault();
                if (radio != null)
                    radio.IsChecked = true;
            }
        }

        /// <summary>
        /// Change le slide lorsque l'on clique sur un radio bouton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImage_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rd = sender as RadioButton;
            int index = 0;
            // Indexes are zero-based. btnImage2 maps to 1 and btnImage3 to 2, and btnImage1 or any
            // other name falls back to 0.
            switch (rd.Name)
            {
                case "btnImage2":
                    index = 1;
                    break;
                case "btnImage3":
                    index = 2;
                    break;
            }

            TheRotator.ResetTimer();
            TheRotator.SetCurrentSelectedIndex(index);
        }
        #endregion Rotator Slide
        #region Private interne
        /// <summary>
        /// Sauvegarde du choix entre le nouveau et l'ancien QM
        /// </summary>
        /// <param name="bKeepOld"></param>
        private void SetOldorNewQM(bool bKeepOld)
        {
            // The settings file is CABINET<n>.ini in the folder given by the "Datas" registry
            // value. For example, practice 3 writes to CABINET3.ini.
            var filePath = Path.Combine(Registry.LocalMachine.OpenSubKey(
                                        RegistriesCyvelix.KRoot).GetValue(
                                        "Datas").ToString(),
                                        string.Format("CABINET{0}.ini", numeroCabinet));

            IniFile filein = new IniFile(filePath);
            // Key AncienQM in section QMEDICAL holds "O" to keep the old questionnaire or "N" to
            // take the new one.
            filein.IniWriteValue("QMEDICAL",
                                 "AncienQM",
                                 bKeepOld ? "O" : "N");
        }
        #endregion Private interne
    }
}
