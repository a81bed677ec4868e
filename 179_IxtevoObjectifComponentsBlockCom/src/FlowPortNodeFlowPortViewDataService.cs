/*
 * Maps flow ports to and from FlowPortNodeFlowPortViewData by overriding the hooks of
 * EntityAndRevisionViewDataServiceBase. CopyFromEntity and CopyFromEntityRevision fill view data
 * from a live port or a stored revision. CreateEntity builds a new port under a parent, and
 * CopyToEntity writes edited view data back into a port and saves it. Linked stereotype, type and
 * owner are carried in view data as ids. They are turned into ids with the session's GetEntityId
 * and back into entities with QueryEntity, all through the RiaSession passed to each call.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class FlowPortNodeFlowPortViewDataService : EntityAndRevisionViewDataServiceBase<FlowPortNodeFlowPortViewData, FlowPort, FlowPortRevision>
    {
        /// <summary>
        /// Stereotype, type and owner fields are set only when the link exists, so a missing link
        /// leaves whatever the view data already held. With no port but a parent, only
        /// OwnerEntityId is set, to the parent's id.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, FlowPortNodeFlowPortViewData resultViewData, object parentEntity, FlowPort sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.In = sourceEntity.In;
                resultViewData.Out = sourceEntity.Out;
                resultViewData.IsAtomic = sourceEntity.IsAtomic;
                resultViewData.IsConjugated = sourceEntity.IsConjugated;
                    
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Type != null) 
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }
            
                if (sourceEntity.Block != null)
                {
                     // The owner is the port's Block, and the parent argument is ignored whenever
                     // a port is given.
                     resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Block);
                }
                    
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }
        
        /// <summary>
        /// Query-only view data changes nothing. A missing stereotype id defaults to the global
        /// stereotype named FlowPort. That id is written into sourceViewData itself, so the caller
        /// sees the default afterwards.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, FlowPort targetEntity, FlowPortNodeFlowPortViewData sourceViewData)
        {
            if (sourceViewData.IsQueryOnly)
                return;

            if (sourceViewData.StereoTypeId == null)
                sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("FlowPort"));

            targetEntity.In = sourceViewData.In;
            targetEntity.Out = sourceViewData.Out;
            targetEntity.IsAtomic = sourceViewData.IsAtomic;
            targetEntity.IsConjugated = sourceViewData.IsConjugated;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);

            // Type update rules: a null TypeId clears the type, and an id that differs even when
            // version is ignored links the element it names. An id that also compares equal with
            // == keeps the same type and saves its edited name. An id equal only when version is
            // ignored throws MultiUserException with EntityDeleted.
            var targetEntityTypeId = (targetEntity.Type == null) ? null : session.GetEntityId(targetEntity.Type);
            if (sourceViewData.TypeId == null)
            {
                targetEntity.Type = null;
            }
            else if (!sourceViewData.TypeId.EqualsIgnoreVersion(targetEntityTypeId))
            {
                targetEntity.Type = session.QueryEntity<IElement>(sourceViewData.TypeId);
            }
            else if (targetEntityTypeId == sourceViewData.TypeId)
            {
                targetEntity.Type.Name = sourceViewData.TypeName;
                session.SaveOrUpdate(targetEntity.Type);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }
            
            // The port is saved in every branch that does not throw, after any type rename has
            // been saved.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds a new port linked to its parent: a Block parent sets Block, and any other
        /// IElement parent sets Instance.Parent. A domain wrapper is unwrapped with GetInstance and
        /// retried, and any other parent yields null.
        /// </summary>
        protected override FlowPort CreateEntity(RiaSession session, Object parentEntity)
        {
            FlowPort entity = null;
            
            // Block is tested before IElement, so a parent matching both gets the Block link
            // rather than Instance.Parent.
            if (parentEntity is Block)
            {
                Block parentBlock = (Block)parentEntity;
                entity = new FlowPort(session);
                entity.Block = parentBlock;
            }
            
            else if (parentEntity is IElement)
            {
                IElement parentInstance = (IElement)parentEntity;
                entity = new FlowPort(session);
                entity.Instance.Parent = parentInstance;
            }
            
            else if ((typeof(IDomainEntityWrapper)).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            
            return entity;
        }
        
        /// <summary>
        /// Mirrors CopyFromEntity for a stored revision but sets no OwnerEntityId and never reads
        /// parentEntity, so a null revision leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FlowPortNodeFlowPortViewData resultViewData, object parentEntity, FlowPortRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if(sourceEntity != null)
            {
                resultViewData.In = sourceEntity.In;
                resultViewData.Out = sourceEntity.Out;
                resultViewData.IsAtomic = sourceEntity.IsAtomic;
                resultViewData.IsConjugated = sourceEntity.IsConjugated;
                    
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Type != null) 
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }
            
            }
        }
    }
}
