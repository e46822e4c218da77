using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Controls;

namespace JCFrameworkUILib.MessageBox
{
    /// <summary>
    /// Logique d'interaction pour JCWaitingBox.xaml
    /// </summary>
    public partial class JCWaitingBox : Window
    {
        /// <summary>
        /// ThreadStatic gives each UI thread its own last-shown box; Show overwrites it without
        /// closing any earlier box.
        /// </summary>
        [ThreadStatic]
        private static JCWaitingBox ___WaitingBox;

        private bool _endRequested;

        /// <summary>
        /// Token that a JCWaitingEndMessage must be sent with to reach this window; sends without
        /// this token are ignored.
        /// </summary>
        public static string TARGET = "WAITING_BOX";
        public JCWaitingBox()
        {
            InitializeComponent();

            this.Loaded += (s, e) => { if (_endRequested) { this.Close(); } };

            // Every open waiting box registers on the same token, so a single end message closes
            // all of them.
            Messenger.Default.Register<JCWaitingEndMessage>(this, TARGET, (msg) =>
            {
                // A message arriving before the window loads is remembered and applied on Loaded;
                // one arriving after it closes does not call Close.
                if (this.IsLoaded) { this.Close(); }
                else { _endRequested = true; }
            });
        }

        /// <summary>
        /// Permet d'afficher la boite d'attente bloquante
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="message"></param>
        public static void Show(Window owner, string message)
        {
            // The window opens modeless with Show, so the caller keeps running and must later send
            // JCWaitingEndMessage to close it.
            ___WaitingBox = new JCWaitingBox();
            JCFrameworkUILib.MessageBox.JCWaitingBoxViewModel viewModel = new JCWaitingBoxViewModel(___WaitingBox, message);

            ___WaitingBox.DataContext = viewModel;
            if (owner != null)
            {
                ___WaitingBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                ___WaitingBox.Owner = owner;
            }
            else
            {
                ___WaitingBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            ___WaitingBox.Show();
        }

        /// <summary>
        /// Action effectuée lors du chargement de l'interface
        /// permet de "Bloquer" l'interface
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Capturing the mouse on this window keeps clicks from reaching other windows while it
            // is up; the return value is only logged.
            bool retour = CaptureMouse();
            Console.WriteLine($"####### CaptureMouse {retour}");
        }       
    }
}
