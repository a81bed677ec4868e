/*
 * Freezable holding one bindable Data property. As a Freezable it can sit in a resource dictionary
 * and still take part in bindings, and CreateInstanceCore lets the framework clone it.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.ValidationRules
{
    public class BindingProxy : System.Windows.Freezable
    {
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return this.GetValue(DataProperty); }
            set { this.SetValue(DataProperty, value); }
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new PropertyMetadata(null));
    }
}
