/*
 * Shows desktop alerts on a dedicated background STA thread that owns its own WPF dispatcher.
 * ShowNotification lazily starts that thread through InitNotificationThread, which builds three
 * Telerik alert managers keyed by position and subscribes handlers to the static OnShowAlert and
 * OnShutdown events. Requests from any thread are then marshalled onto that dispatcher and end in
 * ShowNotificationDispatcher. StopNotification raises OnShutdown, which unsubscribes the handlers,
 * clears isInit and shuts the dispatcher down, so the next ShowNotification builds a fresh thread.
 * All state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using CalbeVo.Diagnostic;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Animation;
using System.Windows.Controls;
using System.Threading;
using Cyvelix.Presentation.Helpers;

namespace CybeNo
{
    /// <summary>
    /// Carries one alert request from ShowNotification to the handler subscribed on the
    /// notification thread; Duration is passed unchanged to the alert's ShowDuration.
    /// </summary>
    public class OnShowAlertEventArgs
    {
        public string Text { get; set; }
        public string Title { get; set; }
        public TypeNotification TypeNotif { get; set; }
        public PositionNotification Position { get; set; }
        public int Duration { get; set; }
    }

    /// <summary>
    /// Set on the notification thread by InitNotificationThread; null before then.
    /// </summary>
    public static class NotificationDispatcherService
    {
        /// <summary>
        /// Read by NotificationManager to decide whether to BeginInvoke, and replaced each time
        /// InitNotificationThread builds a new thread.
        /// </summary>
        public static Dispatcher Dispatcher { get; set; }
    }

    public class NotificationManager
    {
        /// <summary>
        /// Only written into the error log when showing an alert fails; nothing in this class
        /// assigns it.
        /// </summary>
        public static string dispatcherName = "";
        /// <summary>
        /// Kept from the last non-null logger passed to ShowNotification; every log call here
        /// tolerates it being null.
        /// </summary>
        private static ILogManager _logger;

        /// <summary>
        /// Det que classe est utilisée.
        /// </summary>
        private static bool isInit = false;

        /// <summary>
        /// Manager Radtelerik, rend la notification
        /// </summary>
        private static RadDesktopAlertManager _managerTopCenter;
        private static RadDesktopAlertManager _managerBottomRight;
        /// <summary>
        /// The center-screen manager gets no show or hide animation and uses the TopCenter anchor,
        /// offset down by y.
        /// </summary>
        private static RadDesktopAlertManager _managerCenterScreen;
        /// <summary>
        /// Maps each PositionNotification value to its manager; both ShowNotificationDispatcher and
        /// the close button resolve managers through it.
        /// </summary>
        private static Dictionary<PositionNotification, RadDesktopAlertManager> _dicoManager;

        /// <summary>
        /// Style de notification
        /// </summary>
        private static ResourceDictionary _resourceDirectory;

        /// <summary>
        /// Texte de la notification.
        /// </summary>
        private static string _textNotification = string.Empty;

        /// <summary>
        /// Type de notification à afficher dans l'entête
        /// </summary>
        private static TypeNotification _typeNotif = TypeNotification.Information;

        public delegate void DelegateOnShutdownHandler();
        /// <summary>
        /// Raised by StopNotification; the only subscriber added in this class detaches itself and
        /// stops the notification thread's dispatcher.
        /// </summary>
        public static event DelegateOnShutdownHandler OnShutdown;

        public delegate void DelegateOnShowAlertHandler(object sender, OnShowAlertEventArgs e);
        /// <summary>
        /// Raised by ShowNotification; the handler added in InitNotificationThread turns each event
        /// into a call to ShowNotificationDispatcher.
        /// </summary>
        public static event DelegateOnShowAlertHandler OnShowAlert;

        /// <summary>
        /// Arrête la notification en cours.
        /// </summary>
        public static void StopNotification()
        {
            //Si la notification est active
            if (isInit)
            {
                // Marshals the shutdown onto the notification thread when called from elsewhere,
                // because the handler shuts down that thread's dispatcher; BeginInvoke returns
                // without waiting.
                if (NotificationDispatcherService.Dispatcher.Thread != Thread.CurrentThread || !NotificationDispatcherService.Dispatcher.CheckAccess())
                    NotificationDispatcherService.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OnShutdown?.Invoke();
                    }));
                else
                    OnShutdown?.Invoke();
            }
        }

        /// <summary>
        /// Affiche une notification dans le thread d'affichage.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="title"></param>
        /// <param name="typeNotif"></param>
        public static void ShowNotification(string text, string title, TypeNotification typeNotif = TypeNotification.Information, 
            PositionNotification position = PositionNotification.TopCenter, int duration = 5000, ILogManager logger = null)
        {
            // A null logger keeps whichever logger an earlier call supplied.
            if (logger != null) _logger = logger;

            //Tente d'initialiser/de vérifier l'état du thread.
            if (InitNotificationThread())
            {
                // From another thread the request is queued asynchronously, so the caller does not
                // wait for the alert to appear; on the notification thread itself it is handled
                // inline.
                if(NotificationDispatcherService.Dispatcher.Thread != Thread.CurrentThread || !NotificationDispatcherService.Dispatcher.CheckAccess())
                    NotificationDispatcherService.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OnShowAlert?.Invoke(null, new OnShowAlertEventArgs() { Text = text, Title = title, TypeNotif = typeNotif, 
                            Position = position, Duration = duration });
                    }));
                else
                    OnShowAlert?.Invoke(null, new OnShowAlertEventArgs()
                    {
                        Text = text,
                        Title = title,
                        TypeNotif = typeNotif,
                        Position = position,
                        Duration = duration
                    });
            }
        }

        /// <summary>
        /// Tente d'initialiser le NotificationThread
        /// </summary>
        private static bool InitNotificationThread()
        {
            bool response = false;
            //Si le thread de UI a déjà été initialisée, on n'a pas besoin de le refaire.
            if (isInit)
            {
                response = true;
            }
            else
            {
                try
                {
                    // Lets the caller wait until the new thread has its dispatcher, managers and
                    // event handlers in place before raising OnShowAlert.
                    ManualResetEvent mre = new ManualResetEvent(false);
                    Thread notificationThread = new Thread(() =>
                    {
                        //On initialise le dispatcher pour le thread. (UI)
                        Button b = new Button();
                        // Creating any WPF element gives this thread its own dispatcher, which is
                        // then published for the marshalling checks.
                        NotificationDispatcherService.Dispatcher = b.Dispatcher;

                        if (!UriParser.IsKnownScheme("pack"))
                        {
                            System.Windows.Application app = new System.Windows.Application();
                        }
                        _resourceDirectory = new ResourceDictionary { Source = new Uri(@"pack://application:,,,/CybeNo;component/Notification/NotificationStyle.xaml", UriKind.Absolute) };

                        // Positions are computed once, from the screen under the mouse cursor when
                        // the thread starts. For a 1080-pixel-high screen whose working area
                        // starts at X 0, x = 0 and y = 1080 / 2 - 100 = 440. All three managers
                        // use x as their offset, and only the center-screen manager uses y.
                        var screen = WpfScreen.GetScreenFrom(System.Windows.Forms.Cursor.Position);
                        double y = (screen.DeviceBounds.Height / 2) - 100;
                        double x = screen.WorkingArea.X;

                        _managerTopCenter = new RadDesktopAlertManager(AlertScreenPosition.TopCenter, new System.Windows.Point(x,0));
                        // Alerts slide over 360 pixels; the hide animation's lower SpeedRatio
                        // (0.18 against 0.3) makes it play slower than the show.
                        _managerTopCenter.ShowAnimation = new SlideAnimation { Direction = AnimationDirection.In, SlideMode = SlideMode.Top, Orientation = System.Windows.Controls.Orientation.Vertical, SpeedRatio = 0.3, PixelsToAnimate = 360 };
                        _managerTopCenter.HideAnimation = new SlideAnimation { Direction = AnimationDirection.Out, SlideMode = SlideMode.Top, Orientation = System.Windows.Controls.Orientation.Vertical, SpeedRatio = 0.18, PixelsToAnimate = 360 };

                        _managerBottomRight = new RadDesktopAlertManager(AlertScreenPosition.BottomRight, new System.Windows.Point(x, 0));
                        _managerBottomRight.ShowAnimation = new SlideAnimation { Direction = AnimationDirection.In, SlideMode = SlideMode.Bottom, Orientation = System.Windows.Controls.Orientation.Horizontal, SpeedRatio = 0.3, PixelsToAnimate = 360 };
                        _managerBottomRight.HideAnimation = new SlideAnimation { Direction = AnimationDirection.Out, SlideMode = SlideMode.Bottom, Orientation = System.Windows.Controls.Orientation.Horizontal, SpeedRatio = 0.18, PixelsToAnimate = 360 };
                    
                        _managerCenterScreen = new RadDesktopAlertManager(AlertScreenPosition.TopCenter, new System.Windows.Point(x, y));
                        _dicoManager = new Dictionary<PositionNotification, RadDesktopAlertManager>
                        {
                            { PositionNotification.TopCenter, _managerTopCenter},
                            { PositionNotification.BottomRight, _managerBottomRight},
                            { PositionNotification.CenterScreen, _managerCenterScreen}
                        };

                        // Declared before assignment so each lambda can refer to both handlers and
                        // remove them from the events.
                        DelegateOnShutdownHandler shutdownHandler = null;
                        DelegateOnShowAlertHandler showAlertHandler = null;
                        OnShutdown += shutdownHandler = new DelegateOnShutdownHandler(() =>
                        {
                            // Detaching both handlers stops this thread from receiving further
                            // events, and clearing isInit makes the next ShowNotification start a
                            // new thread.
                            OnShutdown -= shutdownHandler;
                            OnShowAlert -= showAlertHandler;
                            isInit = false;
                            // Queuing the shutdown at Background priority lets work already queued
                            // at higher priority run before Dispatcher.Run returns and the thread
                            // ends.
                            NotificationDispatcherService.Dispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                        });

                        OnShowAlert += showAlertHandler = new DelegateOnShowAlertHandler((s, e) =>
                        {
                            if (e != null)
                            {
                                // The handler already runs on this thread, so Invoke executes the
                                // call synchronously here.
                                NotificationDispatcherService.Dispatcher.Invoke(new Action(() => ShowNotificationDispatcher(e.Text, e.Title, e.TypeNotif, e.Position, e.Duration)));
                            }
                        });

                        // Signalled only after both handlers are subscribed; Dispatcher.Run then
                        // blocks, pumping this thread's messages until the shutdown handler stops
                        // the dispatcher.
                        mre.Set();

                        //On démarre l'écoute d'événements du thread UI créé par le dispatcher
                        Dispatcher.Run();
                    });
                    // WPF elements need an STA thread, and IsBackground lets the process exit
                    // without stopping this thread first.
                    notificationThread.SetApartmentState(ApartmentState.STA);
                    notificationThread.IsBackground = true;
                    notificationThread.Start();

                    // Waits at most 3000 ms for the signal; either outcome is only logged.
                    if (mre.WaitOne(3000))
                        _logger?.Info("NotificationManager: Initialisation UI terminée avec succès");
                    else
                        _logger?.Error("NotificationManager Le temps d'attente d'une réponse du thread UI a été dépassé. L'état peut être instable");

                    // Set even after a timeout; only the shutdown handler clears it.
                    isInit = true;
                    response = true;
                }
                catch (Exception ex)
                {
                    // This catch covers creating and starting the thread; exceptions thrown inside
                    // the thread body do not reach it.
                    _logger?.Error("NotificationManager: InitNotificationThread", ex, false);
                    response = false;
                }
            }

            return response;
        }

        /// <summary>
        /// Affiche une notification à partir du thread d'initialisation.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="title"></param>
        /// <param name="typeNotif"></param>
        private static void ShowNotificationDispatcher(string text, string title, TypeNotification typeNotif = TypeNotification.Information,
            PositionNotification position = PositionNotification.TopCenter, int duration = 5000)
        {
            try
            {
                // An unmapped position throws here and lands in the catch, so nothing is shown.
                RadDesktopAlertManager manager = _dicoManager[position];

                // These two fields only record the most recent alert's type and text.
                _typeNotif = typeNotif;
                _textNotification = text;

                RadDesktopAlert alert = new RadDesktopAlert();
                alert.DataContext = new NotificationViewModel(text, title, _typeNotif);
                // Storing the position in Tag lets the close button find the manager that showed
                // this alert.
                alert.Tag = position;
                // Loaded is hooked just around ShowAlert and removed right after it returns.
                alert.Loaded += Alert_Loaded;
                alert.CanMove = true;
                // Because of the as cast, a missing NotificationStyle key gives a null style
                // rather than an exception.
                alert.Style = _resourceDirectory["NotificationStyle"] as Style;
                alert.ShowDuration = duration;
                
                manager.ShowAlert(alert, true);

                alert.Loaded -= Alert_Loaded;
            }
            catch (Exception ex)
            {
                // Failures are logged together with dispatcherName and swallowed, so they never
                // propagate to the caller.
                _logger?.Error("NotificationManager: ShowAlert", ex, false);
                _logger?.Error("NotificationManager: dispatcherName : " + dispatcherName);
            }
        }

        private static void Alert_Loaded(object sender, RoutedEventArgs e)
        {
            RadDesktopAlert alert = sender as RadDesktopAlert;
            if(alert != null)
            {
                // ChildrenOfType walks the alert's visual tree, so the templated button named
                // btnClose is found only once the template is applied, which is why this runs on
                // Loaded.
                Button btn = (sender as RadDesktopAlert).ChildrenOfType<Button>().Where(x => x.Name == "btnClose").FirstOrDefault();
                if (btn != null)
                    btn.Click += (s, evt) =>
                    {
                        // Closes the alert through the manager for its own position, read back
                        // from Tag.
                        _dicoManager[(PositionNotification)alert.Tag].CloseAlert(sender as RadDesktopAlert, true);
                    };
            }
        }
    }
}
