/*
 * Maps a Requirement to and from the row data of a replace-requirement dialog, and builds rows for
 * the requirements it contains. CopyFromEntity copies name, planned workload, current state, owner
 * id and the summed realized workload. It then passes the contained requirements back through the
 * view data factory, which produces rows of this same type, so nested rows come out of the same
 * path. CopyToEntity writes name, workload and current state back and saves. CreateEntity makes a
 * new Requirement under a package, pattern or element parent, unwrapping domain wrappers first.
 */
#pragma warning disable S125, S1066, S1117, S1135, S1172, S1481

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ReplaceReqContainedRequirementViewDataService : EntityViewDataServiceBase<ReplaceReqContainedRequirementViewData, Requirement>
    {
        protected override void CopyFromEntity(RiaSession session, ReplaceReqContainedRequirementViewData resultViewData, object parentEntity, Requirement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starts as an empty list so that, without a source entity, the collection query at
            // the end gets an empty sequence rather than null.
            IEnumerable<Requirement> containedRequirements = new List<Requirement>();
            if (sourceEntity != null)
            {
                // Select is deferred, so the relationship targets are only read when the factory
                // enumerates this sequence.
                containedRequirements = sourceEntity.OutgoingContainsReqRship.Select(rship => rship.TargetRequirement);
                // Adds RelativeWorkload over every realize relationship, e.g. workloads 30 and 50
                // give 80; with no relationships the sum is 0.
                resultViewData.TotalRealizedRelativeWorkload = sourceEntity.ActivityRealizeReqRships.Sum(rship => rship.RelativeWorkload);
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are requested only at depth 1.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, id);
                }

                resultViewData.PlannedWorkload = sourceEntity.PlannedWorkload;
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }

                // The package wins as owner, and the parent pattern is used only when there is no
                // package; with neither, OwnerEntityId stays unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null)
            {
                // With no entity yet, the owner is the parent handed in by the caller.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // Runs in every case, handing on the same depth and filter.
            resultViewData.ContainedRequirements = ViewDataServiceFactory.QueryViewDataCollection<ReplaceReqContainedRequirementViewData>(session, containedRequirements, depth, filter);
        }

        protected override void CopyToEntity(RiaSession session, Requirement targetEntity, ReplaceReqContainedRequirementViewData sourceViewData)
        {
            targetEntity.PlannedWorkload = sourceViewData.PlannedWorkload;
            targetEntity.Instance.Name = sourceViewData.Name;

            // Null when the requirement has no state yet, so the comparisons below can take a null
            // current id.
            EntityId currentStateId = targetEntity.Instance.CurrentState == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.CurrentState);
            // A null id in the view data clears the state.
            if (sourceViewData.CurrentStateId == null)
            {
                targetEntity.Instance.CurrentState = null;
            }
            else if (!sourceViewData.CurrentStateId.EqualsIgnoreVersion(currentStateId))
            {
                // The row names a different state entity, so that state is loaded by id and
                // assigned.
                targetEntity.Instance.CurrentState = EntityService.QueryEntity<IState>(session, sourceViewData.CurrentStateId);
            }
            else if (currentStateId == sourceViewData.CurrentStateId)
            {
                // Same state: its icon and name are edited in place and saved separately from the
                // requirement.
                targetEntity.Instance.CurrentState.Icon = sourceViewData.CurrentStateIcon;
                targetEntity.Instance.CurrentState.Name = sourceViewData.CurrentStateName;
                session.SaveOrUpdate(targetEntity.Instance.CurrentState);
            }
            else
            {
                // The ids match when version is ignored but are not equal under ==, and this case
                // is reported as an entity version conflict.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override Requirement CreateEntity(RiaSession session, object parentEntity)
        {
            Requirement result = null;
            // Branch order matters: a parent that is a package is never treated as a pattern or
            // element.
            if (parentEntity is IPackage)
            {
                IPackage requirementPackage = (IPackage)parentEntity;
                result = new Requirement(session);
                result.Package = requirementPackage;
            }
            else if (parentEntity is Pattern)
            {
                Pattern requirementPattern = (Pattern)parentEntity;
                result = new Requirement(session);
                result.ParentAsPattern = requirementPattern;
            }
            else if (parentEntity is IElement)
            {
                IElement requirementElement = (IElement)parentEntity;
                result = new Requirement(session);
                result.Instance.Parent = requirementElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the domain wrapper and retries with the wrapped instance; if that
                // matches no branch, null comes back.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null when the parent matched none of the branches.
            return result;
        }
    }
}
