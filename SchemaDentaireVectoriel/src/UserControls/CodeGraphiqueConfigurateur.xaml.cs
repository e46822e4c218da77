/*
 * A WPF user control for building the graphical code of one tooth. The user picks a code from a
 * combo box, a color, face and root indicators through check boxes, and a tooth number through a
 * scroll bar. Each handler writes the choice into GlobalConfiguration and then rebuilds the
 * preview tooth: it deep-copies DentCourante, makes sure a first act exists, edits that act,
 * reruns CheckDentElementVisibility and assigns the copy back. On Loaded, a default code and color
 * are chosen and the tooth is replaced by a standalone one. CodeGraphiqueConfiguration holds the
 * choices and exposes each indicator bit as a read-only bool.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using SchemaDentaireVectoriel;
using SchemaDentaireVectoriel.Converter;
using SchemaDentaireVectoriel.Model;

namespace SchemaDentaireVectoriel.UserControls
{
    public partial class CodeGraphiqueConfigurateur : UserControl
    {
        #region Dependency properties
        /// <summary>
        /// The default objects in both metadata entries are created once. Each instance gives
        /// itself its own configuration in the constructor; the default tooth stays shared.
        /// </summary>
        public static readonly DependencyProperty GlobalConfigurationProperty = DependencyProperty.Register("GlobalConfiguration", typeof(CodeGraphiqueConfiguration), typeof(CodeGraphiqueConfigurateur), new FrameworkPropertyMetadata(new CodeGraphiqueConfiguration(), FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Handlers never mutate the current Dent in place; they assign a new instance, so the
        /// property value really changes and render and two-way bindings see the new tooth.
        /// </summary>
        public static readonly DependencyProperty DentCouranteProperty = DependencyProperty.Register("DentCourante", typeof(Model.Dent), typeof(CodeGraphiqueConfigurateur), new FrameworkPropertyMetadata(new Model.Dent() { Numero = 11, Selectionnable = false }, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        #endregion

        #region Constructor
        public CodeGraphiqueConfigurateur()
        {
            // SetCurrentValue sets the local value without replacing any binding that may later
            // target the property.
            SetCurrentValue(GlobalConfigurationProperty, new CodeGraphiqueConfiguration());
            InitializeComponent();

            Loaded += delegate
            {
                try
                {
                    // Runs only when nothing is selected and the combo has items. It selects the
                    // first item and parses its text as CodeGraphique; if parsing fails,
                    // Representation keeps its previous value, UNDEFINED by default.
                    if (-1 == ComboCodeSelection.SelectedIndex && null != ComboCodeSelection.Items
                        && 0 < ComboCodeSelection.Items.Count)
                    {
                        ComboCodeSelection.SelectedIndex = 0;
                        if (Enum.TryParse(ComboCodeSelection.SelectedItem.ToString(), out CodeGraphique code)) GlobalConfiguration.Representation = code;
                    }
                    // Without a picked color, AliceBlue is chosen and its string form (#AARRGGBB)
                    // is stored, so the act created below has a color.
                    if (!ColorSelection.SelectedColor.HasValue)
                    {
                        ColorSelection.SelectedColor = Colors.AliceBlue;
                        GlobalConfiguration.Couleur = ColorSelection.SelectedColor.ToString();
                    }

                    // Builds a fresh tooth that keeps only the current number, with the occlusal
                    // view and StandAlone set. It gets one act using the current code and color,
                    // and it replaces the shared default tooth, so later DeepCopy calls start from
                    // this instance's own tooth.
                    Dent dentcouranteclone = new Dent
                    {
                        Numero = DentCourante.Numero,
                        AfficheOcclusale = true,
                        StandAlone = true
                    };
                    dentcouranteclone.ActesAffiches.Add(new DentActe(dentcouranteclone, (ushort)GlobalConfiguration.Representation, true) { Couleur = GlobalConfiguration.Couleur });

                    // Every path that publishes a tooth calls this on the new object first, after
                    // its acts have been changed.
                    dentcouranteclone.CheckDentElementVisibility(NomSchema.Indefini);

                    DentCourante = dentcouranteclone;
                }
                catch (Exception exc)
                {
                    // Any failure during setup is reported in a message box with the inner
                    // exception's message when there is one, and DentCourante keeps its previous
                    // value.
                    MessageBox.Show("Erreur : " + exc.Message + "\r\n" + exc.InnerException?.Message);
                }
            };
        }
        #endregion

        #region Properties

        public CodeGraphiqueConfiguration GlobalConfiguration
        {
            get { return (CodeGraphiqueConfiguration)GetValue(GlobalConfigurationProperty); }
            set { SetValue(GlobalConfigurationProperty, value); }
        }

        public Model.Dent DentCourante
        {
            get { return (Model.Dent)GetValue(DentCouranteProperty); }
            set { SetValue(DentCouranteProperty, value); }
        }

        #endregion

        /// <summary>
        /// Maps the scroll value to a tooth number through DentScrollNumConverter, passing null for
        /// target type, parameter and culture, then parses the result's text. A non-numeric result
        /// leaves the tooth untouched. The copy gets the new number, and each displayed act gets it
        /// too, so the acts follow the tooth.
        /// </summary>
        private void ScrollNumDent_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScrollBar scroll = sender as ScrollBar;
            if (null != scroll)
            {
                var cvt = new DentScrollNumConverter();
                if (int.TryParse(cvt.Convert(scroll.Value, null, null, null).ToString(), out int dentNum))
                {
                    var dentcouranteclone = DentCourante.DeepCopy(); // Pas terrible ça
                    dentcouranteclone.Numero = dentNum;
                    dentcouranteclone.ActesAffiches.ToList().ForEach(a => a.DentNumero = dentNum);
                    dentcouranteclone.CheckDentElementVisibility(NomSchema.Indefini);

                    DentCourante = dentcouranteclone;
                }
            }
        }

        /// <summary>
        /// The check box's Name alone decides which bit is set, so a check box whose name matches
        /// no case changes no flag, though the tooth is still copied and reassigned. Flags are ORed
        /// in: if Mesial is already set and CheckDist is checked, both bits end up set.
        /// </summary>
        private void GraphPart_Checked(object sender, RoutedEventArgs e)
        {
            var check = sender as CheckBox;
            if (null != check)
            {
                var dentcouranteclone = DentCourante.DeepCopy(); // Pas terrible ça

                // Guarantees an act at index 0, created with the current code and color, because
                // only the first act is edited below.
                if (0 == dentcouranteclone.ActesAffiches.Count)
                {
                    dentcouranteclone.ActesAffiches.Add(new DentActe(dentcouranteclone, (ushort)GlobalConfiguration.Representation, true)
                    { Couleur = GlobalConfiguration.Couleur, StandAlone = true });
                }
                var acte = dentcouranteclone.ActesAffiches[0];

                // Crown bits (IndicateurCouronne) and root bits (IndicateurRacine) are stored
                // together in the same ushort field of the act.
                switch (check.Name)
                {
                    case "CheckMes": acte.FlagsFaceIndicateurs |= (ushort)IndicateurCouronne.Mesial; break;
                    case "CheckDist": acte.FlagsFaceIndicateurs |= (ushort)IndicateurCouronne.Distal; break;
                    case "CheckLing": acte.FlagsFaceIndicateurs |= (ushort)IndicateurCouronne.Lingual; break;
                    case "CheckVest": acte.FlagsFaceIndicateurs |= (ushort)IndicateurCouronne.Vestibulaire; break;
                    case "CheckOcc": acte.FlagsFaceIndicateurs |= (ushort)IndicateurCouronne.Occlusal; break;
                    case "CheckColl": acte.FlagsFaceIndicateurs |= (ushort)IndicateurCouronne.Collet; break;
                    case "CheckMLMP": acte.FlagsFaceIndicateurs |= (ushort)IndicateurRacine.MLMP; break;
                    case "CheckDLDP": acte.FlagsFaceIndicateurs |= (ushort)IndicateurRacine.DLDP; break;
                    case "CheckMV": acte.FlagsFaceIndicateurs |= (ushort)IndicateurRacine.MV; break;
                    case "CheckDV": acte.FlagsFaceIndicateurs |= (ushort)IndicateurRacine.DV; break;
                }

                // Copies the act's flags into the configuration so the Cour_ and Rac_ getters
                // report the same state as the preview.
                GlobalConfiguration.FlagsFaceIndicateurs = acte.FlagsFaceIndicateurs.Value;
                dentcouranteclone.CheckDentElementVisibility(NomSchema.Indefini);

                DentCourante = dentcouranteclone;
            }
        }

        /// <summary>
        /// Mirrors GraphPart_Checked but clears the bit by ANDing with its complement; clearing a
        /// bit that is already clear leaves the flags unchanged.
        /// </summary>
        private void GraphPart_Unchecked(object sender, RoutedEventArgs e)
        {
            var check = sender as CheckBox;
            if (null != check)
            {
                var dentcouranteclone = DentCourante.DeepCopy(); // Pas terrible ça

                if (0 == dentcouranteclone.ActesAffiches.Count)
                {
                    dentcouranteclone.ActesAffiches.Add(new DentActe(dentcouranteclone, (ushort)GlobalConfiguration.Representation, true)
                    { Couleur = GlobalConfiguration.Couleur, StandAlone = true });
                }
                var acte = dentcouranteclone.ActesAffiches[0];

                switch (check.Name)
                {
                    // The complement is taken on the enum value and then cast to ushort, so every
                    // other bit of the field survives the AND.
                    case "CheckMes": acte.FlagsFaceIndicateurs &= (ushort)~IndicateurCouronne.Mesial; break;
                    case "CheckDist": acte.FlagsFaceIndicateurs &= (ushort)~IndicateurCouronne.Distal; break;
                    case "CheckLing": acte.FlagsFaceIndicateurs &= (ushort)~IndicateurCouronne.Lingual; break;
                    case "CheckVest": acte.FlagsFaceIndicateurs &= (ushort)~IndicateurCouronne.Vestibulaire; break;
                    case "CheckOcc": acte.FlagsFaceIndicateurs &= (ushort)~IndicateurCouronne.Occlusal; break;
                    case "CheckColl": acte.FlagsFaceIndicateurs &= (ushort)~IndicateurCouronne.Collet; break;
                    case "CheckMLMP": acte.FlagsFaceIndicateurs &= (ushort)~IndicateurRacine.MLMP; break;
                    case "CheckDLDP": acte.FlagsFaceIndicateurs &= (ushort)~IndicateurRacine.DLDP; break;
                    case "CheckMV": acte.FlagsFaceIndicateurs &= (ushort)~IndicateurRacine.MV; break;
                    case "CheckDV": acte.FlagsFaceIndicateurs &= (ushort)~IndicateurRacine.DV; break;
                }

                GlobalConfiguration.FlagsFaceIndicateurs = acte.FlagsFaceIndicateurs.Value;
                dentcouranteclone.CheckDentElementVisibility(NomSchema.Indefini);

                DentCourante = dentcouranteclone;
            }
        }

        /// <summary>
        /// Acts only when exactly one item was added and its text parses as CodeGraphique; a pure
        /// deselection, with no added item, changes nothing.
        /// </summary>
        private void ComboCodeSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (1 == e.AddedItems.Count && Enum.TryParse(e.AddedItems[0].ToString(), out CodeGraphique code))
            {
                // Stored before the copy is made, so an act created just below already carries the
                // new code.
                GlobalConfiguration.Representation = code;
                var dentcouranteclone = DentCourante.DeepCopy(); // Pas terrible ça

                if (0 == dentcouranteclone.ActesAffiches.Count)
                {
                    dentcouranteclone.ActesAffiches.Add(new DentActe(dentcouranteclone, (ushort)GlobalConfiguration.Representation, true)
                    { Couleur = GlobalConfiguration.Couleur, StandAlone = true });
                }
                // Overwrites the code of an act that already existed, then calls EnableEdition on
                // it.
                dentcouranteclone.ActesAffiches[0].CodeGraph = (ushort)GlobalConfiguration.Representation;
                dentcouranteclone.ActesAffiches[0].EnableEdition();
                dentcouranteclone.CheckDentElementVisibility(NomSchema.Indefini);

                DentCourante = dentcouranteclone;
            }
        }

        /// <summary>
        /// A cleared color (null NewValue) stores a null Couleur in both the configuration and the
        /// act.
        /// </summary>
        private void ColorSelection_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
            // Set before copying, so an act created below receives the new color directly.
            GlobalConfiguration.Couleur = e.NewValue?.ToString();

            var dentcouranteclone = DentCourante.DeepCopy(); // Pas terrible ça

            if (0 == dentcouranteclone.ActesAffiches.Count)
            {
                dentcouranteclone.ActesAffiches.Add(new DentActe(dentcouranteclone, (ushort)GlobalConfiguration.Representation, true)
                { Couleur = GlobalConfiguration.Couleur, StandAlone = true });
            }
            dentcouranteclone.ActesAffiches[0].Couleur = GlobalConfiguration.Couleur;
            dentcouranteclone.CheckDentElementVisibility(NomSchema.Indefini);

            DentCourante = dentcouranteclone;
        }
    }

    /// <summary>
    /// Plain holder for the user's choices, with no change notification. The bool properties are
    /// read-only views computed from FlagsFaceIndicateurs on each get.
    /// </summary>
    public class CodeGraphiqueConfiguration
    {

        /// <summary>
        /// Remains UNDEFINED, and Couleur remains empty, until Loaded or a handler fills them in.
        /// </summary>
        public CodeGraphique Representation { get; set; } = CodeGraphique.UNDEFINED;
        public string Couleur { get; set; } = string.Empty;

        /// <summary>
        /// Overwritten with the act's flags after each check or uncheck, so it always matches the
        /// first act of the last tooth built by those handlers.
        /// </summary>
        public ushort FlagsFaceIndicateurs { get; set; }

        #region Couronne
        /// <summary>
        /// ANDs the field with one crown bit and tests for non-zero: with the Mesial and Occlusal
        /// bits set, Cour_Mesiale and Cour_Occlusale are true and the other crown getters are
        /// false.
        /// </summary>
        public bool Cour_Mesiale
        {
            get
            {
                return (FlagsFaceIndicateurs & (ushort)IndicateurCouronne.Mesial) != 0;
            }
        }

        public bool Cour_Distale
        {
            get
            {
                return (FlagsFaceIndicateurs & (ushort)IndicateurCouronne.Distal) != 0;
            }
        }

        public bool Cour_LingualePalatine
        {
            get
            {
                return (FlagsFaceIndicateurs & (ushort)IndicateurCouronne.Lingual) != 0;
            }
        }

        public bool Cour_Vestibulaire
        {
            get
            {
                return (FlagsFaceIndicateurs & (ushort)IndicateurCouronne.Vestibulaire) != 0;
            }
        }

        public bool Cour_Occlusale
        {
            get
            {
                return (FlagsFaceIndicateurs & (ushort)IndicateurCouronne.Occlusal) != 0;
            }
        }

        public bool Cour_Collet
        {
            get
            {
                return (FlagsFaceIndicateurs & (ushort)IndicateurCouronne.Collet) != 0;
            }
        }
        #endregion

        #region Racine

        /// <summary>
        /// Works like the crown getters, testing IndicateurRacine bits in the same field.
        /// </summary>
        public bool Rac_MLMP
        {
            get
            {
                return (FlagsFaceIndicateurs & (ushort)IndicateurRacine.MLMP) != 0;
            }
        }

        public bool Rac_DLDP
        {
            get
            {
                return (FlagsFaceIndicateurs & (ushort)IndicateurRacine.DLDP) != 0;
            }
        }

        public bool Rac_MV
        {
            get
            {
                return (FlagsFaceIndicateurs & (ushort)IndicateurRacine.MV) != 0;
            }
        }

        public bool Rac_DV
        {
            get
            {
                return (FlagsFaceIndicateurs & (ushort)IndicateurRacine.DV) != 0;
            }
        }
        #endregion
    }
}
