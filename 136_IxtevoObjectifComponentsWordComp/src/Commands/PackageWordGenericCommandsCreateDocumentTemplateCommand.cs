/*
 * Lets a user create a DocumentTemplate under a package by opening a DocumentTemplateDialogModel
 * dialog. It is offered only when the base check passes, the context entity has create access and
 * the workspace menu allows creating DocumentTemplate or a sub-stereotype.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate")]
    public class PackageWordGenericCommandsCreateDocumentTemplateCommand : GenericViewModelCommand, IGenericConfigurableCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Initialized with query depth 0 from the context view model and
            // DevianceContextEntityId; Execute only shows the dialog.
            var dialog = ViewModelService.InitViewModel<DocumentTemplateDialogModel>(contextViewModel, DevianceContextEntityId, 0);
            ViewModelService.ViewService.ShowDialog(dialog, contextView);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Short-circuit order keeps EntityId from being read on a null context view model.
            return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind() &&
            ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate");
        }
    }
}
