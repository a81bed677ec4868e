/*
 * Adds an opacity DoubleAnimation to a storyboard the caller supplies, targets it at the element's
 * Opacity, and can run a callback when it completes. Neither method starts the storyboard, so the
 * caller must begin it after the children have been added.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.CoreAnimations
{
    public class OpacityAnimations
    {
        public static void AnimateOpacity(Storyboard storyboard, DependencyObject dependencyObject, TimeSpan delay, TimeSpan duration, double sourceOpacity, double targetOpacity, int repeatCycles, Action completedAction)
        {
            // The explicit From makes each cycle restart at sourceOpacity, and BeginTime delays
            // the start relative to the storyboard's own start.
            var animation = new DoubleAnimation(sourceOpacity, targetOpacity, duration)
            {
                RepeatBehavior = new RepeatBehavior(repeatCycles),
                AutoReverse = false,
                BeginTime = delay,
            };

            storyboard.Children.Add(animation);
            Storyboard.SetTargetProperty(animation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTarget(animation, dependencyObject);

            // Completed fires once the animation ends, after all of its repeat cycles have run.
            if (completedAction != null)
                animation.Completed += (o, args) =>
                {
                    completedAction();
                };
        }

        public static void AnimateOpacity(Storyboard storyboard, DependencyObject dependencyObject, TimeSpan duration, double targetOpacity, Action completedAction)
        {
            // No From is given, so the animation starts from the element's current opacity and
            // does not jump when it starts.
            var animation = new DoubleAnimation(targetOpacity, duration)
            {
                AutoReverse = false,
            };

            storyboard.Children.Add(animation);
            Storyboard.SetTargetProperty(animation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTarget(animation, dependencyObject);

            if (completedAction != null)
                animation.Completed += (o, args) =>
                {
                    completedAction();
                };
        }
    }
}
