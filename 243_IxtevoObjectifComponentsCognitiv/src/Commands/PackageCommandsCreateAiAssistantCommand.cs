/*
 * Package command that creates a ConfigurableAiAssistant through the generic create dialog.
 * Execute and GetExecuteAsync only call their base versions. CanExecute adds three gates in order:
 * the base check together with a context that has an entity id, create access on that entity, and
 * workspace-menu access to the assistant type.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands
{
    /// <summary>
    /// Command for creating ConfigurableAiAssistantViewModel.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType(typeof(IPackage))]
    [CommandCreatingTypes(typeof(ConfigurableAiAssistant))]

    public class PackageCommandsCreateAiAssistantCommand : GenericCreateViewWithDialogCmd<ConfigurableAiAssistantDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ConfigurableAiAssistantDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            bool canExecuteBase = base.CanExecute(contextViewModel);

            // The null-conditional operator lets a null context yield false instead of throwing.
            if (!canExecuteBase || contextViewModel?.EntityId == null)
            {
                return false;
            }

            // Create access is checked on the package's own entity id.
            if (!contextViewModel.EntityId.HasCreateAccessKind())
            {
                return false;
            }


            // The final gate is keyed by the assistant type's full name and also accepts
            // sub-stereotypes of it.
            return ApplicationService.WorkspaceMenu
                                    .HasAccessToCreateElementOfTypeOrSubStereoType(
                                        typeof(ConfigurableAiAssistant).FullName);
        }
    }
}
