/*
 * Switches the create-organization view between template selection and an edit placeholder for the
 * selected template's configuration, using the IsEditPlaceholder flag. The edit command finds the
 * selected organization template, loads its lazy children when needed and sets the flag. The
 * return command clears the flag and is offered only while it is set.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1600), CommandRequiredAccessRight(AccessKind.Read)]
    public class CreateOrganizationViewEditConfigurationCommand : ViewModelCommand<CreateOrganizationViewModel>
    {
        public override void Execute(CreateOrganizationViewModel contextViewModel, object contextView)
        {
            // Matches on EntityId ignoring version, so a selected id from another revision of the
            // same template still finds it. Returns quietly when no template matches or the
            // template has no configuration.
            var selectedTemplate = contextViewModel.OrganizationTemplates.FirstOrDefault(pt => pt.EntityId.EqualsIgnoreVersion(contextViewModel.SelectedTemplateId));
            if (selectedTemplate == null)
                return;

            if (!selectedTemplate.HasConfiguration)
                return;

            if (!selectedTemplate.AreLazyChildrenLoaded)
            {
                // Children are loaded before the flag is set, so the template's configuration is
                // in memory when the placeholder is shown.
                ViewModelService.LoadChildViewModels(selectedTemplate, 0, false);
            }

            contextViewModel.IsEditPlaceholder = true;
        }

        public override bool CanExecute(CreateOrganizationViewModel contextViewModel)
        {
            // Empty-organization mode takes precedence over template mode. The command also needs
            // CreateFromTemplate and a selected id, then repeats the lookup that Execute uses.
            if (contextViewModel.CreateEmptyOrganization)
                return false;

            if (!contextViewModel.CreateFromTemplate || contextViewModel.SelectedTemplateId == null)
                return false;

            var selectedTemplate = contextViewModel.OrganizationTemplates.FirstOrDefault(pt => pt.EntityId.EqualsIgnoreVersion(contextViewModel.SelectedTemplateId));

            return selectedTemplate != null && selectedTemplate.HasConfiguration;
        }
    }
    [CommandPosition(1700), CommandRequiredAccessRight(AccessKind.List)]
    public class CreateOrganizationViewReturnToOrganizationSelectionCommand : ViewModelCommand<CreateOrganizationViewModel>
    {
        public override bool CanExecute(CreateOrganizationViewModel contextViewModel)
        {
            return contextViewModel.IsEditPlaceholder;
        }

        public override void Execute(CreateOrganizationViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEditPlaceholder = false;
        }
    }


}
