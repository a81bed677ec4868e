/*
 * Maps a goal-derived use case relationship to DerivedUseCaseViewData by copying the linked use
 * case's id, identifier, name and stereotype. CopyFromEntity also records the parent use case as
 * owner, while the revision variant copies only the use case fields. LoadExtendingEntities
 * supplies these relationships to a goal dialog's extension point, pairing each target with the
 * view data type that displays it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class DerivedUseCaseViewDataService : EntityAndRevisionViewDataServiceBase<DerivedUseCaseViewData, GoalDerivedUseCaseRshp, GoalDerivedUseCaseRshpRevision>
    {
        protected override void CopyFromEntity(RiaSession session, DerivedUseCaseViewData resultViewData, object parentEntity, GoalDerivedUseCaseRshp sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.UseCase != null)
                {
                    resultViewData.UseCaseId = EntityService.GetEntityId(session, sourceEntity.UseCase);
                    resultViewData.UseCaseIdentifier = sourceEntity.UseCase.Identifier;
                    resultViewData.UseCaseName = sourceEntity.UseCase.Name;
                    if (sourceEntity.UseCase.StereoType != null)
                    {
                        resultViewData.UseCaseStereoTypeId = EntityService.GetEntityId(session, sourceEntity.UseCase.StereoType);
                        resultViewData.UseCaseStereoTypeName = sourceEntity.UseCase.StereoType.Name;
                    }
                }
                if (sourceEntity.ParentUseCase != null)
                {
                    // The owner is ParentUseCase, not the displayed UseCase, so the two ids can
                    // differ.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentUseCase);
                }
            }
            else if (parentEntity != null)
            {
                // With no relationship, the parent entity supplies the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Being static new, this hides the base method of the same name instead of overriding it.
        /// As an iterator, it runs none of its checks until the result is enumerated. parentEntity
        /// must be non-null by then, because GetType is called on it.
        /// </summary>
        public static new IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName,
            object parentEntity, IEnumerable<Filter> filter)
        {
            // Matching uses full type-name strings and the extension point name, so any other
            // parent type or extension point yields nothing. At most one of the two blocks
            // matches, since the parent's runtime type has a single full name.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogData" &&
                extensionPointName == "AdditionalChildren" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
            {
                // The name check above guards this cast; the live wrapper supplies
                // GoalDerivedUseCaseRshp targets.
                var wrapperAsDomainConcept = (AbstractDomainEntityWrapper)parentEntity;

                // The targets and the filter go through GetItems under the DomainDependencyTargets
                // name before being yielded one by one.
                foreach (var domainDependencyTarget in GetItems(session, wrapperAsDomainConcept.GetDomainDependencyTargets<GoalDerivedUseCaseRshp>(session), "DomainDependencyTargets", filter))
                {
                    yield return new KeyValuePair<object, Type>(domainDependencyTarget, typeof(DerivedUseCaseViewData));
                }
            }

            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogData" &&
                extensionPointName == "AdditionalChildren" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")
            {
                // Mirrors the block above for a goal revision: it yields revision relationships,
                // still paired with DerivedUseCaseViewData.
                var wrapperAsDomainConcept = (AbstractDomainEntityWrapperRevision)parentEntity;

                foreach (var domainDependencyTarget in GetItems(session, wrapperAsDomainConcept.GetDomainDependencyTargets<GoalDerivedUseCaseRshpRevision>(session), "DomainDependencyTargets", filter))
                {
                    yield return new KeyValuePair<object, Type>(domainDependencyTarget, typeof(DerivedUseCaseViewData));
                }
            }
        }

        protected override void CopyFromEntityRevision(RiaSession session, DerivedUseCaseViewData resultViewData, object parentEntity, GoalDerivedUseCaseRshpRevision sourceEntity,
            int depth, IEnumerable<Filter> filter)
        {
            // Revisions set no OwnerEntityId, and nothing is copied when the revision or its use
            // case is null.
            if (sourceEntity != null && sourceEntity.UseCase != null)
            {
                resultViewData.UseCaseId = EntityService.GetEntityId(session, sourceEntity.UseCase);
                resultViewData.UseCaseIdentifier = sourceEntity.UseCase.Identifier;
                resultViewData.UseCaseName = sourceEntity.UseCase.Name;
                if (sourceEntity.UseCase.StereoType != null)
                {
                    resultViewData.UseCaseStereoTypeId = EntityService.GetEntityId(session, sourceEntity.UseCase.StereoType);
                    resultViewData.UseCaseStereoTypeName = sourceEntity.UseCase.StereoType.Name;
                }
            }
        }
    }
}
