/*
 * A TextBlock that animates text changes. When a binding pushes new text, the old text is shown
 * again and an out storyboard plays; only once that finishes is the new text set and an in
 * storyboard played. The Loaded handler builds both storyboards from PulseType and the two
 * duration properties, and places a ScaleTransform and a TranslateTransform on the block for them
 * to drive. Updated and the out storyboard's Completed handler pass text through the shared
 * _oldValue and _newValue fields. PulseType and the durations are read at load, so later changes
 * take effect only after another Loaded event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    /// Description de base pour PulsingTextBlock.
    /// </summary>
    public class PulsingTextBlock : TextBlock
    {
        public Duration AnimationDuration { get; set; }

        public PulseAnimation PulseType
        {
            get { return (PulseAnimation)GetValue(PulseTypeProperty); }
            set { SetValue(PulseTypeProperty, value); }
        }

        public TimeSpan FadeInDuration
        {
            get { return (TimeSpan)GetValue(FadeInDurationProperty); }
            set { SetValue(FadeInDurationProperty, value); }
        }

        public TimeSpan FadeOutDuration
        {
            get { return (TimeSpan)GetValue(FadeOutDurationProperty); }
            set { SetValue(FadeOutDurationProperty, value); }
        }

        public EasingFunction EasingType
        {
            get { return (EasingFunction)GetValue(EasingTypeProperty); }
            set { SetValue(EasingTypeProperty, value); }
        }

        /// <summary>
        /// _newValue holds the text waiting for the out animation to finish. _oldValue holds the
        /// text currently shown and stays null until the first binding update.
        /// </summary>
        private string _oldValue;
        private string _newValue;
        private PulseAnimation _pulseType;
        private EasingFunction _easingType;

        /// <summary>
        /// Both are rebuilt on each Loaded event. Updated plays _animationOut, whose Completed
        /// handler plays _animationIn.
        /// </summary>
        private Storyboard _animationOut;
        private Storyboard _animationIn;
        public static readonly DependencyProperty PulseTypeProperty = DependencyProperty.Register("PulseType", typeof(PulseAnimation), typeof(PulsingTextBlock), new PropertyMetadata(PulseAnimation.Fade));
        /// <summary>
        /// Each duration sets the length of every animation in its storyboard, except that an
        /// auto-reversing scale runs twice as long.
        /// </summary>
        public static readonly DependencyProperty FadeInDurationProperty = DependencyProperty.Register("FadeInDuration", typeof(TimeSpan), typeof(PulsingTextBlock), new PropertyMetadata(new TimeSpan(0, 0, 1)));
        public static readonly DependencyProperty FadeOutDurationProperty = DependencyProperty.Register("FadeOutDuration", typeof(TimeSpan), typeof(PulsingTextBlock), new PropertyMetadata(new TimeSpan(0, 0, 1)));
        public static readonly DependencyProperty EasingTypeProperty = DependencyProperty.Register("EasingType", typeof(EasingFunction), typeof(PulsingTextBlock), new PropertyMetadata(null));

        public PulsingTextBlock()
        {
            this.Loaded += new RoutedEventHandler(PulsingTextBlockLoaded);
        }

        /// <summary>
        /// Builds both storyboards once per load. A second Loaded event builds new storyboards, and
        /// Updated stays registered once.
        /// </summary>
        private void PulsingTextBlockLoaded(object sender, RoutedEventArgs e)
        {
            var pulsingTextBlock = sender as PulsingTextBlock;
            if (pulsingTextBlock == null)
            {
                return;
            }

            _animationIn = new Storyboard();
            _animationOut = new Storyboard();

            // The order in the group matters: animateScale targets Children[0] as the
            // ScaleTransform, and animatePosition targets Children[1] as the TranslateTransform.
            var group = new TransformGroup();

            var st = new ScaleTransform(1, 1);
            var tt = new TranslateTransform(0, 0);

            group.Children.Add(st);
            group.Children.Add(tt);

            // An origin of 0.5,0.5 makes scaling grow and shrink about the centre of the text
            // rather than its top-left corner.
            pulsingTextBlock.RenderTransformOrigin = new Point(0.5, 0.5);
            pulsingTextBlock.RenderTransform = group;

            _pulseType = (PulseAnimation)pulsingTextBlock.GetValue(PulseTypeProperty);
            _easingType = (EasingFunction)pulsingTextBlock.GetValue(EasingTypeProperty);

            // A PulseAnimation value not listed here adds no animations, leaving both storyboards
            // empty.
            switch (_pulseType)
            {
                case PulseAnimation.Fade:
                    animateOpacity(_animationIn, pulsingTextBlock, FadeInDurationProperty, 0, 1);
                    animateOpacity(_animationOut, pulsingTextBlock, FadeOutDurationProperty, 1, 0);

                    break;
                // With Pulse, the auto-reversing scale runs from 1 to 1.2 and back, so the out
                // storyboard lasts twice FadeOutDuration. With the one-second default, opacity
                // reaches 0 after one second but the new text appears only after two.
                case PulseAnimation.Pulse:
                    animateOpacity(_animationIn, pulsingTextBlock, FadeInDurationProperty, 0, 1);
                    animateOpacity(_animationOut, pulsingTextBlock, FadeOutDurationProperty, 1, 0);
                    animateScale(_animationOut, pulsingTextBlock, FadeOutDurationProperty, 1, 1.2, true);

                    break;
                // ShrinkAndGrow leaves opacity alone: it scales from 0 to 1 on the way in and from
                // 1 to 0 on the way out, so the text vanishes by size only.
                case PulseAnimation.ShrinkAndGrow:
                    animateScale(_animationIn, pulsingTextBlock, FadeInDurationProperty, 0, 1, false);
                    animateScale(_animationOut, pulsingTextBlock, FadeOutDurationProperty, 1, 0, false);

                    break;
                // OverGrow fades out while scaling to five times its size, then fades in while
                // growing from 0 to 1.
                case PulseAnimation.OverGrow:
                    animateOpacity(_animationIn, pulsingTextBlock, FadeInDurationProperty, 0, 1);
                    animateScale(_animationIn, pulsingTextBlock, FadeInDurationProperty, 0, 1, false);
                    animateOpacity(_animationOut, pulsingTextBlock, FadeOutDurationProperty, 1, 0);
                    animateScale(_animationOut, pulsingTextBlock, FadeOutDurationProperty, 1, 5, false);

                    break;
                // Positive Y points down in WPF, so UpUp rises from 50 below into place and leaves
                // 50 upward. The other directional cases differ only in the signs and axis of
                // these offsets, and the horizontal ones use 150.
                case PulseAnimation.UpUp:
                    animateOpacity(_animationIn, pulsingTextBlock, FadeInDurationProperty, 0, 1);
                    animatePosition(_animationIn, pulsingTextBlock, FadeInDurationProperty, new Point(0, 50), new Point(0, 0), false);

                    animateOpacity(_animationOut, pulsingTextBlock, FadeOutDurationProperty, 1, 0);
                    animatePosition(_animationOut, pulsingTextBlock, FadeOutDurationProperty, new Point(0, 0), new Point(0, -50), false);

                    break;
                case PulseAnimation.DownDown:
                    animateOpacity(_animationIn, pulsingTextBlock, FadeInDurationProperty, 0, 1);
                    animatePosition(_animationIn, pulsingTextBlock, FadeInDurationProperty, new Point(0, -50), new Point(0, 0), false);

                    animateOpacity(_animationOut, pulsingTextBlock, FadeOutDurationProperty, 1, 0);
                    animatePosition(_animationOut, pulsingTextBlock, FadeOutDurationProperty, new Point(0, 0), new Point(0, 50), false);

                    break;
                case PulseAnimation.DownUp:
                    animateOpacity(_animationIn, pulsingTextBlock, FadeInDurationProperty, 0, 1);
                    animatePosition(_animationIn, pulsingTextBlock, FadeInDurationProperty, new Point(0, -50), new Point(0, 0), false);

                    animateOpacity(_animationOut, pulsingTextBlock, FadeOutDurationProperty, 1, 0);
                    animatePosition(_animationOut, pulsingTextBlock, FadeOutDurationProperty, new Point(0, 0), new Point(0, -50), false);

                    break;
                case PulseAnimation.UpDown:
                    animateOpacity(_animationIn, pulsingTextBlock, FadeInDurationProperty, 0, 1);
                    animatePosition(_animationIn, pulsingTextBlock, FadeInDurationProperty, new Point(0, 50), new Point(0, 0), false);

                    animateOpacity(_animationOut, pulsingTextBlock, FadeOutDurationProperty, 1, 0);
                    animatePosition(_animationOut, pulsingTextBlock, FadeOutDurationProperty, new Point(0, 0), new Point(0, 50), false);

                    break;
                case PulseAnimation.RightLeft:
                    animateOpacity(_animationIn, pulsingTextBlock, FadeInDurationProperty, 0, 1);
                    animatePosition(_animationIn, pulsingTextBlock, FadeInDurationProperty, new Point(150, 0), new Point(0, 0), false);

                    animateOpacity(_animationOut, pulsingTextBlock, FadeOutDurationProperty, 1, 0);
                    animatePosition(_animationOut, pulsingTextBlock, FadeOutDurationProperty, new Point(0, 0), new Point(150, 0), false);

                    break;
                case PulseAnimation.LeftRight:
                    animateOpacity(_animationIn, pulsingTextBlock, FadeInDurationProperty, 0, 1);
                    animatePosition(_animationIn, pulsingTextBlock, FadeInDurationProperty, new Point(-150, 0), new Point(0, 0), false);

                    animateOpacity(_animationOut, pulsingTextBlock, FadeOutDurationProperty, 1, 0);
                    animatePosition(_animationOut, pulsingTextBlock, FadeOutDurationProperty, new Point(0, 0), new Point(-150, 0), false);

                    break;
            }

            // The handler is added to the storyboard just created, so each storyboard carries
            // exactly one. Copying _newValue into _oldValue makes the next update start its out
            // animation from this text. SetCurrentValue keeps the Text binding in place, whereas
            // SetValue would replace it.
            _animationOut.Completed += (sOut, eOut) => {
                pulsingTextBlock.SetCurrentValue(TextBlock.TextProperty, pulsingTextBlock._newValue);
                _oldValue = _newValue;

                pulsingTextBlock.BeginStoryboard(_animationIn);
            };

            // TargetUpdated is raised only for bindings that set NotifyOnTargetUpdated, so without
            // that flag the text changes with no animation.
            Binding.RemoveTargetUpdatedHandler(pulsingTextBlock, Updated);
            Binding.AddTargetUpdatedHandler(pulsingTextBlock, Updated);
        }

        /// <summary>
        /// Called after a binding writes Text. The new text is stashed, the previous text is put
        /// back, and the out storyboard begins. On the first update _oldValue is null, so it takes
        /// the new text, and the out animation plays on that same text before it fades back in.
        /// </summary>
        private void Updated(object sender, DataTransferEventArgs e)
        {
            var pulsingTextBlock = sender as PulsingTextBlock;
            if (pulsingTextBlock == null)
            {
                return;
            }

            var newValue = pulsingTextBlock.GetValue(TextBlock.TextProperty) as string;
            _newValue = newValue;

            if (_oldValue == null)
            {
                _oldValue = newValue;
            }

            // Putting back the old text keeps it visible while it animates out; the new text
            // appears only in the Completed handler.
            pulsingTextBlock.SetCurrentValue(TextBlock.TextProperty, pulsingTextBlock._oldValue);

            // A second update during the out animation overwrites _newValue and begins the
            // storyboard again, so only the latest text is shown.
            pulsingTextBlock.BeginStoryboard(_animationOut);
        }

        #region animatePosition

        /// <summary>
        /// Adds an X and a Y translate animation, each running from origin to target over the time
        /// held in the given duration property.
        /// </summary>
        private void animatePosition(Storyboard storyboard, PulsingTextBlock pulsingTextBlock, DependencyProperty duration,
            Point origin, Point target, bool autoreverse)
        {
            // TimeSpan.Duration returns the absolute value, so a negative setting such as -1 s
            // runs for 1 s. The result converts implicitly to a Duration.
            var xAnimation =
                new DoubleAnimation(
                    origin.X,
                    target.X,
                    ((TimeSpan)pulsingTextBlock.GetValue(duration)).Duration());

            storyboard.Children.Add(xAnimation);

            Storyboard.SetTargetProperty(xAnimation, new PropertyPath("RenderTransform.Children[1].(TranslateTransform.X)"));
            Storyboard.SetTarget(xAnimation, pulsingTextBlock);

            var yAnimation =
                new DoubleAnimation(
                    origin.Y,
                    target.Y,
                    ((TimeSpan)pulsingTextBlock.GetValue(duration)).Duration());

            yAnimation.AutoReverse = autoreverse;

            storyboard.Children.Add(yAnimation);

            Storyboard.SetTargetProperty(yAnimation, new PropertyPath("RenderTransform.Children[1].(TranslateTransform.Y)"));
            Storyboard.SetTarget(yAnimation, pulsingTextBlock);
        }

        #endregion

        #region animateScale

        /// <summary>
        /// Adds ScaleX and ScaleY animations that run together from the first value to the second,
        /// so both axes share the same scale. With autoreverse, each then returns to its start,
        /// which doubles its length.
        /// </summary>
        private void animateScale(Storyboard storyboard, PulsingTextBlock pulsingTextBlock, DependencyProperty duration,
            double scaleX, double scaleY, bool autoreverse)
        {
            var xAnimation =
                new DoubleAnimation(
                    scaleX,
                    scaleY,
                    ((TimeSpan)pulsingTextBlock.GetValue(duration)).Duration());

            xAnimation.AutoReverse =autoreverse;

            storyboard.Children.Add(xAnimation);

            Storyboard.SetTargetProperty(xAnimation, new PropertyPath("RenderTransform.Children[0].ScaleX"));
            Storyboard.SetTarget(xAnimation, pulsingTextBlock);

            var yAnimation = new DoubleAnimation(
                    scaleX,
                    scaleY,
                    ((TimeSpan)pulsingTextBlock.GetValue(duration)).Duration());

            yAnimation.AutoReverse = autoreverse;

            storyboard.Children.Add(yAnimation);

            Storyboard.SetTargetProperty(yAnimation, new PropertyPath("RenderTransform.Children[0].ScaleY"));
            Storyboard.SetTarget(yAnimation, pulsingTextBlock);
        }

        #endregion

        #region animateOpacity

        /// <summary>
        /// Animates Opacity between the two values. HoldEnd keeps the last value after the
        /// storyboard ends, so text faded to 0 stays hidden until the in storyboard raises its
        /// opacity again.
        /// </summary>
        private void animateOpacity(Storyboard storyboard, PulsingTextBlock pulsingTextBlock,
            DependencyProperty duration, double sourceOpacity, double targetOpacity)
        {
            var animation =
                new DoubleAnimation(
                    sourceOpacity,
                    targetOpacity,
                    ((TimeSpan) pulsingTextBlock.GetValue(duration)).Duration(),
                    FillBehavior.HoldEnd
                    );

            storyboard.Children.Add(animation);

            Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity"));
            Storyboard.SetTarget(animation, pulsingTextBlock);
        }

        #endregion
    }
}
