/*
 * Code-behind for a WPF assistant window that normally hides itself with an animation instead of
 * closing, and that shows or hides a working grid from a draggable origin button. The constructor
 * hooks the window events, registers one class-wide ItemsControl click handler, and registers
 * MvvmLight messenger handlers that set Topmost and play the open or close storyboards. Dragging
 * the origin button and finishing a splitter drag write positions into a WindowProperty instance
 * taken from the service locator. Only CloseWindow really closes the window: it unhooks the
 * BiblioActes selection handler and executes the main view model's close command.
 */
namespace AssistantBiblioCCAMLib
{
    using AssistantBiblioCCAMLib.Extensions;
    using AssistantBiblioCCAMLib.ViewModel;
    using GalaSoft.MvvmLight.Messaging;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using CommonServiceLocator;
    using System.ComponentModel;

    /// <summary>
    ///     Interaction logic for AssistantWindow.xaml
    /// </summary>
    public partial class AssistantWindow : Window
    {
        /// <summary>
        /// Set only by CloseWindow; MainWindow_Closing reads it to choose between a real close and
        /// hiding the window.
        /// </summary>
        private bool ForceClose;

        /// <summary>
        /// Static, so the class handler is registered once per process rather than once per window,
        /// and the delegate stays bound to the first window instance created.
        /// </summary>
        static bool ItemsControlClickHandlerRegistered = false;

        public AssistantWindow()
        {
            // Records how far construction got, so the error message names the stage that failed:
            // 0 during InitializeComponent, 1 while hooking window events, 2 during the class
            // handler and BiblioActes subscription, 3 during messenger registration.
            int step = 0;
            try
            {
                InitializeComponent();
                step = 1;

                // Insert code required on object creation below this point.

                SizeChanged += MainWindow_SizeChanged;
                Closing += MainWindow_Closing;
                IsVisibleChanged += MainWindow_VisibleChanged;
                step = 2;
                if (!ItemsControlClickHandlerRegistered)
                {
                    ItemsControlClickHandlerRegistered = true;
                    // The preview (tunnelling) mouse-up of every ItemsControl in the application
                    // is routed to OnItemsControlMouseLeftButtonUp.
                    EventManager.RegisterClassHandler(typeof(ItemsControl), PreviewMouseLeftButtonUpEvent, new RoutedEventHandler(OnItemsControlMouseLeftButtonUp));
                }

                BiblioActes.OnActeSelection += OnBiblioActesSelection;
                step = 3;

                //Set/Unset TO ON TOP
                Messenger.Default.Register<AppMessage>(this, AppMessengerToken.ChangeTopMostState, x => Topmost = x.OnTop);

                // To maximise or to minimise the window
                Messenger.Default.Register<NotificationMessage>(this, x =>
                {
                    // Pseudo-maximize replays the opening storyboard, pseudo-minimize plays the
                    // closing storyboard without touching WindowState, minimize also minimizes the
                    // window, and maximize only restores the Normal state.
                    if (x.Notification == MvvmMessengerHelper.PSEUDOMAXIMIZE)
                    {
                        // replay the opening animation
                        Storyboard storyboard = (Storyboard)TryFindResource("OpenAssistantSB");
                        if (storyboard != null)
                        {
                            // Resetting BeginTime to zero makes the storyboard start at once,
                            // whatever delay it was given in its resource.
                            storyboard.BeginTime = new TimeSpan(0L);
                            storyboard.Begin();
                        }
                    }
                    else if (x.Notification == MvvmMessengerHelper.PSEUDOMINIMIZE)
                    { MinimizeWindow(); }
                    else if (x.Notification == MvvmMessengerHelper.MINIMIZE)
                    { FullMinimizeWindow(); }
                    else if (x.Notification == MvvmMessengerHelper.MAXIMIZE)
                    { MaximizeWindow(); }
                });
            }
            catch (Exception ex)
            {
                // Construction errors are reported in a message box and not rethrown, so the
                // caller still gets a window object even when setup stopped partway.
                System.Text.StringBuilder Message = new System.Text.StringBuilder();
                Message.AppendFormat("Erreur lors de la création de AssistantWindow, Step {0}", step);
                Message.AppendLine();
                Message.Append(ex.Message);
                // When there is no inner exception, a null string is appended, which adds nothing.
                Message.Append(ex.InnerException?.Message);
                _ = MessageBox.Show(Message.ToString());
            }
    }
    public void SetOnTop(bool OnTop)
        {
            Topmost = OnTop;
        }

        //The event is fired when visibility of the window is changed
        private void MainWindow_VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // when the window is visible we always go to home for tiles of acts
            if ((bool)e.NewValue)
            {
                // Each time the window becomes visible again, the acts view goes back to its home
                // tiles.
                BiblioActes.GoBackHome();
            }
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            //if force to close, close properly and send the close command
            //otherwise hide the window
            if (ForceClose)
            {
                BiblioActes.OnActeSelection -= OnBiblioActesSelection;


                // The view model is looked up by its key name; when the locator returns null, the
                // close command is skipped.
                ABCLibMainVM vM = ServiceLocator.Current.GetInstance<ABCLibMainVM>(nameof(ABCLibMainVM));
                vM?.SendCloseCommand.Execute(null);

            }
            else
            {
                // Cancelling keeps the window alive; the closing animation then runs, and the
                // window is hidden once it finishes.
                e.Cancel = true;
                MinimizeWindowAndHideAsync();
            }
        }

        // force the window to close
        public void CloseWindow()
        {
            // The flag must be set before Close so that MainWindow_Closing lets the close go
            // through.
            ForceClose = true;
            Close();
        }

        // update the property to give the new size to controls who needed.
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            BiblioActes.UpdateFlipPanelScaleTransform();
        }

        //hide the working grid by default
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WorkingGrid.Visibility = Visibility.Collapsed;
            WorkingGrid.Opacity = 0;
        }

        // user click on main button to open/close the working grid.
        private void ButtonOrigin_Click(object sender, RoutedEventArgs e)
        {
            // Only Visibility is toggled; the Opacity set in Window_Loaded is left as it is.
            WorkingGrid.Visibility = WorkingGrid.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
        }


        private void OnBiblioActesSelection(object sender, EventArgs e)
        {
            // When a new act is selected, the acts list scrolls to the bottom.
            ActesScroller.ScrollToBottom();
        }



        /// <summary>
        /// isLeftMouseDragOnOrigin is true from a left press until release; isDraggingOrigin turns
        /// true only once the pointer has moved more than DragThreshold from the press point, so a
        /// short press-release does not move the button.
        /// </summary>
        private bool isDraggingOrigin = false;
        private bool isLeftMouseDragOnOrigin = false;
        private static readonly double DragThreshold = 5;
        private Point origMouseDownPoint;
        private Cursor MouseCurs;

        private void Origin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            // Capture keeps the move and up events on this element even after the pointer leaves
            // it.
            FrameworkElement element = (FrameworkElement)sender;
            //capture the mouse to prevent mouse event happening
            element.CaptureMouse();

            origMouseDownPoint = e.GetPosition(this);
            isLeftMouseDragOnOrigin = true;
            isDraggingOrigin = false;

            MouseCurs = Cursor;
            Cursor = Cursors.Hand;
            e.Handled = true;
        }

        private void Origin_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDraggingOrigin)
            {
                Point CurPoint = e.GetPosition(this);
                // The offset is incremental because the reference point is moved to the current
                // point on each move; for example, going from (100,50) to (103,54) adds 3 to X and
                // 4 to Y.
                Vector Offset = CurPoint - origMouseDownPoint;
                origMouseDownPoint = CurPoint;
                FrameworkElement element = (FrameworkElement)sender;
                WindowProperty property = ServiceLocator.Current.GetInstance<WindowProperty>("WindowPropertyLib");
                if (property != null)
                {
                    property.OriginButtonXPosition += Offset.X;
                    property.OriginButtonYPosition += Offset.Y;
                }
            }
            else
            {
                if (isLeftMouseDragOnOrigin)
                {

                    Vector dragvector = e.GetPosition(this) - origMouseDownPoint;
                    // Moving 3 right and 4 down gives a length of exactly 5, which does not exceed
                    // the threshold, so dragging has not started; moving 4 and 4 gives about 5.66,
                    // which starts the drag.
                    if (Math.Abs(dragvector.Length) > DragThreshold)
                    {
                        isDraggingOrigin = true;
                    }
                    // While the pointer is still under the threshold, the move is marked handled
                    // and the decision waits for further moves or the release.
                    e.Handled = true; // we want to wait for mouse up event
                }
            }
        }

        private void Origin_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isDraggingOrigin)
            {
                // Only a real drag marks the release as handled; after a plain press, the release
                // keeps routing to other handlers.
                e.Handled = true;
            }
            // Release mouse event in any case
            Origin.ReleaseMouseCapture();

            // Reset everything
            isLeftMouseDragOnOrigin = false;
            isDraggingOrigin = false;
            Cursor = Cursors.Arrow;
        }

        private void WorkingGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            // When the pin toggle is checked, the leave event is stopped here so that it does not
            // reach other handlers.
            if (bPin.IsChecked.Value)
            {
                e.Handled = true;
            }
        }

        private void bExit_Click(object sender, RoutedEventArgs e)
        {
            MinimizeWindow();
        }
        /// <summary>
        /// Plays the closing animation and also minimizes the window; MaximizeWindow only restores
        /// the Normal state and does not replay the opening animation.
        /// </summary>
        private void FullMinimizeWindow()
        {
            MinimizeWindow();
            WindowState = WindowState.Minimized;

        }
        private void MaximizeWindow()
        {
            WindowState = WindowState.Normal;
        }

        //hide the window and play animation
        private void MinimizeWindow()
        {
            Storyboard storyboard = (Storyboard)TryFindResource("CloseAssistantSB");
            if (storyboard != null)
            {
                storyboard.BeginTime = new TimeSpan(0L);
                storyboard.Begin();
            }
        }
        /// <summary>
        /// async void, so callers do not wait for it; Hide runs only after the storyboard
        /// completes, and only when the resource is found.
        /// </summary>
        private async void MinimizeWindowAndHideAsync()
        {
            Storyboard storyboard = (Storyboard)TryFindResource("CloseAssistantSB");
            if (storyboard != null)
            {
                storyboard.BeginTime = new TimeSpan(0L);
                await storyboard.BeginAsync();
                Hide();
            }
        }
        /// <summary>
        /// After any splitter drag, all four positions are saved from the actual sizes of their
        /// reference rows and columns, not only the one that moved.
        /// </summary>
        private void SplitterDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Update the window property for all splitters.
            WindowProperty property = ServiceLocator.Current.GetInstance<WindowProperty>("WindowPropertyLib");
            if (property != null)
            {
                property.HorizontalTopSplitterPosition = HorizontalTopSplitterRefRow.ActualHeight;
                property.VerticalRightSplitterPosition = VerticalRigthSplitterRefRow.ActualWidth;
                property.HorizontalSplitterPosition = HorizontalSplitterRefRow.ActualHeight;
                property.VerticalSplitterPosition = VerticalSplitterRefColumn.ActualWidth;
            }
            // make the flip on TileGrid and Favourite somethings take the new size.
            BiblioActes.UpdateFlipPanelScaleTransform();
        }


        private void OnItemsControlMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // The type checks are exact comparisons, so subclasses such as ListBox, or a
            // subclassed data context, do not match; only a plain ItemsControl bound to
            // ChoixPratActeComplementaire runs AutoCheckCommand.
            if ((e.Source.GetType() == typeof(ItemsControl))
                && (((ItemsControl)e.Source).DataContext?.GetType() == typeof(ChoixPratActeComplementaire)))
            {
                ((ChoixPratActeComplementaire)((ItemsControl)e.Source).DataContext).AutoCheckCommand.Execute(null);
            }
        }

    }
}
