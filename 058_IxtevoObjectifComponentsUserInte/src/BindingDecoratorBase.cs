using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    /// <summary>
    /// A markup extension that wraps a <see cref="System.Windows.Data.Binding"/>, so that a derived
    /// extension can decide how the binding is applied to its target.
    /// </summary>
    public abstract class BindingDecoratorBase : MarkupExtension
    {
        private Binding binding = new Binding();

        public Binding Binding
        {
            get { return this.binding; }
            set { this.binding = value; }
        }

        public PropertyPath Path
        {
            get { return this.binding.Path; }
            set { this.binding.Path = value; }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this.binding.ProvideValue(serviceProvider);
        }

        /// <summary>
        /// Gets the object and dependency property the extension is applied to; false where the
        /// provider does not tell them (e.g. a call from code, or inside a template).
        /// </summary>
        protected virtual bool TryGetTargetItems(IServiceProvider provider, out object target, out DependencyProperty targetProperty)
        {
            target = null;
            targetProperty = null;
            var provideValueTarget = provider == null ? null : provider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (provideValueTarget == null)
                return false;

            target = provideValueTarget.TargetObject;
            targetProperty = provideValueTarget.TargetProperty as DependencyProperty;
            return target != null && targetProperty != null;
        }
    }
}
