/*
 * Runs looping opacity pulses on the sparkle shapes in the control's template. When the template
 * is applied, three named Path parts are looked up. Each part that exists fades from its current
 * opacity to zero and back, forever, at its own speed, so the sparkles drift out of step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesXaml.Controls
{
    public class AiGeneratingThrobber : Control
    {
        static AiGeneratingThrobber()
        {
        }

        public override void OnApplyTemplate()
        {
            // Template parts can only be found once the template is applied, so the animations
            // start here; a template missing a part leaves that sparkle still.
            SparkleAnimation();
        }

        private void SparkleAnimation()
        {
            //big sparkle
            var sparkle1 = GetTemplateChild("Sparkle_1") as Path;
            var sparkleViewBox1 = GetTemplateChild("SparkleViewbox_1");

            //small sparkle 1
            var sparkle2 = GetTemplateChild("Sparkle_2") as Path;
            var sparkleViewBox2 = GetTemplateChild("SparkleViewbox_2");

            //small sparkle 2
            var sparkle3 = GetTemplateChild("Sparkle_3") as Path;
            var sparkleViewBox3 = GetTemplateChild("SparkleViewbox_3");

            // These are one-way times, and auto-reverse doubles them: the big sparkle cycles every
            // 6 seconds, the small ones every 3 and 4 seconds.
            FadeAnimation(sparkle1, 3);
            FadeAnimation(sparkle2, 1.5);
            FadeAnimation(sparkle3, 2);
        }

        private void FadeAnimation(Path sparkle, double time)
        {
            // A missing template part is skipped instead of throwing.
            if (sparkle == null)
                return;

            var storyBoard = new Storyboard();
            // Capping at 30 frames per second bounds the rendering work of this endless decorative
            // loop.
            storyBoard.SetValue(Timeline.DesiredFrameRateProperty, 30);

            var StoryBoardKeyFrame = new DoubleAnimationUsingKeyFrames();
            // With a single key frame, the animation starts from the property's current value and
            // reaches 0 at the given time; for example, opacity goes from 1 to 0 over 3 seconds.
            var keyFrameDate = new LinearDoubleKeyFrame()
            {
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(time)),
                Value = 0
            };

            StoryBoardKeyFrame.KeyFrames.Add(keyFrameDate);

            Storyboard.SetTarget(StoryBoardKeyFrame, sparkle);

            Storyboard.SetTargetProperty(StoryBoardKeyFrame, new PropertyPath("(Path.Opacity)"));

            storyBoard.Children.Add(StoryBoardKeyFrame);

            // Forever together with auto-reverse makes a fade-out followed by a fade-in,
            // repeating.
            storyBoard.RepeatBehavior = RepeatBehavior.Forever;

            storyBoard.AutoReverse = true;

            storyBoard.BeginTime = TimeSpan.FromMilliseconds(0);

            // Begin without an argument applies the storyboard to the targets set on its children.
            storyBoard.Begin();
        }

        private void ResizeAnimation(Viewbox sparkle, double time)
        {
            if (sparkle == null)
                return;

            var storyBoard = new Storyboard();
            storyBoard.SetValue(Timeline.DesiredFrameRateProperty, 30);

            var StoryBoardKeyFrame = new DoubleAnimationUsingKeyFrames();

            // The size goes from MaxWidth to 80% of it at half the given time, and auto-reverse
            // brings it back; with MaxWidth 20 and time 2, it is 20 at 0s, 16 at 1s and 20 again
            // at 2s.
            var keyFrameDate1 = new LinearDoubleKeyFrame()
            {
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0)),
                Value = sparkle.MaxWidth

            };

            var keyFrameDate2 = new LinearDoubleKeyFrame()
            {
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(time / 2)),
                Value = sparkle.MaxWidth * 0.8
            };

            StoryBoardKeyFrame.KeyFrames.Add(keyFrameDate1);
            StoryBoardKeyFrame.KeyFrames.Add(keyFrameDate2);


            Storyboard.SetTarget(StoryBoardKeyFrame, sparkle);

            Storyboard.SetTargetProperty(StoryBoardKeyFrame, new PropertyPath("(Viewbox.Width)"));
            Storyboard.SetTargetProperty(StoryBoardKeyFrame, new PropertyPath("(Viewbox.Height)"));

            storyBoard.Children.Add(StoryBoardKeyFrame);

            storyBoard.RepeatBehavior = RepeatBehavior.Forever;

            storyBoard.AutoReverse = true;

            storyBoard.BeginTime = TimeSpan.FromMilliseconds(0);

            storyBoard.Begin();
        }

    }
}
