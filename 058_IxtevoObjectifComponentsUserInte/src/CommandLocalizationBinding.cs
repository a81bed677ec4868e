/*
 * Turns a plain binding on a command source or TextBlock into a localized one. SetBinding applies
 * the given binding and watches the target property through a DependencyPropertyDescriptor, which
 * it stores in a private attached property on the target. The next change of the property fires
 * the static handler. The handler derives a key from the command's Name or the TextBlock's Text,
 * unhooks itself and replaces the binding with one on LocalizationData.Value, so later culture
 * changes refresh the text.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    internal class CommandLocalizationBinding
    {
        private BindingExpressionBase _bindingExpression;

        protected CommandLocalizationBinding(BindingExpressionBase bindingExpression, DependencyObject bindingTarget, DependencyProperty bindingTargetProperty)
        {
            _bindingExpression = bindingExpression;
            DependencyPropertyDescriptor targetPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(bindingTargetProperty, bindingTarget.GetType());
            // The descriptor reports changes for this one target instance. The handler is static,
            // so per-target state lives in the attached property set below.
            targetPropertyDescriptor.AddValueChanged(bindingTarget, BindingTarget_TargetPropertyChanged);

            bindingTarget.SetValue(CommandLocalizationDescriptor, targetPropertyDescriptor);
        }

        public static object SetBinding(DependencyObject bindingTarget, DependencyProperty bindingTargetProperty, Binding binding)
        {
            new CommandLocalizationBinding(BindingOperations.SetBinding(bindingTarget, bindingTargetProperty, binding), bindingTarget, bindingTargetProperty);
            // The binding is set before the constructor hooks the descriptor, so a value it
            // delivers at once does not fire the handler; only a later change does.
            return bindingTarget.GetValue(bindingTargetProperty);
        }

        private static void BindingTarget_TargetPropertyChanged(object sender, EventArgs e)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");

            if (!(sender is System.Windows.Input.ICommandSource) && !(sender is System.Windows.Controls.TextBlock))
                throw new ArgumentException(string.Format("sender type mismatch (is: {0}, expected: ICommandSource, TextBlock)", sender.GetType().Name));
            System.Windows.DependencyObject thisSender = sender as System.Windows.DependencyObject;
            string localizationKey = string.Empty;
            if (sender is System.Windows.Input.ICommandSource)
            {
                // A RoutedCommand gives its Name. Any other command is cast to ViewCommand, and
                // its Name is used as the key.
                if (((System.Windows.Input.ICommandSource)sender).Command is RoutedCommand)
                {
                    localizationKey = (((System.Windows.Input.ICommandSource)sender).Command as RoutedCommand).Name;
                }
                else
                {
                    localizationKey = (((System.Windows.Input.ICommandSource)sender).Command as Ixtevo.RiaFramework.RiaXamlView.ViewCommand).Name;
                }
            }
            else if (sender is System.Windows.Controls.TextBlock)
            {
                localizationKey = (sender as System.Windows.Controls.TextBlock).Text;
            }

            // An empty key throws, e.g. for a TextBlock whose Text is still empty.
            if (localizationKey == string.Empty)
                throw new ArgumentException(string.Format("unset localizationKey (sender is: {0})", sender.GetType().Name));

            Binding localizationDataBinding = new Binding("Value")
                {
                    Source = new LocalizationData(localizationKey),
                };

            // The descriptor must be read before the attached property is cleared. The handler
            // must be removed before the new binding is set, so the value change that binding
            // causes does not run this handler again.
            DependencyPropertyDescriptor targetPropertyDescriptor = (DependencyPropertyDescriptor)thisSender.GetValue(CommandLocalizationDescriptor);
            targetPropertyDescriptor.RemoveValueChanged(thisSender, BindingTarget_TargetPropertyChanged);
            thisSender.SetValue(CommandLocalizationDescriptor, null);
            BindingOperations.SetBinding(thisSender, targetPropertyDescriptor.DependencyProperty, localizationDataBinding);

        }

        /// <summary>
        /// It is keyed per target object, so the static handler can find which property to rebind
        /// and which descriptor to unhook.
        /// </summary>
        private static readonly DependencyProperty CommandLocalizationDescriptor = DependencyProperty.RegisterAttached("CommandLocalizationDescriptor", typeof(DependencyPropertyDescriptor), typeof(CommandLocalizationBinding));
    }
}
