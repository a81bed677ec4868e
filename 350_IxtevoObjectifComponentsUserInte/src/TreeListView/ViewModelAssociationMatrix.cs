/*
 * Builds each cell as a ContentControl bound through the inherited column binding. Its template is
 * the resource found under the column view model's class name plus "ColumnDefaultCellTemplate".
 * Headers and bindings come from TreeListView unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TreeListView
{
    public class ViewModelAssociationMatrix : TreeListView
    {
        protected override DataTemplate GetCellTemplate(ViewModel column, Binding columnBinding)
        {
            // TryFindResource searches from this control outward and returns null when nothing
            // matches.
            var dataTemplate = TryFindResource(column.GetType().Name + "ColumnDefaultCellTemplate") as DataTemplate;
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(ContentControl));
            factory.SetValue(ContentControl.ContentTemplateProperty, dataTemplate);

            factory.SetBinding(ContentControl.ContentProperty, columnBinding);

            DataTemplate template = new DataTemplate();
            template.VisualTree = factory;
            return template;
        }
    }
}
