/*
 * Returns the DefaultXamDateTimeEditorStyle resource found from the container, or a new empty
 * XamDateTimeEditor style when that resource is absent. The item is ignored.
 */
using System.Windows.Controls;
using System.Windows;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors
{
    public class CellEditorXamDateTimeStyleSelector : StyleSelector
    {
        private static CellEditorXamDateTimeStyleSelector _instance = new CellEditorXamDateTimeStyleSelector();
        public static CellEditorXamDateTimeStyleSelector Instance = _instance;

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // The container must be a FrameworkElement, otherwise the cast throws.
            return (Style)((FrameworkElement)container).TryFindResource("DefaultXamDateTimeEditorStyle") 
                ?? new Style(typeof(XamDateTimeEditor));
        }
    }
}
