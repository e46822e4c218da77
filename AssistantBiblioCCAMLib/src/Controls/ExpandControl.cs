/*
 * Slides a grid holding up to three panes across a canvas: a left or top pane, a main pane and a
 * right or bottom pane. It moves the grid by animating Canvas.Left, or Canvas.Top when
 * ContentOrientation is vertical. UpdatePanelsPositions derives a resting offset,
 * MainGridDefautPosition, from the main pane size, the canvas size and the count of visible panes
 * that CheckVisibleElements keeps. Entering or clicking a side pane starts a storyboard that moves
 * the grid toward that pane and sets its expanded flag. Leaving a side pane or clicking the main
 * pane runs GoBackHome, which returns the grid to the resting offset and clears the flag. Parts
 * are looked up by name in the applied template.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace AssistantBiblioCCAMLib.Controls
{
    public class ExpandControl : Control
    {
        /// <summary>
        /// ExpandSB holds the latest expand storyboard so that GoBackHome can stop it, and
        /// CollapseSB holds the latest collapse. Each call builds a new storyboard and overwrites
        /// the field.
        /// </summary>
        private Storyboard ExpandSB;
        private Storyboard CollapseSB;

        /// <summary>
        /// Caches of template parts, filled lazily by the accessors below.
        /// </summary>
        private ContentControl ccRC;
        private ContentControl ccMC;
        private ContentControl ccLC;
        private Canvas mainCanvC;
        private Grid mainGridC;

        /// <summary>
        /// Number of panes, 0 to 3, whose content is non-null and Visible. It is written only by
        /// CheckVisibleElements and read by UpdatePanelsPositions.
        /// </summary>
        private static readonly DependencyProperty NbVisibleElementProperty =
            DependencyProperty.Register("NbVisibleElement", typeof(int), typeof(ExpandControl),
                new FrameworkPropertyMetadata(0,
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ContentOrientationProperty =
            DependencyProperty.Register("ContentOrientation", typeof(Orientation),
                typeof(ExpandControl),
                new FrameworkPropertyMetadata(Orientation.Horizontal,
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Resting offset of the grid on Canvas.Left or Canvas.Top. It is public, but
        /// UpdatePanelsPositions overwrites it on each size or visibility change.
        /// </summary>
        public static readonly DependencyProperty MainGridDefautPositionProperty =
            DependencyProperty.Register("MainGridDefautPosition", typeof(double), typeof(ExpandControl),
                new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty LeftTopContentProperty =
            DependencyProperty.Register("LeftTopContent", typeof(object), typeof(ExpandControl), null);
        /// <summary>
        /// Registered as a double though exposed as a bool. Storyboards animate it to 1 when the
        /// left or top pane opens and to 0 when it closes, and the getter treats any nonzero value
        /// as true. RightBottomContentExpended works the same way.
        /// </summary>
        public static readonly DependencyProperty LeftTopContentExpendedProperty =
            DependencyProperty.Register("LeftTopContentExpended", typeof(double), typeof(ExpandControl),
                new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty MainContentProperty =
            DependencyProperty.Register("MainContent", typeof(object), typeof(ExpandControl));
        public static readonly DependencyProperty RightBottomContentProperty =
            DependencyProperty.Register("RightBottomContent", typeof(object), typeof(ExpandControl));
        public static readonly DependencyProperty RightBottomContentExpendedProperty =
            DependencyProperty.Register("RightBottomContentExpended", typeof(double), typeof(ExpandControl),
                new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Length in milliseconds of the slide animations; an Invisible argument of true replaces
        /// it with zero.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty =
            DependencyProperty.Register("AnimationDuration", typeof(int), typeof(ExpandControl),
                new FrameworkPropertyMetadata(600,
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// When false, mouse enter, leave and clicks on the side panes do nothing. A click on the
        /// main pane still calls GoBackHome.
        /// </summary>
        public static readonly DependencyProperty AutoMoveProperty =
            DependencyProperty.Register("AutoMove", typeof(bool), typeof(ExpandControl),
                new FrameworkPropertyMetadata(true,
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty VisibilityPercentageProperty =
            DependencyProperty.Register("VisibilityPercentage", typeof(double), typeof(ExpandControl),
                new FrameworkPropertyMetadata(5.0,
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));
        static ExpandControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpandControl), new FrameworkPropertyMetadata(typeof(ExpandControl)));
        }

        #region Controls lazy loading
        /// <summary>
        /// Each accessor looks up its PART_ name in the applied template on first use and caches a
        /// non-null result. A null result is looked up again on the next access.
        /// </summary>
        private ContentControl CCRight_Control
        {
            get
            {
                if (ccRC == null)
                    ccRC = Template.FindName("PART_CCRight", this) as ContentControl;
                return ccRC;
            }
        }

        private ContentControl CCMain_Control
        {
            get
            {
                if (ccMC == null)
                    ccMC = Template.FindName("PART_CCMain", this) as ContentControl;
                return ccMC;
            }
        }
        private ContentControl CCLeft_Control
        {
            get
            {
                if (ccLC == null)
                    ccLC = Template.FindName("PART_CCLeft", this) as ContentControl;
                return ccLC;
            }
        }
        private Canvas MainCanv_Control
        {
            get
            {
                if (mainCanvC == null)
                    mainCanvC = Template.FindName("PART_MainCanv", this) as Canvas;
                return mainCanvC;
            }
        }
        private Grid MainGrid_Control
        {
            get
            {
                if (mainGridC == null)
                    mainGridC = Template.FindName("PART_MainGrid", this) as Grid;
                return mainGridC;
            }
        }
        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (CCRight_Control != null)
            {
                CCRight_Control.MouseEnter += ContentRightMouseEnter;
                CCRight_Control.MouseLeave += ContentMouseLeave;
                CCRight_Control.MouseLeftButtonDown += ContentRightClick;
            }
            if (CCLeft_Control != null)
            {
                CCLeft_Control.MouseEnter += ContentLeftMouseEnter;
                CCLeft_Control.MouseLeave += ContentMouseLeave;
                CCLeft_Control.MouseLeftButtonDown += ContentLeftClick;
            }
            // Pane visibility and grid size both feed into the resting offset, so changes to
            // either rerun the position logic. These handlers sit under the same grid presence
            // check.
            if (MainGrid_Control != null)
            {
                MainGrid_Control.SizeChanged += ControlSizeChanged;
                CCMain_Control.IsVisibleChanged += OnPanelsVisibilityChanged;
                CCMain_Control.MouseLeftButtonDown += MainContentClick;
                CCLeft_Control.IsVisibleChanged += OnPanelsVisibilityChanged;
                CCRight_Control.IsVisibleChanged += OnPanelsVisibilityChanged;
            }
            // Counts visible panes now, so NbVisibleElement is current before the first
            // SizeChanged recomputes positions.
            CheckVisibleElements();
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }
        private void UpdatePanelsPositions()
        {
            // The resting offset is nonzero only when all three panes are visible, or when two are
            // visible and the right or bottom one is not. Horizontal example: with a main pane 800
            // wide and a canvas 1000 wide, the offset is -(800 - 1000*5/100) = -750.
            if (CCMain_Control != null && MainCanv_Control != null &&
                (NbVisibleElement == 3 ||
                    (NbVisibleElement == 2 && (RightBottomContent==null ||( RightBottomContent as UIElement).Visibility != Visibility.Visible))))
            {
                if (ContentOrientation == Orientation.Horizontal)
                {
                    MainGridDefautPosition = -(CCMain_Control.ActualWidth - MainCanv_Control.ActualWidth * 5.0 / 100.0);
                }
                else
                {
                    MainGridDefautPosition = -(CCMain_Control.ActualHeight - MainCanv_Control.ActualHeight * 5.0 / 100.0);
                }
            }
            else
            {
                MainGridDefautPosition = 0;
            }

            // An open pane is reopened at once with zero duration, so its held end value is
            // recomputed against the new sizes instead of keeping the old offset.
            if (LeftTopContentExpended)
            {
                this.AnimateTopLeftContent(true, true);
            }
            else if (RightBottomContentExpended)
            {
                this.AnimateBottomRightContent(true, true);
            }
            else
            {
                if (ContentOrientation == Orientation.Horizontal)
                {
                    // A held animation on Canvas.Left would mask a local value, so it is removed
                    // before the resting offset is set.
                    MainGrid_Control.BeginAnimation(Canvas.LeftProperty, null);
                    MainGrid_Control.SetValue(Canvas.LeftProperty, MainGridDefautPosition);
                }
                else
                {
                    MainGrid_Control.BeginAnimation(Canvas.TopProperty, null);
                    MainGrid_Control.SetValue(Canvas.TopProperty, MainGridDefautPosition);
                }
            }
        }
        /// <summary>
        /// Jumps to the resting position without animation and clears both expanded flags. Held
        /// animation values on Canvas.Left or Top and on the flags are removed first.
        /// </summary>
        public void ResetToHome()
        {
            if (MainGrid_Control != null)
            {
                if (ContentOrientation == Orientation.Horizontal)
                {
                    MainGrid_Control.BeginAnimation(Canvas.LeftProperty, null);
                    Canvas.SetLeft(MainGrid_Control, MainGridDefautPosition);
                }
                else
                {
                    MainGrid_Control.BeginAnimation(Canvas.TopProperty, null);
                    Canvas.SetTop(MainGrid_Control, MainGridDefautPosition);
                }
                BeginAnimation(LeftTopContentExpendedProperty, null);
                BeginAnimation(RightBottomContentExpendedProperty, null);
                // Zero reads as false through the bool getters.
                SetValue(LeftTopContentExpendedProperty, 0.0);
                SetValue(RightBottomContentExpendedProperty, 0.0);
            }
        }
        /// <summary>
        /// Stops any expand not yet finished, then animates back to the resting offset and clears whichever expanded
        /// flag is set; Invisible makes the move instant.
        /// </summary>
        public void GoBackHome(bool now = false, bool Invisible = false)
        {
            if (MainGrid_Control != null)
            {
                // An expand still waiting out its one-second BeginTime, or still running, is
                // stopped, so leaving a side pane within a second of entering it cancels the
                // pending slide. One already Filling keeps its end values until the collapse
                // storyboard takes over those properties.
                if (ExpandSB != null && ExpandSB.GetCurrentState() != ClockState.Filling)
                {
                    ExpandSB.Stop();
                }
                // The target is the resting offset. With no From value, the animation starts from
                // the grid's current Canvas value.
                double StartValue = MainGridDefautPosition;
                var GoMainPosAnim = new DoubleAnimation(StartValue, new Duration(new TimeSpan(0, 0, 0, 0, Invisible ? 0 : AnimationDuration))) { FillBehavior = FillBehavior.HoldEnd };
                // Zero-length, held animation that drops an expanded flag to 0 when the storyboard
                // starts. It is added only when a flag is set, and if both flags are set it
                // targets only the left or top one.
                var ResetDoubleValue = new DoubleAnimation(0, new Duration(new TimeSpan(0))) { FillBehavior = FillBehavior.HoldEnd };

                Storyboard.SetTarget(GoMainPosAnim, MainGrid_Control);
                Storyboard.SetTarget(ResetDoubleValue, this);

                if (ContentOrientation == Orientation.Horizontal)
                {
                    Storyboard.SetTargetProperty(GoMainPosAnim, new PropertyPath("(Canvas.Left)"));
                }
                else
                {
                    Storyboard.SetTargetProperty(GoMainPosAnim, new PropertyPath("(Canvas.Top)"));
                }

                this.CollapseSB = new Storyboard();
                this.CollapseSB.Children.Add(GoMainPosAnim);
                if (LeftTopContentExpended || RightBottomContentExpended)
                {
                    if (LeftTopContentExpended)
                    {
                        Storyboard.SetTargetProperty(ResetDoubleValue, new PropertyPath("LeftTopContentExpended"));
                    }
                    else
                    {
                        Storyboard.SetTargetProperty(ResetDoubleValue, new PropertyPath("RightBottomContentExpended"));
                    }
                    this.CollapseSB.Children.Add(ResetDoubleValue);
                }
                if (!now)
                {
                    // Without now, the collapse waits 250 ms after Begin.
                    this.CollapseSB.BeginTime = new TimeSpan(0, 0, 0, 0, 250);
                }
                this.CollapseSB.Begin();
            }
        }
        public void AnimateTopLeftContent(bool now = false, bool Invisible = false)
        {
            // Nothing happens unless the left or top content exists and is Visible.
            if (LeftTopContent == null || (LeftTopContent as UIElement).Visibility != Visibility.Visible) { return; }
            if (MainGrid_Control != null)
            {
                // Opening the left or top pane always slides the grid to offset 0, whatever the
                // resting offset is.
                double StartValue = 0;
                var GoMainPosAnim = new DoubleAnimation(StartValue, new Duration(new TimeSpan(0, 0, 0, 0, Invisible ? 0 : AnimationDuration))) { FillBehavior = FillBehavior.HoldEnd };
                var SetOpenPaneProperty = new DoubleAnimation(1, new Duration(new TimeSpan(0))) { FillBehavior = FillBehavior.HoldEnd };

                Storyboard.SetTarget(GoMainPosAnim, MainGrid_Control);
                Storyboard.SetTarget(SetOpenPaneProperty, this);

                if (ContentOrientation == Orientation.Horizontal)
                {
                    Storyboard.SetTargetProperty(GoMainPosAnim, new PropertyPath("(Canvas.Left)"));
                }
                else
                {
                    Storyboard.SetTargetProperty(GoMainPosAnim, new PropertyPath("(Canvas.Top)"));
                }

                Storyboard.SetTargetProperty(SetOpenPaneProperty, new PropertyPath("LeftTopContentExpended"));
                this.ExpandSB = new Storyboard();
                // Without now, the slide and the flag both wait one second, and GoBackHome can
                // still cancel them during that time.
                if (!now)
                {
                    this.ExpandSB.BeginTime = new TimeSpan(0, 0, 0, 1);
                }
                this.ExpandSB.Children.Add(GoMainPosAnim);
                this.ExpandSB.Children.Add(SetOpenPaneProperty);
                this.ExpandSB.Begin();
            }
        }
        public void AnimateBottomRightContent(bool now = false, bool Invisible = false)
        {
            // Same guard as for the left or top pane; the canvas part is also needed because the
            // target depends on its size.
            if (RightBottomContent == null || (RightBottomContent as UIElement).Visibility != Visibility.Visible) { return; }
            if (MainCanv_Control != null && MainGrid_Control != null)
            {
                double StartValue = 0;
                if (ContentOrientation == Orientation.Horizontal)
                {
                    // The right or bottom target is twice the resting offset when that offset is
                    // nonzero, and otherwise is computed from sizes alone. With a main pane of 800
                    // and a canvas of 1000, a resting offset of -750 gives -1500, and a zero
                    // offset gives -(800 - (1000 - 800)) = -600.
                    StartValue = MainGridDefautPosition != 0 ?
                    2 * MainGridDefautPosition :
                   -(CCMain_Control.ActualWidth - (MainCanv_Control.ActualWidth - CCMain_Control.ActualWidth));
                }
                else
                {
                    StartValue = MainGridDefautPosition != 0 ?
                    2 * MainGridDefautPosition :
                   -(CCMain_Control.ActualHeight - (MainCanv_Control.ActualHeight - CCMain_Control.ActualHeight));
                }
                var GoMainPosAnim = new DoubleAnimation(StartValue, new Duration(new TimeSpan(0, 0, 0, 0, Invisible ? 0 : AnimationDuration))) { FillBehavior = FillBehavior.HoldEnd };
                var SetOpenPaneProperty = new DoubleAnimation(1, new Duration(new TimeSpan(0))) { FillBehavior = FillBehavior.HoldEnd };

                Storyboard.SetTarget(GoMainPosAnim, MainGrid_Control);
                Storyboard.SetTarget(SetOpenPaneProperty, this);

                if (ContentOrientation == Orientation.Horizontal)
                {
                    Storyboard.SetTargetProperty(GoMainPosAnim, new PropertyPath("(Canvas.Left)"));
                }
                else
                {
                    Storyboard.SetTargetProperty(GoMainPosAnim, new PropertyPath("(Canvas.Top)"));
                }

                Storyboard.SetTargetProperty(SetOpenPaneProperty, new PropertyPath("RightBottomContentExpended"));
                this.ExpandSB = new Storyboard();
                if (!now)
                {
                    this.ExpandSB.BeginTime = new TimeSpan(0, 0, 0, 1);
                }
                this.ExpandSB.Children.Add(GoMainPosAnim);
                this.ExpandSB.Children.Add(SetOpenPaneProperty);
                this.ExpandSB.Begin();
            }
        }

        /// <summary>
        /// Recounts first, because UpdatePanelsPositions picks the resting offset from the new
        /// count.
        /// </summary>
        private void OnPanelsVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CheckVisibleElements();
            UpdatePanelsPositions();
        }
        private void ControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePanelsPositions();
        }
        private void MainContentClick(object sender, MouseButtonEventArgs e)
        {
            GoBackHome(false, false);
        }
        /// <summary>
        /// Entering a side pane uses the one-second delayed start.
        /// </summary>
        private void ContentLeftMouseEnter(object sender, MouseEventArgs e)
        {
            if (AutoMove)
            {
                AnimateTopLeftContent(false, false);
            }
        }
        /// <summary>
        /// A click skips the one-second delay but keeps the normal duration.
        /// </summary>
        private void ContentLeftClick(object sender, MouseButtonEventArgs e)
        {
            if (AutoMove)
            {
                AnimateTopLeftContent(true, false);
            }
        }

        /// <summary>
        /// Counts each of the three contents that is non-null and Visible; hidden or collapsed
        /// content does not count.
        /// </summary>
        private void CheckVisibleElements()
        {
            int i = 0;
            if (MainContent != null && (MainContent as UIElement).Visibility == Visibility.Visible)
            {
                i++;
            }
            if (LeftTopContent != null && (LeftTopContent as UIElement).Visibility == Visibility.Visible)
            {
                i++;
            }
            if (RightBottomContent != null && (RightBottomContent as UIElement).Visibility == Visibility.Visible)
            {
                i++;
            }
            NbVisibleElement = i;
        }

        private void ContentRightClick(object sender, MouseButtonEventArgs e)
        {
            if (AutoMove)
            {
                AnimateBottomRightContent(true, false);
            }
        }
        private void ContentRightMouseEnter(object sender, MouseEventArgs e)
        {
            if (AutoMove)
            {
                AnimateBottomRightContent(false, false);
            }
        }
        #region extendedlayout dependency properties
        private int NbVisibleElement
        {
            get { return (int)GetValue(NbVisibleElementProperty); }
            set { SetValue(NbVisibleElementProperty, value); }
        }
        public Orientation ContentOrientation
        {
            get { return (Orientation)GetValue(ContentOrientationProperty); }
            set { SetValue(ContentOrientationProperty, value); }
        }
        public double MainGridDefautPosition
        {
            get { return (double)GetValue(MainGridDefautPositionProperty); }
            set { SetValue(MainGridDefautPositionProperty, value); }
        }
        public object LeftTopContent
        {
            get { return GetValue(LeftTopContentProperty); }
            set { SetValue(LeftTopContentProperty, value); }
        }
        /// <summary>
        /// Convert.ToBoolean maps the held double to true for any nonzero value, such as the 1 set
        /// by an expand storyboard. If the conversion throws, the getter reports false. There is no
        /// setter; the storyboards and ResetToHome change the value.
        /// </summary>
        public bool LeftTopContentExpended
        {
            get
            {
                bool result = false;
                try
                {
                    result = Convert.ToBoolean(GetValue(LeftTopContentExpendedProperty));
                }
                catch (Exception)
                {
                    result = false;
                }

                return result;
            }
        }
        public object MainContent
        {
            get { return GetValue(MainContentProperty); }
            set { SetValue(MainContentProperty, value); }
        }
        public object RightBottomContent
        {
            get { return GetValue(RightBottomContentProperty); }
            set { SetValue(RightBottomContentProperty, value); }
        }
        public bool RightBottomContentExpended
        {
            get
            {
                bool result = false;
                try
                {
                    result = Convert.ToBoolean(GetValue(RightBottomContentExpendedProperty));
                }
                catch (Exception)
                {
                    result = false;
                }

                return result;
            }
        }
        public int AnimationDuration
        {
            get { return (int)GetValue(AnimationDurationProperty); }
            set { SetValue(AnimationDurationProperty, value); }
        }
        public bool AutoMove
        {
            get { return (bool)GetValue(AutoMoveProperty); }
            set { SetValue(AutoMoveProperty, value); }
        }
        /// <summary>
        /// Reads clamp the stored value to the range 0 to 30, so 45 reads as 30 and -2 reads as 0.
        /// The stored value itself is left as set.
        /// </summary>
        public double VisibilityPercentage
        {
            get {
                double result = (double)GetValue(VisibilityPercentageProperty);
                if (result < 0.0)
                {
                    result = 0.0;
                }
                if (result > 30.0)
                {
                    result = 30.0;
                }
                return result;
            }
            set { SetValue(VisibilityPercentageProperty, value); }
        }
        #endregion

        /// <summary>
        /// Leaving either side pane calls GoBackHome with its defaults, so the return starts after
        /// 250 ms and runs for AnimationDuration.
        /// </summary>
        private void ContentMouseLeave(object sender, MouseEventArgs e)
        {
            if (AutoMove)
            {
                GoBackHome();
            }
        }
    }
}
