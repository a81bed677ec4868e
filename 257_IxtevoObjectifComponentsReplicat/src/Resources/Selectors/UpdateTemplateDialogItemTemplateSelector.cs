using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Resources.Selectors
{
    /// <summary>
    /// Selects a defined template for project or organization viewmodel item inside the selectable list of <see cref="UpdateTemplateDialog"/> windows
    /// </summary>
    internal class UpdateTemplateDialogItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Name of the template for organization ViewModel
        /// </summary>
        private const string OrganizationItemTemplateName = "OrganizationItemHierarchicalDataTemplate";

        /// <summary>
        /// Name of the template for project ViewModel
        /// </summary>
        private const string ProjectItemTemplateName = "ProjectItemDataTemplate";

        /// <inheritdoc />
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = null;
            // The cast throws if the container is not a FrameworkElement.
            FrameworkElement element = (FrameworkElement)container;
            if (item is UpdateTemplateProjectViewModel)
            {
                // TryFindResource searches up from the container, so the templates must be defined
                // in an ancestor's or the application's resources.
                template = (DataTemplate)element.TryFindResource(ProjectItemTemplateName);
            }
            else if (item is UpdateTemplateOrgViewModel)
            {
                template = (DataTemplate)element.TryFindResource(OrganizationItemTemplateName);
            }

            // Unknown items or a missing resource fall back to the base selector.
            return template ?? base.SelectTemplate(item, container); // failover return null
        }
    }
}
