/*
 * Chooses the data template for an item of a form designer property group by mapping a sub-group
 * or a single property item to a resource key, which is then looked up from the container upward.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Selectors;

public class FormDesignerPropertyGroupItemContentTemplateSelector : DataTemplateSelector
{
	public static readonly FormDesignerPropertyGroupItemContentTemplateSelector Instance = new FormDesignerPropertyGroupItemContentTemplateSelector();

	public override DataTemplate SelectTemplate(object item, DependencyObject container)
	{
		var viewModel = item as ViewModel;
		if (viewModel == null)
			return null;

		var element = container as FrameworkElement;
		if (element == null)
			return null;

		string dataTemplateKey;
		if (viewModel is FormDesignerPropertiesSubGroupViewModel)
			dataTemplateKey = "FormDesignerPropertiesSubGroupStyle";
		else if (viewModel is FormDesignerPropertiesItemViewModel)
			dataTemplateKey = "FormDesignerPropertiesItemStyle";
		else
			return null;

		// The result is null when no resource has the key or the resource is not a DataTemplate,
		// so this selector then supplies no template.
		return element.TryFindResource(dataTemplateKey) as DataTemplate;
	}
}
