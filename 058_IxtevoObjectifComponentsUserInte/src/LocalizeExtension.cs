/*
 * XAML markup extension that localizes a property from a fixed key or from a bound command or
 * text. With a target object and property, a key yields a binding on a new LocalizationData, which
 * follows culture changes. With no key but a Path and a DependencyObject target, the decorated
 * binding goes to CommandLocalizationBinding, which later swaps it for a localized one. Without a
 * resolvable target, the key is localized once and returned as a plain value, or null when no key
 * is set.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    public class LocalizeExtension : BindingDecoratorBase
    {
        public LocalizeExtension()
        {
        }

        public LocalizeExtension(string localizationKey)
            : this()
        {
            this.LocalizationKey = localizationKey;
        }

        public LocalizeExtension(PropertyPath path)
            : this()
        {
            this.Path = path;
        }

        [ConstructorArgument("localizationKey")]
        public string LocalizationKey { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            object targetObject;
            DependencyProperty targetProperty;
            if (TryGetTargetItems(serviceProvider, out targetObject, out targetProperty))
            {
                if (this.LocalizationKey != null)
                {
                    return new Binding("Value")
                    {
                        Source = new LocalizationData(this.LocalizationKey),
                    }.ProvideValue(serviceProvider);
                }

                var dependencyObject = targetObject as DependencyObject;
                if (this.Path != null && dependencyObject != null)
                {
                    CommandLocalizationBinding.SetBinding(dependencyObject, targetProperty, this.Binding);
                    return this.Binding.ProvideValue(serviceProvider);
                }
            }
            else
            {
                if (LocalizationKey == null)
                    return null;

                return new LocalizationData(this.LocalizationKey).Value;
            }

            return this;
        }
    }
}
