/*
 * Fades a FrameworkElement in or out when its Visibility changes. Setting AnimationType to
 * anything other than None records the element in a static table of weak references. A coerce
 * callback on Visibility, added for every FrameworkElement, catches changes on recorded elements
 * and keeps them Visible while Opacity animates. When the fade completes, the callback reapplies
 * the real value. Each entry's bool marks a fade in progress, so the reapplied value passes
 * coercion instead of starting another fade.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.CoreAnimations
{
    public class VisibilityAnimation
    {
        /// <summary>
        /// Weak references stop this static table from keeping elements alive. WeakReference
        /// compares by identity, so every lookup scans the table by Target instead of by key.
        /// </summary>
        private static readonly ConcurrentDictionary<WeakReference, bool> _hookedElements;

        /// <summary>
        /// Only None turns the behaviour off; any other value makes CoerceVisibility animate the
        /// element.
        /// </summary>
        public enum AnimationType
        {
            None,
            Fade
        }
        public static readonly DependencyProperty AnimationTypeProperty;
        public static readonly DependencyProperty AnimationDurationProperty;
        public static readonly DependencyProperty IgnoreFirstTimeProperty;

        static VisibilityAnimation()
        {
            _hookedElements = new ConcurrentDictionary<WeakReference, bool>();

            // The metadata is attached to every FrameworkElement once this class is initialised,
            // so CoerceVisibility runs for all of them and must return baseValue unchanged for
            // elements that are not recorded.
            UIElement.VisibilityProperty.AddOwner(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    Visibility.Visible,
                    VisibilityChanged,
                    CoerceVisibility));

            AnimationTypeProperty =
                DependencyProperty.RegisterAttached(
                    "AnimationType",
                    typeof(AnimationType),
                    typeof(VisibilityAnimation),
                    new FrameworkPropertyMetadata(AnimationType.None, OnAnimationTypePropertyChanged));

            // The duration is in milliseconds: the default of 200 gives a 0.2 second fade.
            AnimationDurationProperty = DependencyProperty.RegisterAttached(
                "AnimationDuration",
                typeof(int), typeof(VisibilityAnimation),
                new UIPropertyMetadata(200));

            // When true, the next intercepted Visibility change is applied without animation, and
            // the property is then reset to false.
            IgnoreFirstTimeProperty = DependencyProperty.RegisterAttached(
                "IgnoreFirstTime",
                typeof(bool), typeof(VisibilityAnimation),
                new UIPropertyMetadata(false));
        }
        public static AnimationType GetAnimationType(DependencyObject obj)
        {
            return (AnimationType)obj.GetValue(AnimationTypeProperty);
        }

        public static void SetAnimationType(DependencyObject obj, AnimationType value)
        {
            obj.SetValue(AnimationTypeProperty, value);
        }

        public static int GetAnimationDuration(DependencyObject obj)
        {
            return (int)obj.GetValue(AnimationDurationProperty);
        }

        public static void SetAnimationDuration(DependencyObject obj, int value)
        {
            obj.SetValue(AnimationDurationProperty, value);
        }
        public static bool GetIgnoreFirstTime(DependencyObject obj)
        {
            return (bool)obj.GetValue(IgnoreFirstTimeProperty);
        }
        public static void SetIgnoreFirstTime(DependencyObject obj, bool value)
        {
            obj.SetValue(IgnoreFirstTimeProperty, value);
        }

        private static void OnAnimationTypePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = dependencyObject as FrameworkElement;
            if (frameworkElement == null)
                return;

            // Removes entries for collected elements each time an element's AnimationType changes.
            CleanHookedElements();

            if (GetAnimationType(frameworkElement)
                != AnimationType.None)
            {
                HookVisibilityChanges(frameworkElement);
            }
            else
            {
                UnHookVisibilityChanges(frameworkElement);
            }
        }

        private static void HookVisibilityChanges(FrameworkElement frameworkElement)
        {
            // A new WeakReference never equals an existing key, so hooking the same element twice
            // adds a second entry.
            _hookedElements.TryAdd(new WeakReference(frameworkElement), false);
        }
        private static void UnHookVisibilityChanges(FrameworkElement frameworkElement)
        {
            // Removes only the first matching entry.
            var element = _hookedElements.Keys.FirstOrDefault(elem => elem.Target == frameworkElement);
            if (element != null)
                _hookedElements.TryRemove(element, out _);
        }

        private static void VisibilityChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
        }

        private static object CoerceVisibility(DependencyObject dependencyObject, object baseValue)
        {
            var frameworkElement = dependencyObject as FrameworkElement;
            if (frameworkElement == null)
                return baseValue;

            var targetVisibility = (Visibility)baseValue;
            // While a fade-out runs, the element's Visible is only the coerced stand-in, so a
            // Visible set then is a change that reverses the fade.
            var reversesFadeOut = targetVisibility == frameworkElement.Visibility
                && DependencyPropertyHelper.GetValueSource(frameworkElement, UIElement.VisibilityProperty).IsCoerced;
            // An unchanged value, unless it reverses a running fade-out, needs no animation.
            if (targetVisibility == frameworkElement.Visibility && !reversesFadeOut)
                return baseValue;

            var isHookedElement = IsHookedElement(frameworkElement);
            if (!isHookedElement)
                return baseValue;

            if (GetIgnoreFirstTime(frameworkElement))
            {
                SetIgnoreFirstTime(frameworkElement, false);
                return baseValue;
            }

            // Flips the running flag: true means this call is the reapplication from a finished
            // fade, so the value is accepted and the flag goes back to false. A reversed fade-out
            // keeps the flag set for the fade-in that replaces it.
            if (!reversesFadeOut && UpdateAnimationStartedFlag(frameworkElement))
                return baseValue;

            // For example, an AnimationDuration of 200 gives a Duration of 0.2 seconds.
            var Animation = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromMilliseconds(GetAnimationDuration(frameworkElement)))
            };

            Animation.Completed += (sender, eventArgs) =>
            {
                // After a fade-in the element is already Visible, so only the flag needs to flip
                // back to false.
                if (targetVisibility == Visibility.Visible)
                {
                    UpdateAnimationStartedFlag(frameworkElement);
                    return;
                }

                // Setting the binding again makes the property re-read its source. That value then
                // goes through coercion, where the set flag lets it through.
                if (BindingOperations.IsDataBound(frameworkElement, UIElement.VisibilityProperty))
                {
                    var bindingExpression = BindingOperations.GetBinding(frameworkElement, UIElement.VisibilityProperty);
                    var multiBinding = BindingOperations.GetMultiBinding(frameworkElement, UIElement.VisibilityProperty);
                    if (bindingExpression != null)
                        BindingOperations.SetBinding(frameworkElement, UIElement.VisibilityProperty, bindingExpression);
                    else if (multiBinding != null)
                        BindingOperations.SetBinding(frameworkElement, UIElement.VisibilityProperty, multiBinding);
                }
                else
                {
                    // Coerces the current value again rather than setting the hidden one, so a
                    // Visible set since then is kept.
                    frameworkElement.CoerceValue(UIElement.VisibilityProperty);
                }
            };
            // Hidden and Collapsed both fade to 0.
            if (targetVisibility == Visibility.Collapsed
                || targetVisibility == Visibility.Hidden)
            {
                // Starting from the current opacity lets a reversed fade continue smoothly, for
                // example from 0.4 back up to 1.
                Animation.From = (double)frameworkElement.GetValue(UIElement.OpacityProperty);
                Animation.To = 0;
            }
            else
            {
                Animation.From = (double)frameworkElement.GetValue(UIElement.OpacityProperty);
                Animation.To = 1;
            }
            // The default FillBehavior keeps holding Opacity at the final value, so a faded-out
            // element stays at 0 until a later fade-in animates it back to 1.
            frameworkElement.BeginAnimation(UIElement.OpacityProperty, Animation);

            // The element stays Visible for the length of the fade, whichever direction it runs.
            return Visibility.Visible;
        }

        private static bool IsHookedElement(FrameworkElement frameworkElement)
        {
            var hookedElements = from wr in _hookedElements.Keys
                                 where wr.Target == frameworkElement
                                 select wr;

            // True if any entry's weak reference still points at this element.
            var isHookedElement = hookedElements.Any();
            return isHookedElement;
        }
        private static bool UpdateAnimationStartedFlag(FrameworkElement frameworkElement)
        {
            // With an empty table nothing can match, so no flag is flipped.
            if (_hookedElements.Count == 0)
                return false;

            var hookedEntry = _hookedElements.FirstOrDefault(kvp =>
                kvp.Key.Target == frameworkElement);
            // FirstOrDefault yields the default pair (null key, false) when nothing matches. An
            // unrecorded element therefore returns false.
            if (hookedEntry.Equals(default(KeyValuePair<WeakReference, bool>)))
                return  false;

            var animationStarted = hookedEntry.Value;
            // This flips the flag and returns the old value: false gives true and returns false
            // (start animating), and true gives false and returns true (accept the value).
            _hookedElements[hookedEntry.Key] = !animationStarted;

            return animationStarted;
        }
        private static void CleanHookedElements()
        {
            // ConcurrentDictionary.Keys returns a snapshot, so removing entries inside the loop
            // does not affect the enumeration.
            foreach (var element in _hookedElements.Keys.Where(wr => !wr.IsAlive))
            {
                _hookedElements.TryRemove(element, out _);
            }
        }
    }
}
