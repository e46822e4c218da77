using System.Windows;
using System.Windows.Controls;

namespace LordaLin.Controls
{
    /// <summary>
    /// Contrôle spécialisé permettant de désactiver un contenu en l'affichant mais non interactif (
    /// et facultativement non visible)
    /// </summary>
    public class CheckContentControl : ContentControl
    {
        #region Properties

        /// <summary>
        /// Etat de selection
        /// </summary>
        public bool IsChecked
        {
            // The boxed value is unboxed directly; registration with typeof(bool) keeps it from
            // ever being null.
            get => (bool) GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }
        /// <summary>
        /// Propriete de dependance de <see cref="IsChecked"/>
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty;


        /// <summary>
        /// Visibilité du contenu
        /// </summary>
        public Visibility ContentVisibility
        {
            get => (Visibility) GetValue(ContentVisibilityProperty);
            set => SetValue(ContentVisibilityProperty, value);
        }
        /// <summary>
        /// Propriete de dependance de <see cref="ContentVisibility"/>
        /// </summary>
        public static readonly DependencyProperty ContentVisibilityProperty;



        #endregion


        #region Statics

        /// <summary>
        /// Instanciation des propriétés <see cref="IsChecked"/> et <see cref="ContentVisibility"/>
        /// </summary>
        static CheckContentControl()
        {
            // Changing IsChecked invalidates the parent's measure and triggers a re-render, so any
            // template reacting to it is redrawn.
            IsCheckedProperty = DependencyProperty.Register(
                                                            nameof(IsChecked),
                                                            typeof(bool),
                                                            typeof(CheckContentControl),
                                                            new FrameworkPropertyMetadata(false,FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsRender)
                                                           );

            // Defaults to Visible so content shows until a caller hides it; a change also
            // remeasures the parent.
            ContentVisibilityProperty = DependencyProperty.Register(
                                                                    nameof(ContentVisibility),
                                                                    typeof(Visibility),
                                                                    typeof(CheckContentControl),
                                                                    new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsRender)
                                                                   );


            // Without this override the control would fall back to the ContentControl style and
            // ignore its own default template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckContentControl), new FrameworkPropertyMetadata(typeof(CheckContentControl)));
        }

        #endregion


    }
}
