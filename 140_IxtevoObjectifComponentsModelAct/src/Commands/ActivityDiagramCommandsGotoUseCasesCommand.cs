/*
 * Opens a relationship browser from an activity diagram toward use cases, narrowed by a fixed
 * relationship filter.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(800)]
    [GenericeCommandForEntityType(ModelActivityViewComponentConstants.ActivityDiagramEntityTypeName)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    // ReSharper disable once InconsistentNaming
    public class ActivityDiagramCommandsGotoUseCasesCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Handed unchanged to OpenRelationshipBrowser as its filter; being static, this one list
        /// instance is shared by every execution of the command.
        /// </summary>
        public static readonly List<Tuple<string, string>> ItemsFilter = new List<Tuple<string, string>>
        {
            new Tuple<string, string>("ChildActDiagramRefinesUseCaseRshps", "TargetUseCase")
        };

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Starts from the diagram's OwnerEntityId rather than its own entity id, with the type
            // name "UseCase" and the filter above.
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId, "UseCase", ItemsFilter);
        }
    }
}
