/*
 * Chooses a DataTemplate for each output message by looking up a resource keyed "ItemTemplate_"
 * plus the content's type name, so content of type Foo uses "ItemTemplate_Foo". All
 * IViewControllerError content shares the single key "ItemTemplate_IViewControllerError". When no
 * matching template is found, null is returned.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.OutputProvider;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Resources.Controls
{
	public class OutputControlItemTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var messageInfo = item as MessageInfo;
			if (messageInfo == null) return null; 

			var element = container as FrameworkElement;
			if (element == null) return null;

            // This check comes first so that every error implementation uses one template,
            // whatever its concrete type name.
            if (messageInfo.Content is IViewControllerError)
            {
                if (element.TryFindResource("ItemTemplate_" + typeof(IViewControllerError).Name) is DataTemplate tempControllerError)
                    return tempControllerError;
            }
            else
            {
			    var nameOfTemplateToIdentify = "ItemTemplate_" + messageInfo.Content.GetType().Name;
                if (element.TryFindResource(nameOfTemplateToIdentify) is DataTemplate tempItem)
                    return tempItem; 
            }

			return null;
		}
	}
}
