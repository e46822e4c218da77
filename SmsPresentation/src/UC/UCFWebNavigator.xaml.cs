/*
 * Hosts a WebBrowser driven by Mailer: the browser is created and wired up once Mailer reports the
 * program initialized, and each NavigateTo request then navigates it and stores the requester's
 * completion callback. Every LoadCompleted calls that callback. Each Navigated records the URI on
 * the WebNavigatorViewModel, unless the pending request came from the data context itself, and
 * silences script errors through COM.
 */
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.ViewModel;
using OblaDor.Sms.XClient.Service;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Provides interaction logic for UCFWebNavigator.xaml
    /// </summary>
    public partial class UCFWebNavigator : UserControl
    {
        #region PInvoke declarations

        /// <summary>
        /// COM service-provider interface used to ask the browser document for the underlying
        /// browser object; PreserveSig makes QueryService return the HRESULT instead of throwing.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
        private interface IOleServiceProvider
        {
            [PreserveSig]
            int QueryService([In] ref Guid guidService, [In] ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
        }

        #endregion

        /// <summary>
        /// Callback from the latest NavigateTo request; it is not cleared after use, so every later
        /// LoadCompleted also calls it.
        /// </summary>
        private DelegateOnNavigateToUrlDocumentLoadedHandler _loadedHandler;
        /// <summary>
        /// Sender of the latest NavigateTo request; WWW_Navigated compares it with DataContext and
        /// then resets it to null.
        /// </summary>
        private object currentWebClient;
        /// <summary>
        /// Created only when OnProgramInitialized fires; until then, NavigateTo requests throw and
        /// are logged.
        /// </summary>
        private WebBrowser www;

        public UCFWebNavigator()
        {
            InitializeComponent();
            Mailer.OnProgramInitialized += (o, e) =>
            {
                www = new WebBrowser();
                rootGrid.Children.Add(www);

                Grid.SetRow(www, 1);
                Grid.SetColumnSpan(www, 3);

                // Permet de détecter le début de naviguation (avant l'affichage)
                www.Navigated += WWW_Navigated;

                // Est exécuté après chargement de l'url
                www.LoadCompleted += (sender, navArgs) =>
                {
                    if (_loadedHandler != null)
                        _loadedHandler(this, new OnNavigateToUrlDocumentLoadedEventArgs() { Success = true }); // permet de prévenir la classe gérant le webservice que la navigation s'est terminée
                };

                //Permet de désactiver les erreurs javascript
                www.Navigated += (sender, navArgs) =>
                {
                    SetSilent(www, true); // make it silent
                };
            };
            Mailer.NavigateTo += (o, e) =>
            {
                if (e != null)
                {
                    try
                    {
                        currentWebClient = o;
                        _loadedHandler = e.ResponseHandler;
                        // A non-empty PostDatas array selects a form-encoded POST with no target
                        // frame; a null or empty array gives a plain navigation.
                        if (e != null && e.PostDatas != null && e.PostDatas.Length > 0)
                        {
                            www.Navigate(e.Url, "", e.PostDatas, "Content-Type: application/x-www-form-urlencoded");
                        }
                        else
                        {
                            www.Navigate(e.Url);
                        }
                    }
                    catch (Exception ex)
                    {
                        SmsLogManager.Log.Error("Impossible de naviguer vers " + e.Url, ex);
                    }
                }
            };
        }

        /// <summary>
        /// Function to ensure no script errors.
        /// </summary>
        /// <param name="browser">web browser.</param>        
        /// <param name="silent">true or false.</param>
        public static void SetSilent(WebBrowser browser, bool silent)
        {
            // Document is null before a page has loaded, so the cast yields null and nothing
            // happens; calling this on every Navigated applies it once a document exists.
            if (browser == null)
                throw new ArgumentNullException("browser");

            // get an IWebBrowser2 from the document
            IOleServiceProvider sp = browser.Document as IOleServiceProvider;
            if (sp != null)
            {
                Guid IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
                Guid IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");

                object webBrowser;
                // Success is judged only by whether a non-null object comes back, using the
                // service and interface IDs named above.
                sp.QueryService(ref IID_IWebBrowserApp, ref IID_IWebBrowser2, out webBrowser);
                if (webBrowser != null)
                {
                    // The object is only known through IDispatch, so Silent is set by a late-bound
                    // property put.
                    webBrowser.GetType().InvokeMember("Silent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.PutDispProperty, null, webBrowser, new object[] { silent });
                }
            }
        }

        private void WWW_Navigated(object sender, NavigationEventArgs e)
        {

            // A navigation is recorded unless it follows a NavigateTo sent by the data context
            // itself; navigations started in the UI find currentWebClient null and are always
            // recorded.
            try
            {
                // Permet de distinguer si la navigation vient de l'UI ou du WS
                if (currentWebClient == null || currentWebClient != DataContext as Object)
                {
                    (DataContext as WebNavigatorViewModel).AddNavigation(e.Uri);
                }
                // The reset makes the next navigation count as started in the UI unless a new
                // NavigateTo arrives first.
                currentWebClient = null;
            }
            catch (Exception ex)
            {
                // Uri can be null, so it is checked before AbsolutePath is read for the log
                // message.
                if (e.Uri != null)
                {
                    SmsLogManager.Log.Error("Impossible de stocker la valeur de la navigation actuelle sur url : " + e.Uri.AbsolutePath, ex);
                }
                else
                {
                    SmsLogManager.Log.Error("Impossible de stocker une navigation NULL", ex);
                }
            }
        }
    }
}
