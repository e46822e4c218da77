/*
 * Shows modal message dialogs and returns the user's choice as a JCMessageBoxResult. Every Show
 * overload funnels into the six-argument core. The core first tries the external Cyvelix
 * MessageControlWindow, translating the image and button options into that control's types and
 * translating its answer back. If anything in that attempt throws, it falls back to this XAML
 * window, bound to a JCMessageBoxViewModel. The fallback reads its answer from Result after
 * ShowDialog returns.
 */
using System;
using System.Windows;

namespace JCFrameworkUILib.MessageBox
{

    public partial class JCMessageBox : Window
    {
        /// <summary>
        /// Each thread keeps its own copy, so a dialog opened on one UI thread never replaces
        /// another thread's instance; it holds the most recent fallback box.
        /// </summary>
        [ThreadStatic]
        private static JCMessageBox ___MessageBox;

        #region Propiétés

        /// <summary>
        /// The fallback path returns this after ShowDialog; the click handlers in this class set
        /// only DialogResult, never this property.
        /// </summary>
        public JCMessageBoxResult Result { get; set; }

        #endregion Propiétés

        #region Constructeur

        public JCMessageBox()
        {
            InitializeComponent();
        }

        #endregion Constructeur

        #region Méthodes

        #region Show

        public static JCMessageBoxResult Show(string message)
        {
            return Show(null, message, string.Empty, JCMessageBoxButtons.OK, JCMessageBoxImage.Default);
        }

        public static JCMessageBoxResult Show(string message, string title)
        {
            return Show(null, message, title, JCMessageBoxButtons.OK, JCMessageBoxImage.Default);
        }

        /// <summary>
        /// Unlike the overloads above, title comes before message here, and the call swaps them
        /// back into the core's message, title order.
        /// </summary>
        public static JCMessageBoxResult Show(string title, string message, JCMessageBoxButtons buttonOption)
        {
            return Show(null, message, title, buttonOption, JCMessageBoxImage.Default);
        }

        public static JCMessageBoxResult Show(string message, string title, JCMessageBoxButtons buttonOption, JCMessageBoxImage image, bool isButtonRond = false)
        {
            return Show(null, message, title, buttonOption, image, isButtonRond);
        }

        public static JCMessageBoxResult Show(Window owner, string message)
        {
            return Show(owner, message, string.Empty, JCMessageBoxButtons.OK, JCMessageBoxImage.Default);
        }

        public static JCMessageBoxResult Show(Window owner, string message, string title)
        {
            return Show(owner, message, title, JCMessageBoxButtons.OK, JCMessageBoxImage.Default);
        }

        /// <summary>
        /// Same title-before-message order as the ownerless three-string overload; the arguments
        /// are reordered when forwarded.
        /// </summary>
        public static JCMessageBoxResult Show(Window owner, string title, string message, JCMessageBoxButtons buttonOption)
        {
            return Show(owner, message, title, buttonOption, JCMessageBoxImage.Default);
        }

        public static JCMessageBoxResult Show(Window owner, string message, string title, JCMessageBoxButtons buttonOption, JCMessageBoxImage image, bool isButtonRond = false)
        {
            JCMessageBoxViewModel viewModel;

            try
            {
                Cyvelix.Presentation.Controls.MessageControlWindow msgWin;

                Cyvelix.Presentation.Controls.MsgResponse result = default(Cyvelix.Presentation.Controls.MsgResponse);

                Cyvelix.Presentation.Controls.MsgType type = GetMessageType(image);

                Cyvelix.Presentation.Controls.MsgResponse[] btns = GetButtons(buttonOption);

                // The first entry of the mapped button array is passed as the fifth argument; for
                // YesNoCancel that is Yes.
                msgWin = new Cyvelix.Presentation.Controls.MessageControlWindow(title, message, type, btns, btns[0], null);

                // Assigned even when owner is null, unlike the fallback path, which sets Owner
                // only for a non-null window.
                msgWin.Owner = owner;

                msgWin.ShowDialog();

                // When the window closes without a non-default DResult, result keeps the enum's
                // default value and is translated as such.
                if (msgWin.DResult != default(Cyvelix.Presentation.Controls.MsgResponse))
                {
                    result = msgWin.DResult;
                }

                // GetResponse runs inside the try, so a response matching none of its cases throws
                // here and sends control to the fallback dialog below.
                return GetResponse(result);
            }
            catch
            {
                // Maintien sur le JCMessageBox pour le moment
            }

            // Reached only after the external window path throws; a new instance is created on
            // every fallback call.
            ___MessageBox = new JCMessageBox();

            viewModel = new JCMessageBoxViewModel(___MessageBox, message, title, buttonOption, image, isButtonRond);

            ___MessageBox.DataContext = viewModel;

            // With an owner, the box is centred on that window; without one, it is centred on the
            // screen.
            if (owner != null)
            {
                ___MessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                ___MessageBox.Owner = owner;
            }
            else
            {
                ___MessageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // Blocks until a click handler sets DialogResult, which closes the modal window.
            ___MessageBox.ShowDialog();

            return ___MessageBox.Result;
        }

        #endregion Show

        #region Evénements controles

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it; OK and Yes both
            // report true.
            DialogResult = true;
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            // No, Cancel and Close all report false, so DialogResult alone cannot tell them apart.
            DialogResult = false;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion Evénements controles

        #region Privates

        ///
        ///Cast JCMessageBoxImage to Cyvelix.Presentation.Controls.MsgType
        ///
        private static Cyvelix.Presentation.Controls.MsgType GetMessageType(JCMessageBoxImage image)
        {
            switch (image)
            {
                case JCMessageBoxImage.Error:
                    return Cyvelix.Presentation.Controls.MsgType.Error;
                case JCMessageBoxImage.OK:
                // OK and Information share the Info type, so both show the same kind of message.
                case JCMessageBoxImage.Information:
                    return Cyvelix.Presentation.Controls.MsgType.Info;
                case JCMessageBoxImage.Question:
                    return Cyvelix.Presentation.Controls.MsgType.Question;
                case JCMessageBoxImage.Alert:
                    return Cyvelix.Presentation.Controls.MsgType.Warning;
                case JCMessageBoxImage.Default:
                // Default and any value not listed above both map to MsgType.Default.
                default:
                    return Cyvelix.Presentation.Controls.MsgType.Default;
            }
        }

        ///
        ///Cast JCMessageBoxButtons to Cyvelix.Presentation.Controls.MsgResponse[]
        ///
        private static Cyvelix.Presentation.Controls.MsgResponse[] GetButtons(JCMessageBoxButtons buttons)
        {
            // Array order sets which button is passed first to MessageControlWindow, so reordering
            // changes the one handed over as btns[0].
            switch (buttons)
            {
                case JCMessageBoxButtons.Close:
                    return new Cyvelix.Presentation.Controls.MsgResponse[] { Cyvelix.Presentation.Controls.MsgResponse.Close };
                case JCMessageBoxButtons.OK:
                    return new Cyvelix.Presentation.Controls.MsgResponse[] { Cyvelix.Presentation.Controls.MsgResponse.Ok };
                case JCMessageBoxButtons.OKCancel:
                    return new Cyvelix.Presentation.Controls.MsgResponse[] { Cyvelix.Presentation.Controls.MsgResponse.Ok, Cyvelix.Presentation.Controls.MsgResponse.Cancel };
                case JCMessageBoxButtons.OKClose:
                    return new Cyvelix.Presentation.Controls.MsgResponse[] { Cyvelix.Presentation.Controls.MsgResponse.Ok, Cyvelix.Presentation.Controls.MsgResponse.Close };
                case JCMessageBoxButtons.YesNo:
                    return new Cyvelix.Presentation.Controls.MsgResponse[] { Cyvelix.Presentation.Controls.MsgResponse.Yes, Cyvelix.Presentation.Controls.MsgResponse.No };
                case JCMessageBoxButtons.YesNoCancel:
                    return new Cyvelix.Presentation.Controls.MsgResponse[] { Cyvelix.Presentation.Controls.MsgResponse.Yes, Cyvelix.Presentation.Controls.MsgResponse.No, Cyvelix.Presentation.Controls.MsgResponse.Cancel };

                // Any unlisted option gets a single Ok button, the same as JCMessageBoxButtons.OK.
                default:
                    return new Cyvelix.Presentation.Controls.MsgResponse[] { Cyvelix.Presentation.Controls.MsgResponse.Ok };
            }
        }

        ///
        ///Cast Cyvelix.Presentation.Controls.MsgResponse to JCMessageBoxResult
        ///
        private static JCMessageBoxResult GetResponse(Cyvelix.Presentation.Controls.MsgResponse res)
        {
            // Maps the five known responses one-to-one by name.
            switch (res)
            {
                case Cyvelix.Presentation.Controls.MsgResponse.Cancel:
                    return JCMessageBoxResult.Cancel;
                case Cyvelix.Presentation.Controls.MsgResponse.Ok:
                    return JCMessageBoxResult.Ok;
                case Cyvelix.Presentation.Controls.MsgResponse.No:
                    return JCMessageBoxResult.No;
                case Cyvelix.Presentation.Controls.MsgResponse.Yes:
                    return JCMessageBoxResult.Yes;
                case Cyvelix.Presentation.Controls.MsgResponse.Close:
                    return JCMessageBoxResult.Close;
                default:
                    // Any other value throws; when called from Show, the exception is caught there
                    // and the fallback dialog is shown instead.
                    throw new Exception("erreur sur JCMessageBoxResult à partir de MsgResponse");
            }
        }
        #endregion Privates

        #endregion Méthodes
    }
}
