/*
 * Builds a TreeListView column from a view model's PropertyName value, which it reads by
 * reflection. That value is used both as the header and as an indexer binding on each row. For
 * example, a PropertyName of "Width" gives the header "Width" and the binding path "[Width]".
 * Every column view model must expose a string property with that name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TreeListView
{
    public class PropertyMatrix : TreeListView
    {
        protected override string GetHeader(ViewModel column)
        {
            return (string)column.GetType().GetProperty("PropertyName").GetValue(column);
        }

        protected override Binding GetColumnBinding(ViewModel column)
        {
            var propertyName =  column.GetType().GetProperty("PropertyName").GetValue(column) as string;
            return new Binding(string.Format("[{0}]", propertyName));
        }

        protected override DataTemplate GetCellTemplate(ViewModel column, Binding columnBinding)
        {
            // Because the ContentTemplate is null, WPF falls back to its default presentation for
            // the bound cell value.
            var dataTemplate = (DataTemplate) null;
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(ContentControl));
            factory.SetValue(ContentControl.ContentTemplateProperty, dataTemplate);

            factory.SetBinding(ContentControl.ContentProperty, columnBinding);

            DataTemplate template = new DataTemplate();
            template.VisualTree = factory;
            return template;
        }
    }
}
