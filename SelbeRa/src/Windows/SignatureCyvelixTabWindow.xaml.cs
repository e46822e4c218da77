/*
 * Shows a PDF in which the user drags a rectangle over the current page to place a patient or
 * practitioner signature zone. The mouse down, move and up handlers draw that rectangle on a
 * canvas. On release, the corners are turned into fractions of the rendered page, then into A4
 * millimetres, and passed to the matching button's command. The view model is the DataContext: the
 * constructor gives it the file name and identity fields, and its dialog and close requests arrive
 * through MVVM Light messenger registrations. A page change or a window resize discards both zones
 * and sends empty boxes to both commands.
 */
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.FixedDocumentViewer;
using Telerik.Windows.Documents.Fixed;
using Telerik.Windows.Documents.Fixed.FormatProviders;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf.Streaming;
using Telerik.Windows.Documents.Fixed.UI;
using JCFrameworkUILib.Helpers;
using Media = System.Windows.Media;

namespace SelbeRa.Windows
{
    /// <summary>
    /// Interaction logic for SignatureCyvelixTabWindow.xaml
    /// </summary>
    public partial class SignatureCyvelixTabWindow : Window
    {
        /// <summary>
        /// The rectangle being dragged. It is switched between selectionBoxPatient and
        /// selectionBoxPraticien together with currentSignature, so once SignatureButton_Checked
        /// has run, the drawn box and the recorded zone belong to the same signer.
        /// </summary>
        private Rectangle currentSelectionBox;
        /// <summary>
        /// Each zone carries the stroke colour shown after a drag: red for the patient, green for
        /// the practitioner. ResteSignatureBox replaces both zones with fresh ones.
        /// </summary>
        private ZoneSignature signPatient = new ZoneSignature(Brushes.Red);
        private ZoneSignature signPraticien = new ZoneSignature(Brushes.Green);
        /// <summary>
        /// The zone filled by the mouse-up handler. It stays null until SignatureButton_Checked or
        /// ResteSignatureBox assigns it, and the mouse-up handler reads its brush, so one of them
        /// must run before the first drag.
        /// </summary>
        private ZoneSignature currentSignature;

        public SignatureCyvelixTabWindow(string lastname, string firstname, string title, string fileIn)
        {
            InitializeComponent();

            // Caps the window height at the primary screen's maximized height, so the window does
            // not grow taller than the usable screen area.
            this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;

            GreenPalette.LoadPreset(GreenPalette.ColorVariation.Light);

            // Dialog requests sent with the view model's TOKEN are shown as message boxes, and the
            // chosen result goes back through ProcessCallback. Nothing is shown while the window
            // is not loaded.
            Messenger.Default.Register<JCFrameworkUILib.MessageBox.JCDialogMessage>(this, SelbeRa.ViewModels.SignatureCyvelixTabViewModel.TOKEN, (msg) =>
            {
                if (this.IsLoaded)
                {
                    JCMessageBoxResult dialogResult = JCMessageBoxResult.No;
                    dialogResult = JCMessageBox.Show(msg.Content, msg.Caption, msg.Button, msg.Icon);
                    msg.ProcessCallback(dialogResult);
                }
            });

            // Close requests are registered without a token, so any JCloseMessage on the default
            // messenger closes this window while it is loaded, with msg.Content as the
            // DialogResult.
            Messenger.Default.Register<JCFrameworkUILib.MessageBox.JCloseMessage>(this, (msg) =>
            {
                if (this.IsLoaded)
                {
                    this.DialogResult = msg.Content;
                    this.Close();
                }
            });

            // Relies on InitializeComponent having set the DataContext to a
            // SignatureCyvelixTabViewModel. Otherwise oModel is null and the assignments below
            // throw.
            SelbeRa.ViewModels.SignatureCyvelixTabViewModel oModel = this.DataContext as SelbeRa.ViewModels.SignatureCyvelixTabViewModel;
            oModel.FilenamePDF = fileIn;
            oModel.LastName = lastname;
            oModel.FirstName = firstname;
            oModel.Title = title;
            // The patient rectangle is the starting selection; currentSignature is not assigned
            // here.
            currentSelectionBox = selectionBoxPatient;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                // Uses the single-page presenter. The mouse-up handler later takes the first Page
                // element in the visual tree as the current page.
                this.pdfViewer.FixedDocumentPresenter = this.pdfViewer.GetRegisteredPresenter("FixedDocumentSinglePageViewPresenter");
                // Copies the whole file into memory so the using block closes the file before
                // import. The OnDemand reading mode then reads from this in-memory stream.
                MemoryStream memoryStream = new MemoryStream();
                using (Stream fileStream = File.OpenRead((this.DataContext as SelbeRa.ViewModels.SignatureCyvelixTabViewModel).FilenamePDF))
                {
                    fileStream.CopyTo(memoryStream);
                }

                FormatProviderSettings settings = new FormatProviderSettings(ReadingMode.OnDemand);

                this.pdfViewer.Document = new PdfFormatProvider(memoryStream, settings).Import();
            }
            catch (Exception exception)
            {
                // Runs if the first import threw for any reason, and retries the load once. The
                // file goes through
                // CrossReferencesValidator.TryHandleInvalidCrossReferenceStartIndex, and its
                // output stream is used when it returns true; otherwise the raw file is used.
                try
                {
                    this.pdfViewer.FixedDocumentPresenter = this.pdfViewer.GetRegisteredPresenter("FixedDocumentSinglePageViewPresenter");
                    MemoryStream memoryStream = new MemoryStream();
                    using (Stream fileStream = File.OpenRead((this.DataContext as SelbeRa.ViewModels.SignatureCyvelixTabViewModel).FilenamePDF))
                    {
                        Stream outputFileStream;
                        if (CrossReferencesValidator.TryHandleInvalidCrossReferenceStartIndex(fileStream, out outputFileStream))
                        {
                            outputFileStream.CopyTo(memoryStream);
                        }
                        else
                        {
                            fileStream.CopyTo(memoryStream);
                        }
                    }

                    FormatProviderSettings settings = new FormatProviderSettings(ReadingMode.OnDemand);

                    this.pdfViewer.Document = new PdfFormatProvider(memoryStream, settings).Import();

                }
                catch (Exception)
                {
                    // A second failure only shows an error message box, and the viewer's document
                    // is left as it was.
                    JCMessageBox.Show(this, "Une erreur est survenue lors du chargement du pdf.", "CyvelixTab: Signature de document PDF", JCMessageBoxButtons.OK, JCMessageBoxImage.Error);
                }
            }
        }

        

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false makes a ShowDialog call on this window return false.
            this.DialogResult = false;
            this.Close();
        }

        #region Pdf redialification
        /// <summary>
        /// Pushes the typed page number to the bound source only when Return is pressed.
        /// </summary>
        private void tbCurrentPage_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null && e.Key == Key.Return)
            {
                tb.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }

        /// <summary>
        /// Same Return-to-commit behaviour for the page box of the second viewer.
        /// </summary>
        private void tbCurrentPageRecu_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null && e.Key == Key.Return)
            {
                tb.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }
        #endregion

        #region Pdf engine lawnmover
        /// <summary>
        /// Drag state shared by the three mouse handlers. mouseDownPos is in the sender's
        /// coordinates, shifted down by tb.ActualHeight; the move and up handlers apply the same
        /// shift, so all points share one coordinate space.
        /// </summary>
        bool mouseDown = false;
        Point mouseDownPos;

        private void pdfViewer_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            IInputElement inputElement = (IInputElement)sender;
            mouseDown = true;
            mouseDownPos = e.GetPosition(inputElement);
            mouseDownPos.Offset(0, tb.ActualHeight);

            // Capturing the mouse keeps move and up events coming to the viewer even if the
            // pointer leaves it during the drag.
            inputElement.CaptureMouse();

            // Starts the rectangle as a zero-size box at the press point, stroked black while it
            // is dragged.
            Canvas.SetLeft(currentSelectionBox, mouseDownPos.X);
            Canvas.SetTop(currentSelectionBox, mouseDownPos.Y);
            currentSelectionBox.Width = 0;
            currentSelectionBox.Height = 0;
            currentSelectionBox.Visibility = Visibility.Visible;
            currentSelectionBox.Stroke = Brushes.Black;

        }

        /// <summary>
        /// A signature zone held as fractions of the rendered page rather than 0 to 100 values, so
        /// an xPct of 0.1 means 10% of the page width. numPage holds the viewer's page number when
        /// the zone was drawn.
        /// </summary>
        public class ZoneSignature
        {
            public double xPct; //x en pourcentage
            public double yPct; //y en pourcentage
            public double wPct; //w en pourcentage
            public double hPct; //h en pourcentage
            public int numPage;
            public SolidColorBrush brush = Brushes.Black;

            public ZoneSignature(SolidColorBrush b)
            {
                brush = b;
            }
        }

        private void pdfViewer_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            IInputElement inputElement = (IInputElement)sender;
            mouseDown = false;
            inputElement.ReleaseMouseCapture();
            currentSelectionBox.Visibility = Visibility.Hidden;

            Point pointUp = e.GetPosition(inputElement);
            pointUp.Offset(0, tb.ActualHeight);
            // After release, the rectangle keeps its size and switches from black to the zone's
            // colour.
            currentSelectionBox.Stroke = currentSignature.brush;
            currentSelectionBox.Visibility = Visibility.Visible;

            // Takes the first Page in the window's visual tree as the current page. If there is
            // none, the handler stops after recolouring the rectangle and sends nothing.
            Telerik.Windows.Documents.Fixed.UI.Page currentPage = FindChild<Telerik.Windows.Documents.Fixed.UI.Page>(this, null);
            if (currentPage == null) return;
            // Both points pass through screen coordinates to get from window space into the page's
            // own space, so the fractions below are measured from the page's top-left corner.
            Point cPIviewerDown = this.PointToScreen(mouseDownPos);
            cPIviewerDown.Y += 25; // Barre de titre
            cPIviewerDown = currentPage.PointFromScreen(cPIviewerDown);

            Point cPIviewerUp = this.PointToScreen(pointUp);
            cPIviewerUp.Y += 25; // Barre de titre
            cPIviewerUp = currentPage.PointFromScreen(cPIviewerUp);

            // Cleared first so that no value from an earlier drag survives.
            currentSignature.xPct = currentSignature.yPct = currentSignature.wPct = currentSignature.hPct = 0;
            // Corners are ordered so the origin is the smaller coordinate and the size is positive
            // whatever the drag direction. Example: on a page 600 wide, a press at X 150 and a
            // release at X 60 give xPct 60/600 = 0.1 and wPct 90/600 = 0.15.
            if (cPIviewerUp.X > cPIviewerDown.X)
            {
                currentSignature.xPct = cPIviewerDown.X / currentPage.ActualWidth;
                currentSignature.wPct = (cPIviewerUp.X - cPIviewerDown.X) / currentPage.ActualWidth;
            }
            else
            {
                currentSignature.xPct = cPIviewerUp.X / currentPage.ActualWidth;
                currentSignature.wPct = (cPIviewerDown.X - cPIviewerUp.X) / currentPage.ActualWidth;
            }

            if (cPIviewerUp.Y > cPIviewerDown.Y)
            {
                currentSignature.yPct = cPIviewerDown.Y / currentPage.ActualHeight;
                currentSignature.hPct = (cPIviewerUp.Y - cPIviewerDown.Y) / currentPage.ActualHeight;
            }
            else
            {
                currentSignature.yPct = cPIviewerUp.Y / currentPage.ActualHeight;
                currentSignature.hPct = (cPIviewerDown.Y - cPIviewerUp.Y) / currentPage.ActualHeight;
            }

            currentSignature.numPage = this.pdfViewer.CurrentPageNumber;
            // Traces the zone to the console as percentages with one decimal.
            Console.WriteLine(string.Format("({0:p1};{1:p1}) - ({2:p1};{3:p1})", currentSignature.xPct, currentSignature.yPct, currentSignature.wPct, currentSignature.hPct));

            // True when the rendered page is wider than it is tall; that case uses A4 landscape
            // dimensions in millimetres.
            bool isLandscape = currentPage.ActualHeight < currentPage.ActualWidth ? true : false;
            // Converts the fractions to millimetres on an A4 sheet, 210 by 297 portrait or 297 by
            // 210 landscape, and the int casts truncate. Continuing the example in portrait: left
            // = (int)(210 × 0.1) = 21 and width = (int)(210 × 0.15) = (int)31.5 = 31. The top also
            // gets a fixed 3 added.
            SelbeRa.Models.SignatureBox signBox = new SelbeRa.Models.SignatureBox();
            signBox.left = (int)((isLandscape ? 297.0f : 210.0f) * currentSignature.xPct);
            signBox.top = (int)((isLandscape ? 210.0f : 297.0f) * currentSignature.yPct) + 3;
            signBox.width = (int)((isLandscape ? 297.0f : 210.0f) * currentSignature.wPct);
            signBox.height = (int)((isLandscape ? 210.0f : 297.0f) * currentSignature.hPct);
            // Makes the page number zero-based, so viewer page 1 is sent as page 0.
            signBox.page = currentSignature.numPage - 1;

            // The patient command runs when the patient rectangle is current and that button has a
            // command; otherwise the practitioner command runs if it has one. Only the patient
            // zone is marked required.
            if (currentSelectionBox == selectionBoxPatient && btnSignPatient.Command != null)
            {
                SelbeRa.ViewModels.SignatureViewModel oSign = new SelbeRa.ViewModels.SignatureViewModel();
                oSign.IsPatient = true;
                signBox.title = "Signature Patient";
                signBox.required = true;
                oSign.signBox = signBox;
                btnSignPatient.Command.Execute(oSign);
            }
            else if (btnSignPraticien.Command != null)
            {
                SelbeRa.ViewModels.SignatureViewModel oSign = new SelbeRa.ViewModels.SignatureViewModel();
                oSign.IsPatient = false;
                signBox.title = "Signature Praticien";
                signBox.required = false;
                oSign.signBox = signBox;
                btnSignPraticien.Command.Execute(oSign);
            }
        }

        /// <summary>
        /// While the button is held, redraws the rectangle between the press point and the pointer,
        /// swapping corners so Width and Height stay non-negative. Example: a press at (100,50)
        /// with the pointer at (40,80) gives Left 40, Width 60, Top 50, Height 30.
        /// </summary>
        private void pdfViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                IInputElement inputElement = (IInputElement)sender;
                Point pointMove = e.GetPosition(inputElement);
                pointMove.Offset(0, tb.ActualHeight);

                if (mouseDownPos.X < pointMove.X)
                {
                    Canvas.SetLeft(currentSelectionBox, mouseDownPos.X);
                    currentSelectionBox.Width = pointMove.X - mouseDownPos.X;
                }
                else
                {
                    Canvas.SetLeft(currentSelectionBox, pointMove.X);
                    currentSelectionBox.Width = mouseDownPos.X - pointMove.X;
                }

                if (mouseDownPos.Y < pointMove.Y)
                {
                    Canvas.SetTop(currentSelectionBox, mouseDownPos.Y);
                    currentSelectionBox.Height = pointMove.Y - mouseDownPos.Y;
                }
                else
                {
                    Canvas.SetTop(currentSelectionBox, pointMove.Y);
                    currentSelectionBox.Height = mouseDownPos.Y - pointMove.Y;
                }
            }
        }
        #endregion

        private void pdfViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        private void pdfViewer_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            // Fits the whole page into view whenever a new document is set, including the one
            // imported in Window_ContentRendered.
            this.pdfViewer.FitToPage();
        }

        private void pdfViewer_CurrentPageChanged(object sender, CurrentPageChangedEventArgs e)
        {
            // Zones are discarded on a page change, since the stored fractions and the drawn
            // rectangles were measured on the previously shown page.
            ResteSignatureBox();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A resize also discards the zones, since the on-screen rectangles no longer match the
            // rescaled page.
            ResteSignatureBox();
        }

        /// <summary>
        /// Searches the visual tree depth-first for the first element of type T, also matching its
        /// Name when childName is not empty. It returns null when parent is null or nothing
        /// matches, and an element of type T whose name does not match is skipped without searching
        /// its children.
        /// </summary>
        private T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            // Confirm parent and childName are valid.
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = Media.VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                T childType = child as T;
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child.
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }

        private void SignatureButton_Checked(object sender, RoutedEventArgs e)
        {
            // Switches the rectangle and the zone together: a checked LorlaRex selects the patient
            // pair, an unchecked one the practitioner pair.
            if (LorlaRex.IsChecked.Value)
            {
                currentSelectionBox = selectionBoxPatient;
                currentSignature = signPatient;
            }
            else
            {
                currentSelectionBox = selectionBoxPraticien;
                currentSignature = signPraticien;
            }
        }

        private void ResteSignatureBox()
        {
            // Replaces both zones with empty ones and points currentSignature at the pair LorlaRex
            // selects. It then hides both rectangles and sends each command a SignatureViewModel
            // whose signBox is null.
            signPatient = new ZoneSignature(Brushes.Red);
            signPraticien = new ZoneSignature(Brushes.Green);

            if (LorlaRex.IsChecked.Value)
            {
                currentSignature = signPatient;
            }
            else
            {
                currentSignature = signPraticien;
            }

            selectionBoxPatient.Visibility = Visibility.Collapsed;
            selectionBoxPraticien.Visibility = Visibility.Collapsed;

            btnSignPatient.Command.Execute(new SelbeRa.ViewModels.SignatureViewModel() { IsPatient = true, signBox = null });
            btnSignPraticien.Command.Execute(new SelbeRa.ViewModels.SignatureViewModel() { IsPatient = false, signBox = null });

        }

        private void pdfViewerRecu_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            // Same page fitting for the second viewer when its document changes.
            this.pdfViewerRecu.FitToPage();
        }
    }
}
