/*
 * Maps use case entities and use case revisions to UseCaseNodeUseCaseViewData and back. Reading
 * copies the name, stereotype and current state. It also builds a nested collection of extension
 * point view data through ViewDataServiceFactory, starting from the filtered extension points. At
 * depth 1 it additionally fetches grandchild counts for that collection. Writing checks the
 * version, schedules a revision only on a name change, and saves the name and stereotype.
 * CreateEntity attaches a new use case to a package, a pattern, an element or an unwrapped domain
 * wrapper.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class UseCaseNodeUseCaseViewDataService :
        EntityAndRevisionViewDataServiceBase<UseCaseNodeUseCaseViewData, IUseCase, IUseCaseRevision>
    {
        protected override void CopyFromEntity(RiaSession session, UseCaseNodeUseCaseViewData resultViewData, object parentEntity, IUseCase sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // ExtensionPoints
            IEnumerable<UseCaseExtensionPoint> extensionPoints = new List<UseCaseExtensionPoint>();
            if (sourceEntity != null)
            {
                // GetItems receives the property name and the caller's filter, so filters aimed at
                // "ExtensionPoints" can narrow the list. Without an entity, the empty list stays
                // in place.
                extensionPoints = GetItems(session, sourceEntity.GetExtensionPoints(session), "ExtensionPoints", filter);
            }


            if (sourceEntity != null)
            {
                var grandChildCounts = (GrandChildCounts)null;

                // Grandchild counts are fetched only at depth 1, keyed by this use case's id. At
                // any other depth, null is passed on to the nested query.
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

                resultViewData.UseCaseName = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.CurrentState != null)
                {
                    // Icon, id and name of the current state are copied together, or all stay at
                    // their defaults when there is no state.
                    resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
                }

                // The nested extension point view data are built with the same depth and filter as
                // this node, plus the counts gathered above.
                resultViewData.ExtensionPoints = ViewDataServiceFactory.QueryViewDataCollection<UseCaseNodeExtensionPointViewData>(session, extensionPoints, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no use case but a parent, only the owner id is filled, taken from the
                // parent.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, IUseCase targetEntity, UseCaseNodeUseCaseViewData sourceViewData)
        {
            // Query-only data leaves the use case untouched.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // A version mismatch means the use case changed since it was read, so the update is
            // rejected before any assignment.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The automatic revision is requested only when the name differs. It is requested
            // before the new name is written.
            if (targetEntity.Name != sourceViewData.UseCaseName)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity, false, true);
            }

            targetEntity.Name = sourceViewData.UseCaseName;
            // The stereotype is replaced by the entity found for the id sent back by the client.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            session.SaveOrUpdate(targetEntity);
        }

        protected override IUseCase CreateEntity(RiaSession session, object parentEntity)
        {
            IUseCase result = null;

            // The first matching parent type decides how the new use case is linked: Parent for a
            // package, ParentAsPattern for a pattern, owned elements for an element. An unmatched
            // parent returns null.
            if (parentEntity is IPackage)
            {
                var parent = (IPackage)parentEntity;
                result = new IUseCase();
                result.Parent = parent;
            }
            else if (parentEntity is Pattern)
            {
                var parent = (Pattern)parentEntity;
                result = new IUseCase();
                result.ParentAsPattern = parent;
            }
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;
                result = new IUseCase();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapper for Element explicit!
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        // revision has no parentEntity
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseNodeUseCaseViewData resultViewData, object parentEntity, IUseCaseRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // ExtensionPoints
            IEnumerable<UseCaseExtensionPointRevision> extensionPoints = new List<UseCaseExtensionPointRevision>();
            if (sourceEntity != null)
            {
                // Revision extension points go through the same filtered lookup as live ones. With
                // no revision, the empty list remains.
                extensionPoints = GetItems(session, sourceEntity.GetExtensionPoints(session), "ExtensionPoints", filter);
            }


            if (sourceEntity != null)
            {
                var grandChildCounts = (GrandChildCounts)null;
                // Counts are keyed by the revision's own id and gathered only at depth 1.
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

                // No owner id is set for revisions. Otherwise the fields mirror the live-entity
                // path.
                resultViewData.UseCaseName = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
                }

                // The extension point revisions are mapped into the same
                // UseCaseNodeExtensionPointViewData type that live entities use.
                resultViewData.ExtensionPoints = ViewDataServiceFactory.QueryViewDataCollection<UseCaseNodeExtensionPointViewData>(session, extensionPoints, depth, filter, grandChildCounts);
            }
        }
    }
}
