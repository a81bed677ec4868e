/*
 * Applies the same pattern to creating a project. The edit command switches the create-project
 * view to its edit placeholder for the chosen template, and the return command switches back. The
 * selected template is looked up among the view model's children and may be either a project
 * template or a template revision; both kinds carry a HasConfiguration flag. The edit command
 * declares a service id, an operation id and a refresh list for its ExecuteCmd base, but its own
 * Execute works only on child view models and does not call the base.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1800), CommandRequiredAccessRight(AccessKind.Read)]
    public class CreateProjectViewEditConfigurationCommand : ExecuteCmd<CreateProjectViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";

        protected override string OperationId => "LoadProjectConfiguration";

        protected override List<ViewModel> GetViewModelsToRefresh(CreateProjectViewModel contextViewModel)
        {
            // Only the create-project view model itself is handed back for refresh.
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(CreateProjectViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(CreateProjectViewModel contextViewModel)
        {
            if (!contextViewModel.CreateFromTemplate || contextViewModel.SelectedTemplateId == null)
                return false;

            ViewModel template;

            // Fails when the selected id does not resolve to a child view model. Execute repeats
            // the same call.
            if (!contextViewModel.TryGetChildViewModel(contextViewModel.SelectedTemplateId, out template, true))
                return false;

            var projectTemplate = template as ProjectTemplateViewModel;
            var projectTemplateRevision = template as ProjectTemplateRevisionViewModel;

            // Either template type qualifies; any other child type, or a matching one without
            // configuration, disables the command. For example, a revision with HasConfiguration
            // true enables it even though projectTemplate is null.
            return (projectTemplate != null && projectTemplate.HasConfiguration) || (projectTemplateRevision != null && projectTemplateRevision.HasConfiguration);
        }

        public override void Execute(CreateProjectViewModel contextViewModel, object contextView)
        {
            ViewModel template;

            if (!contextViewModel.TryGetChildViewModel(contextViewModel.SelectedTemplateId, out template, true))
                return;

            // Execute does not re-check HasConfiguration and relies on CanExecute for that. It
            // loads lazy children first, then sets the flag.
            if (!template.AreLazyChildrenLoaded)
            {
                ViewModelService.LoadChildViewModels(template, 0, false);
            }

            contextViewModel.IsEditPlaceholder = true;
        }
    }
    [CommandPosition(1900), CommandRequiredAccessRight(AccessKind.List)]
    public class CreateProjectViewReturnToProjectSelectionCommand : ViewModelCommand<CreateProjectViewModel>
    {
        public override bool CanExecute(CreateProjectViewModel contextViewModel)
        {
            // Enabled only while the edit placeholder is shown; executing just clears the flag.
            return contextViewModel.IsEditPlaceholder;
        }

        public override void Execute(CreateProjectViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEditPlaceholder = false;
        }
    }
}
