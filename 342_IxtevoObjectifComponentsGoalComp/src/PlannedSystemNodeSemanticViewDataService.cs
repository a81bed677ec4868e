/*
 * Maps PlannedSystem entities and their revisions to node view data holding description, name,
 * stereotype and owner id. On write, query-only view data changes nothing. Otherwise, a name
 * change schedules an automatic revision on transaction commit, and then the new values are copied
 * and the entity saved. CreateEntity places a new planned system under a package, a pattern, a
 * generic element, or the instance inside a wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class PlannedSystemNodeSemanticViewDataService : EntityAndRevisionViewDataServiceBase<PlannedSystemNodeSemanticViewData, PlannedSystem, PlannedSystemRevision>
    {
        protected override void CopyFromEntity(RiaSession session, PlannedSystemNodeSemanticViewData resultViewData, object parentEntity, PlannedSystem sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The owner id comes from Parent, or from ParentAsPattern when Parent is null;
                // with neither, it stays unset.
                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, PlannedSystem targetEntity, PlannedSystemNodeSemanticViewData sourceViewData)
        {
            // Query-only view data leaves the entity untouched and unsaved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // The name is compared before it is overwritten below, so moving this check after the
            // assignments would never detect a change. For example, a stored name "A" with
            // incoming "B" schedules a revision, while "A" with "A" does not.
            if (targetEntity.Name != sourceViewData.Name)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
            }

            targetEntity.Description = sourceViewData.Description;
            targetEntity.Instance.Name = sourceViewData.Name;
            // The stereotype is re-resolved from the incoming id on every write, replacing
            // whatever the entity held.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            session.SaveOrUpdate(targetEntity);
        }

        protected override PlannedSystem CreateEntity(RiaSession session, object parentEntity)
        {
            PlannedSystem result = null;
            // Parent types are tested in order, so a package or pattern parent goes to its own
            // property before the generic IElement case is reached. Other types give null, and a
            // wrapper is unwrapped and tested again.
            if (parentEntity is IPackage) 
            {
                IPackage package = (IPackage)parentEntity;
                result = new PlannedSystem(session);
                result.Parent = package;
            }
            else if (parentEntity is Pattern) 
            {
                Pattern pattern = (Pattern)parentEntity;
                result = new PlannedSystem(session);
                result.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement packageableElement = (IElement)parentEntity;
                result = new PlannedSystem(session);
                result.Instance.Parent = packageableElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /// <summary>
        /// Like CopyFromEntity, but for a stored revision: it leaves the owner id unset and ignores
        /// a null revision.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PlannedSystemNodeSemanticViewData resultViewData, object parentEntity, PlannedSystemRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
