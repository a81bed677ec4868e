/*
 * Code-behind for a modal window that closes with a true result on OK. It also holds a template
 * selector for Infragistics data presenter records, which picks a resource template by the view
 * model type wrapped in each DataRecord.
 */
using System.Windows;

using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

using Infragistics.Windows.DataPresenter;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for SelectContextElementPropertyDialog.xaml
	/// </summary>
	public partial class SelectContextElementPropertyDialog : Window
	{
		public SelectContextElementPropertyDialog()
		{
			InitializeComponent();
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}

	/// <summary>
	/// Templates are looked up by key through the container's resource chain, so both keys must be
	/// defined where the container can reach them. A missing key yields null.
	/// </summary>
	class SelectContextElementPropertyDialogTreeViewItemTemplateSelector : DataTemplateSelector
	{
		public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
		{
			if (item is DataRecord && ((DataRecord)item).DataItem is SelectContextElementPropertyDialogEntityViewModel)
			{
				// The cast assumes the container is a FrameworkElement. Records holding an entity
				// view model get the entity template.
				return ((FrameworkElement)container).TryFindResource("SelectContextElementPropertyDialogEntityTemplate") as DataTemplate;
			}
			else if (item is DataRecord && ((DataRecord)item).DataItem is SelectContextElementPropertyDialogEntityPropertyViewModel)
			{
				return ((FrameworkElement)container).TryFindResource("SelectContextElementPropertyDialogEntityPropertyTemplate") as DataTemplate;
			}

			// Any other item, including items that are not DataRecords, falls back to the base
			// selector, which returns null.
			return base.SelectTemplate(item, container);
		}
	}
}
