/*
 * Applies a pattern from the activity realize-relationship context. Execute passes the context
 * view model as the only selected element to PatternService.ApplyPattern, along with the entity id
 * read from it. GetEntityId looks up a public property named RequirementId by reflection, so every
 * view model used here must expose that property.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    /// <summary>
    /// The context view model is named by a full type-name string, which the compiler does not
    /// check.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityRealizeRelationshipViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActivityRealizePatternCommandsApplyPatternCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var selectedElements = new List<ViewModel> { contextViewModel };
            PatternService.ApplyPattern(GetEntityId(contextViewModel), contextView, selectedElements);
        }

        public static EntityId GetEntityId(ViewModel contextViewModel)
        {
            var viewModelType = contextViewModel.GetType();
            var requirementIdProperty = viewModelType.GetProperty("RequirementId");

            if (requirementIdProperty == null)
            {
                // Throws when the property is absent rather than applying the pattern without an
                // id.
                throw new Exception($"Could not find RequirementId on ViewModelType '{viewModelType.FullName}'");
            }

            // The 'as' cast yields null when the property holds anything other than an EntityId,
            // so callers can receive null here.
            return requirementIdProperty.GetValue(contextViewModel, null) as EntityId;
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            var activeProject = WorkspaceService.GetActiveProject();
            // Both the pattern-service check and an active project are required; the active
            // project is fetched before the service check runs.
            return PatternService.CanExecuteApplyPattern(contextViewModel) && activeProject != null;
        }
    }
}
