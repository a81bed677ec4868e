using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Utilities
{
    /// <summary>
    /// A Freezable held in the resources of an element inside a template takes that element's
    /// DataContext, so bindings outside the visual tree can reach it through DataContext.
    /// </summary>
    public class DescendantBindingProxy : Freezable
    {
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(object), typeof(DescendantBindingProxy), new PropertyMetadata(null));

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new DescendantBindingProxy();
        }
    }
}
