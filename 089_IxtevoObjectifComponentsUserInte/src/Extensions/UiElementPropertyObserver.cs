/*
 * Watches chosen dependency properties of one element and raises a routed event on another when
 * any of them changes. The configuration is a set of attached properties on a host element: the
 * observed element, the observing element, a comma-separated list of property names, a
 * routed-event args instance and an optional delay in milliseconds. Each change of these calls
 * Observe, which hooks a DependencyPropertyDescriptor value-changed handler per named property and
 * keeps the handlers in a private per-host dictionary so they can be unhooked. A change then runs
 * OnObservedPropertyChanged, which raises the stored args on the observing element at once or
 * after the delay.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    public class UiElementPropertyObserver : DependencyObject
    {
        public static readonly DependencyProperty ObservedElementProperty = DependencyProperty.RegisterAttached("ObservedElement",
          typeof(UIElement), typeof(UiElementPropertyObserver), new PropertyMetadata(null, OnObservedElementChanged));

        public static readonly DependencyProperty ObservingElementProperty = DependencyProperty.RegisterAttached("ObservingElement",
          typeof(UIElement), typeof(UiElementPropertyObserver), new PropertyMetadata(null, OnObservingElementChanged));

        /// <summary>
        /// Names are trimmed, and a name with no dependency property on the observed element's type
        /// is skipped.
        /// </summary>
        public static readonly DependencyProperty PropertiesToObserveProperty = DependencyProperty.RegisterAttached("PropertiesToObserve",
          typeof(string), typeof(UiElementPropertyObserver), new PropertyMetadata(string.Empty, OnPropertiesToObserveChanged));

        /// <summary>
        /// Holds the previous PropertiesToObserve value so Observe can unhook names dropped from
        /// the list.
        /// </summary>
        private static readonly DependencyProperty OldPropertiesToObserveProperty = DependencyProperty.RegisterAttached("OldPropertiesToObserve",
            typeof(string), typeof(UiElementPropertyObserver), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Its RoutedEvent decides which event is raised, and the same instance is reused for every
        /// notification.
        /// </summary>
        public static readonly DependencyProperty PropertyChangedEventToRaiseProperty = DependencyProperty.RegisterAttached("PropertyChangedEventToRaise",
          typeof(RoutedEventArgs), typeof(UiElementPropertyObserver), new PropertyMetadata(null, OnPropertyChangedEventToRaiseChanged));

        /// <summary>
        /// Delay in milliseconds; zero or less raises synchronously inside the property change.
        /// </summary>
        public static readonly DependencyProperty NotificationDelayProperty = DependencyProperty.RegisterAttached("NotificationDelay",
          typeof(double), typeof(UiElementPropertyObserver), new PropertyMetadata(0.0));

        /// <summary>
        /// Per host, property name mapped to the handler hooked on the observed element, so
        /// handlers can be removed and none is hooked twice.
        /// </summary>
        private static readonly DependencyProperty ObservedPropertyHandlersProperty = DependencyProperty.RegisterAttached("ObservedPropertyHandlers",
            typeof(Dictionary<string, EventHandler>), typeof(UiElementPropertyObserver), new PropertyMetadata(null));

        /// <summary>
        /// These read and write the attached values on this observer instance itself.
        /// </summary>
        protected UIElement ObservedElement { get => GetObservedElement(this); set => SetObservedElement(this, value); }
        protected UIElement ObservingElement { get => GetObservingElement(this); set => SetObservingElement(this, value); }
        protected string OldPropertiesToObserve { get => GetOldPropertiesToObserve(this); set => SetOldPropertiesToObserve(this, value); }
        protected string PropertiesToObserve { get => GetPropertiesToObserve(this); set => SetPropertiesToObserve(this, value); }
        protected ObservedPropertyChangedEventArgs PropertyChangedEvent
        {
            get => GetPropertyChangedEventToRaise(this) as ObservedPropertyChangedEventArgs;
            set => SetPropertyChangedEventToRaise(this, value);
        }

        public static UIElement GetObservedElement(DependencyObject obj) => (UIElement)obj.GetValue(ObservedElementProperty);
        public static void SetObservedElement(DependencyObject obj, UIElement value) => obj.SetValue(ObservedElementProperty, value);
        public static UIElement GetObservingElement(DependencyObject obj) => (UIElement)obj.GetValue(ObservingElementProperty);
        public static void SetObservingElement(DependencyObject obj, UIElement value) => obj.SetValue(ObservingElementProperty, value);

        public static string GetPropertiesToObserve(DependencyObject obj) => (string)obj.GetValue(PropertiesToObserveProperty);
        public static void SetPropertiesToObserve(DependencyObject obj, string value) => obj.SetValue(PropertiesToObserveProperty, value);
        private static string GetOldPropertiesToObserve(DependencyObject obj) => (string)obj.GetValue(OldPropertiesToObserveProperty);
        private static void SetOldPropertiesToObserve(DependencyObject obj, string value) => obj.SetValue(OldPropertiesToObserveProperty, value);

        public static RoutedEventArgs GetPropertyChangedEventToRaise(DependencyObject obj) => (RoutedEventArgs)obj.GetValue(PropertyChangedEventToRaiseProperty);
        public static void SetPropertyChangedEventToRaise(DependencyObject obj, RoutedEventArgs value) => obj.SetValue(PropertyChangedEventToRaiseProperty, value);

        public static double GetNotificationDelay(DependencyObject obj) => (double)obj.GetValue(NotificationDelayProperty);
        public static void SetNotificationDelay(DependencyObject obj, double value) => obj.SetValue(NotificationDelayProperty, value);

        private static void OnObservedElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIElement uiElement) return;
            // Handlers are removed from the previously observed element, looked up by that
            // element's own type, before Observe hooks the new one.
            if (e.OldValue is UIElement oldElement && uiElement.GetValue(ObservedPropertyHandlersProperty) is Dictionary<string, EventHandler> oldHandlers)
            {
                Type oldType = oldElement.GetType();
                foreach (var pair in oldHandlers)
                    DependencyPropertyDescriptor.FromName(pair.Key, oldType, oldType)?.RemoveValueChanged(oldElement, pair.Value);
                oldHandlers.Clear();
            }
            Observe(uiElement);
        }

        private static void OnObservingElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIElement uiElement) return;
            Observe(uiElement);
        }

        private static void OnPropertiesToObserveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIElement uiElement) return;
            // Stored before Observe runs so it can unhook the names of the previous list.
            SetOldPropertiesToObserve(uiElement, e.OldValue as string);
            Observe(uiElement);
        }

        private static void OnPropertyChangedEventToRaiseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIElement uiElement) return;
            Observe(uiElement);
        }

        // Observe the configured properties of the observed element for changes. When a change occurs,
        // the name of the changed property is set in the event attached in PropertyChangedEventToRaiseProperty
        // and this event is raised on the observing element, after the delay time (NotificationDelay) if one is set.
        private static void Observe(UIElement uiElement)
        {
            if (uiElement is null) return;

            UIElement observingElement = GetObservingElement(uiElement);
            UIElement observedElement = GetObservedElement(uiElement);
            string oldPropertiesToObserve = GetOldPropertiesToObserve(uiElement);
            string properties = GetPropertiesToObserve(uiElement);

            // Until both elements are set nothing is hooked; every callback calls Observe again,
            // so the order in which the attached properties are set does not matter.
            if (observingElement is null || observedElement is null) return;

            Type type = observedElement.GetType();

            // The dictionary is created on first use and stored on the host.
            var handlers = uiElement.GetValue(ObservedPropertyHandlersProperty) as Dictionary<string, EventHandler>;
            if (handlers is null)
            {
                handlers = new Dictionary<string, EventHandler>();
                uiElement.SetValue(ObservedPropertyHandlersProperty, handlers);
            }

            // Each call re-runs this removal for the old list, which only affects names still
            // present in the dictionary.
            if (!string.IsNullOrEmpty(oldPropertiesToObserve))
                foreach (var property in oldPropertiesToObserve.Split(Convert.ToChar(",")))
                {
                    var propertyDescriptor = DependencyPropertyDescriptor.FromName(property.Trim(), type, type);
                    if (propertyDescriptor != null && handlers.TryGetValue(propertyDescriptor.Name, out EventHandler oldHandler))
                    {
                        propertyDescriptor.RemoveValueChanged(observedElement, oldHandler);
                        handlers.Remove(propertyDescriptor.Name);
                    }
                }

            if (!string.IsNullOrEmpty(properties))
                foreach (var property in properties.Split(Convert.ToChar(",")))
                {
                    var propertyDescriptor = DependencyPropertyDescriptor.FromName(property.Trim(), type, type);
                    if (propertyDescriptor is null) continue;
                    // Replacing an existing handler keeps one per property, since Observe runs
                    // again on every configuration change.
                    if (handlers.TryGetValue(propertyDescriptor.Name, out EventHandler existingHandler))
                        propertyDescriptor.RemoveValueChanged(observedElement, existingHandler);
                    // The handler closes over the host, which becomes the sender; the args it
                    // builds carry only the property name and no routed event.
                    EventHandler newHandler = (sender, args) => { OnObservedPropertyChanged(uiElement, new ObservedPropertyChangedEventArgs(null, propertyDescriptor.Name)); };
                    handlers[propertyDescriptor.Name] = newHandler;
                    propertyDescriptor.AddValueChanged(observedElement, newHandler);
                }
        }

        private static void OnObservedPropertyChanged(object sender, ObservedPropertyChangedEventArgs eventArgs)
        {
            if (sender is not UIElement uiElement) return;
            if (GetPropertyChangedEventToRaise(uiElement) is null) return;

            double delay = uiElement.GetValue(NotificationDelayProperty) is double
               ? (double)uiElement.GetValue(NotificationDelayProperty) : 0.0;

            // With a delay of 250, each change starts its own 250 ms timer, so three changes
            // within that time raise three events, not one.
            if (delay <= 0d)
                RaiseAttachedEvent(uiElement, eventArgs);
            else
                DelayedExecute(RaiseAttachedEvent, uiElement, eventArgs, TimeSpan.FromMilliseconds(delay));
        }

        private static void RaiseAttachedEvent(UIElement uiElement, ObservedPropertyChangedEventArgs eventArgs)
        {
            // The stored args and the observing element are read at raise time; ChangedProperty is
            // overwritten with this change's name, and a delayed event goes to the current
            // observing element.
            ObservedPropertyChangedEventArgs remainingEventArgs = GetPropertyChangedEventToRaise(uiElement) as ObservedPropertyChangedEventArgs;
            remainingEventArgs.ChangedProperty = eventArgs.ChangedProperty;
            GetObservingElement(uiElement).RaiseEvent(remainingEventArgs);
        }

        /// <summary>
        /// Runs the action once after the delay on the calling thread's dispatcher: the tick
        /// handler stops the timer and unhooks itself.
        /// </summary>
        public static void DelayedExecute(Action<UIElement, ObservedPropertyChangedEventArgs> action, UIElement uiElement, ObservedPropertyChangedEventArgs eventArgs, TimeSpan delay)
        {
            var timer = new DispatcherTimer();
            EventHandler handler = null;
            handler = (s, e) =>
            {
                timer.Stop();
                action(uiElement, eventArgs);
                timer.Tick -= handler;
            };
            timer.Tick += handler;
            timer.Interval = delay;
            timer.Start();
        }
    }
}
