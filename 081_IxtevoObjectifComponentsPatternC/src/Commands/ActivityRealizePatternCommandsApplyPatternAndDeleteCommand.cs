/*
 * Applies a pattern from an activity-realize relationship view model and then removes that
 * relationship. The pattern is applied to the entity id read from the view model's RequirementId
 * property, not to the relationship's own EntityId. A callback passed to ApplyPattern detaches the
 * view model from the factory and deletes the relationship entity. GetEntityId performs the lookup
 * by reflection on the runtime type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityRealizeRelationshipViewModel")]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
    public class ActivityRealizePatternCommandsApplyPatternAndDeleteCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var contexts = new List<ViewModel> { contextViewModel };
            // PatternService.ApplyPattern receives this lambda and decides when it runs. The
            // lambda first removes contextViewModel from the factory, then deletes the entity with
            // contextViewModel.EntityId.
            PatternService.ApplyPattern(GetEntityId(contextViewModel), contextView, contexts, () =>
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
                ViewModelService.DeleteEntity(contextViewModel.EntityId);
            });
        }
        /// <summary>
        /// Looks for a public property named exactly RequirementId on the runtime type, so any view
        /// model type that declares it can be used. If the type has no such property, an exception
        /// naming the type's full name is thrown. The value is cast with as, so a property holding
        /// something other than an EntityId yields null instead of throwing.
        /// </summary>
        public static RiaFramework.RiaViewData.EntityId GetEntityId(ViewModel contextViewModel)
        {
            var viewModelType = contextViewModel.GetType();
            var requirementIdProperty = viewModelType.GetProperty("RequirementId");
            if (requirementIdProperty == null)
            {
                throw new Exception(string.Format("Could not find RequirementId on ViewModelType '{0}'", viewModelType.FullName));
            }
            return requirementIdProperty.GetValue(contextViewModel, null) as RiaFramework.RiaViewData.EntityId;
        }
    }
}
