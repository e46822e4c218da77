/*
 * Displays a banner with a permanent text and a scrolling text, and rebuilds one repeating
 * Storyboard whenever PermanentText, ScrollingText or ScrollingSpeed changes or the control is
 * resized. When both texts are set, the storyboard cross-fades from the permanent text to the
 * scrolling one and back. When the scrolling text is wider than the control, the storyboard also
 * slides it left by the overflow width that MeasureString yields. Each storyboard is begun as
 * controllable on this control, so the next rebuild can stop it before replacing it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace AssistantBiblioCCAMLib.UserControls {
    /// <summary>
    /// Logique d'interaction pour UCAutoScrollingBanner.xaml
    /// </summary>
    public partial class UCAutoScrollingBanner : UserControl {
        /// <summary>
        /// All three properties share DependencyPropertyChangedCallback, so any change triggers a
        /// full rebuild; AffectsParentMeasure and AffectsRender also invalidate the parent's layout
        /// and this control's rendering.
        /// </summary>
        public static readonly DependencyProperty PermanentTextProperty =
            DependencyProperty.Register("PermanentText", typeof(string), typeof(UCAutoScrollingBanner),
                new FrameworkPropertyMetadata(string.Empty,
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    new PropertyChangedCallback(DependencyPropertyChangedCallback)));

        public static readonly DependencyProperty ScrollingTextProperty =
            DependencyProperty.Register("ScrollingText", typeof(string), typeof(UCAutoScrollingBanner),
                new FrameworkPropertyMetadata(string.Empty,
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    new PropertyChangedCallback(DependencyPropertyChangedCallback)));

        /// <summary>
        /// Becomes the storyboard's SpeedRatio, but only when the scrolling text overflows. A value
        /// of 2, for example, plays the 15 s cycle in 7.5 s.
        /// </summary>
        public static readonly DependencyProperty ScrollingSpeedProperty =
            DependencyProperty.Register("ScrollingSpeed", typeof(double), typeof(UCAutoScrollingBanner),
                new FrameworkPropertyMetadata((double)1,
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    new PropertyChangedCallback(DependencyPropertyChangedCallback)));


        public UCAutoScrollingBanner() {
            this.InitializeComponent();
            // The overflow distance depends on ActualWidth, so a resize must recompute it.
            this.SizeChanged += (o, e) => this.UpdateScrollingStoryboard();
        }

        /// <summary>
        /// The storyboard begun last, kept so the next rebuild can check its state and stop it.
        /// </summary>
        private Storyboard ScrollingSB {
            get; set;
        }

        /// <summary>
        /// Recomputed at each rebuild from whether the matching text is non-empty.
        /// </summary>
        private bool AnimatePermanentText {
            get; set;
        } = true;

        private bool AnimateScrollingText {
            get; set;
        } = true;


        private void UpdateScrollingStoryboard() {
            try {
                this.AnimatePermanentText = !string.IsNullOrEmpty(this.PermanentText);
                this.AnimateScrollingText = !string.IsNullOrEmpty(this.ScrollingText);

                // Stopping the previous storyboard on this control removes its animated values
                // before the new one takes over. GetCurrentState and Stop act on it only because
                // Begin below passes isControllable true.
                if (this.ScrollingSB != null && this.ScrollingSB.GetCurrentState(this) == ClockState.Active) {
                    this.ScrollingSB.Stop(this);
                }

                // With an empty ScrollingText no new storyboard is built, so after the stop above
                // both texts keep their non-animated values.
                if (this.AnimateScrollingText) {
                    this.ScrollingSB = new Storyboard();
                    this.ScrollingSB.RepeatBehavior = RepeatBehavior.Forever;

                    // Ordre d'animation permanent vers défilant
                    // * Durée d'affichage être en mode permanent - pause
                    // * Durée de transition du mode permanent vers le mode défilant
                    // * Durée d'affichage en mode défilant (au moins un cycle complet ) - pause
                    // * Durée de transitions du mode défilant vers le mode pérmanent
                    var containerWidth = this.ActualWidth;
                    // The single-line width of the scrolling text in device-independent pixels,
                    // compared below with ActualWidth.
                    var msMeasuredScrollableWidth = MeasureString(this.ScrollingText, this.PART_ScrollingText);

                    var msPermanentTextDuration = TimeSpan.FromSeconds(8);
                    var msPermanentToScrollingTransitionDuration = TimeSpan.FromSeconds(1);
                    var msPermanentTextPause = TimeSpan.FromSeconds(2);

                    var msScrollingTextDuration = TimeSpan.FromSeconds(8);
                    var msScrollingToPermanentTransitionDuration = TimeSpan.FromSeconds(1);
                    var msScrollingTextPause = TimeSpan.FromSeconds(2);

                    // Timeline in seconds: the permanent text is shown 0–2, fades to the scrolling
                    // text 2–3, the slide runs 3–11, the scrolling text is held 11–13, it fades
                    // back 13–14, and the slide's last frame is held until 15.
                    // tsScrollingStartTransition equals tsPermanentEndTransition (3 s) because the
                    // start point is 0.
                    var tsPermanentStartTransition = TimeSpan.FromSeconds(0);
                    var tsPermanentPause = tsPermanentStartTransition + msPermanentTextPause;
                    var tsPermanentEndTransition = tsPermanentPause + msPermanentToScrollingTransitionDuration;
                    var tsScrollingStartTransition = tsPermanentStartTransition + tsPermanentEndTransition;

                    var tsScrollingDuration = tsScrollingStartTransition + msScrollingTextDuration;
                    var tsScrollingPause = tsScrollingDuration + msScrollingTextPause;
                    var tsScrollingEndTransition = tsScrollingPause + msScrollingToPermanentTransitionDuration;

                    // The extra second makes the slide animation end at 15 s, one second after the
                    // fade back. This sets the storyboard's cycle to 15 s whenever the slide is
                    // present.
                    var tsPermanentReplayDelay = tsScrollingEndTransition.Add(TimeSpan.FromSeconds(1));

                    // When the text fits, no slide is added, and only the cross-fade plays, if
                    // there is one.
                    var willScroll = containerWidth < msMeasuredScrollableWidth;

                    // Pour le défilement
                    // http://stackoverflow.com/questions/7915045/setting-speedratio-for-timeline-in-keyframeanimation
                    var amountOfTextToScroll = msMeasuredScrollableWidth - containerWidth;

                    var refreshRate = 190;
                    // Pixels slid per second over the 8 s slide. For example, a 700 px text in a
                    // 300 px banner overflows by 400 px, which gives 50.
                    var AmountOfTextScrolledByKeyFrame = Math.Round(amountOfTextToScroll / msScrollingTextDuration.TotalSeconds);

                    if (AmountOfTextScrolledByKeyFrame > refreshRate) {
                        msScrollingTextDuration.Add(TimeSpan.FromMilliseconds(200 * (AmountOfTextScrolledByKeyFrame - refreshRate)));
                    }

                    // The cross-fade needs both texts; with PermanentText empty, the scrolling
                    // text gets no opacity animation.
                    if (this.AnimatePermanentText && this.AnimateScrollingText) {
                        // The scrolling text stays hidden while the storyboard is built and is
                        // made visible again after Begin, by which time the storyboard drives its
                        // opacity from 0.
                        this.PART_ScrollingText.Visibility = Visibility.Hidden;

                        // Permanent text opacity is 1 until 2 s, 0 by 3 s, 0 until 13 s, and 1
                        // again at 14 s. An EasingDoubleKeyFrame with no easing function
                        // interpolates linearly between frames.
                        var textOpacityAnim = new DoubleAnimationUsingKeyFrames();

                        textOpacityAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsPermanentStartTransition),
                                Value = 1
                            }
                        );
                        textOpacityAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsPermanentPause),
                                Value = 1
                            }
                        );
                        textOpacityAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsPermanentEndTransition),
                                Value = 0
                            }
                        );
                        textOpacityAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsScrollingPause),
                                Value = 0
                            }
                        );
                        textOpacityAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsScrollingEndTransition),
                                Value = 1
                            }
                        );
                        Storyboard.SetTargetProperty(textOpacityAnim, new PropertyPath(TextBlock.OpacityProperty));
                        // The target name is resolved against this control's name scope when
                        // Begin(this) runs.
                        Storyboard.SetTargetName(textOpacityAnim, this.PART_PermanentText.Name);
                        this.ScrollingSB.Children.Add(textOpacityAnim);


                        // This mirrors the permanent text's fade exactly, so at every keyframe one
                        // text is opaque while the other is transparent.
                        var scrollingTextOpacityAnim = new DoubleAnimationUsingKeyFrames();

                        scrollingTextOpacityAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsPermanentStartTransition),
                                Value = 0
                            }
                        );
                        scrollingTextOpacityAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsPermanentPause),
                                Value = 0
                            }
                        );
                        scrollingTextOpacityAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsPermanentEndTransition),
                                Value = 1
                            }
                        );

                        scrollingTextOpacityAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsScrollingPause),
                                Value = 1
                            }
                        );
                        scrollingTextOpacityAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsScrollingEndTransition),
                                Value = 0
                            }
                        );
                        Storyboard.SetTargetProperty(scrollingTextOpacityAnim, new PropertyPath(TextBlock.OpacityProperty));
                        Storyboard.SetTargetName(scrollingTextOpacityAnim, this.PART_ScrollingText.Name);
                        this.ScrollingSB.Children.Add(scrollingTextOpacityAnim);
                    }


                    if (this.AnimateScrollingText && willScroll) {
                        var textPosAnim = new DoubleAnimationUsingKeyFrames();

                        // SpeedRatio is set on the whole storyboard, so the slide stays in step
                        // with the opacity fades.
                        this.ScrollingSB.SpeedRatio = this.ScrollingSpeed;

                        // X stays 0 through the permanent phase and the fade-in, reaches -overflow
                        // at 11 s, and is held until 15 s. With a 400 px overflow that is 50 px
                        // per second before SpeedRatio is applied.
                        textPosAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0)),
                                Value = 0
                            }
                        );
                        textPosAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsScrollingStartTransition),
                                Value = 0
                            }
                        );
                        textPosAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsScrollingDuration),
                                Value = -amountOfTextToScroll
                            }
                        );

                        // When the cycle restarts, X jumps back to 0; if the cross-fade is
                        // present, the scrolling text's opacity is 0 at that instant.
                        textPosAnim.KeyFrames.Add(
                            new EasingDoubleKeyFrame() {
                                KeyTime = KeyTime.FromTimeSpan(tsPermanentReplayDelay),
                                Value = -amountOfTextToScroll
                            }
                        );

                        // This path resolves only if PART_ScrollingText has a TranslateTransform
                        // as its RenderTransform.
                        Storyboard.SetTargetProperty(textPosAnim, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
                        Storyboard.SetTargetName(textPosAnim, this.PART_ScrollingText.Name);
                        this.ScrollingSB.Children.Add(textPosAnim);
                    }

                    // SnapshotAndReplace takes over from the current animated values, and
                    // isControllable true is what lets a later rebuild stop this storyboard.
                    this.ScrollingSB.Begin(this, HandoffBehavior.SnapshotAndReplace, true);

                    this.PART_ScrollingText.Visibility = Visibility.Visible;
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Lays the text out on a single line with the TextBlock's typeface and font size in the
        /// current culture, and returns its width. The brush does not affect the measurement.
        /// </summary>
        private double MeasureString(string candidate, TextBlock container) {

            var typeFace = new Typeface(container.FontFamily,
                                        container.FontStyle,
                                        container.FontWeight,
                                        container.FontStretch);

            var formattedText = new FormattedText(candidate,
                                                CultureInfo.CurrentCulture,
                                                FlowDirection.LeftToRight,
                                                typeFace,
                                                container.FontSize,
                                                Brushes.Black,
                                                new NumberSubstitution(),
                                                TextFormattingMode.Display);

            return formattedText.Width;
        }

        /// <summary>
        /// This static callback is shared by the three properties and forwards to the instance, so
        /// each change runs UpdateScrollingStoryboard.
        /// </summary>
        private static void DependencyPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d != null && d is UCAutoScrollingBanner currentControl) {
                currentControl.OnDependencyPropertyChanged();
            }
        }

        private void OnDependencyPropertyChanged() {
            this.UpdateScrollingStoryboard();
        }

        public string PermanentText {
            get { return (string)GetValue(PermanentTextProperty); }
            set { SetValue(PermanentTextProperty, value); }
        }
        public string ScrollingText {
            get { return (string)GetValue(ScrollingTextProperty); }
            set { SetValue(ScrollingTextProperty, value); }
        }

        public double ScrollingSpeed {
            get { return (double)GetValue(ScrollingSpeedProperty); }
            set { SetValue(ScrollingSpeedProperty, value); }
        }
    }
}
