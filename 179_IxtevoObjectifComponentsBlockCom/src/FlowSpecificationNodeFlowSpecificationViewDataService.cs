/*
 * Maps flow specifications and the flow properties they hold to and from
 * FlowSpecificationNodeFlowSpecificationViewData. Reading a live specification or a revision
 * fetches its FlowProperties through GetItems with the caller's filter. It fills stereotype
 * colour, name, stereotype and current state, and builds child property view data through
 * ViewDataServiceFactory at the same depth. At depth 1 the child collection also receives
 * grandchild counts from GetGrandChildCounts. Writing back changes only name and stereotype,
 * requests an automatic revision on commit when the name changes, and saves the entity.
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
    public class FlowSpecificationNodeFlowSpecificationViewDataService : EntityAndRevisionViewDataServiceBase<FlowSpecificationNodeFlowSpecificationViewData, FlowSpecification, FlowSpecificationRevision>
    {
        /// <summary>
        /// With no specification but a parent, only OwnerEntityId is set, to the parent's id.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, FlowSpecificationNodeFlowSpecificationViewData resultViewData, object parentEntity, FlowSpecification sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starts as an empty list so the variable is assigned on every path, and it is
            // replaced only when a specification is given.
            IEnumerable<FlowProperty> entityFlowProperties = new List<FlowProperty>();
            
            if(sourceEntity != null)
            {
                // The filter narrows which flow properties are read, and the same filter is passed
                // again when their view data is built below.
                entityFlowProperties = GetItems(session, sourceEntity.FlowProperties, "FlowProperties", filter);    
                    
            }
                 
            if(sourceEntity != null)
            {
               resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);
            }
                 
            if(sourceEntity != null)
            {
                        // Stays null at any depth other than 1, so grandchild counts are computed
                        // only at that level. For example, depth 1 looks up counts by the
                        // specification's EntityId, while depth 2 passes null to the factory.
                        GrandChildCounts grandChildInfo = null;
                        // at depth 1, we return the count of items at next-level-down for use by view
                        if (depth == 1)
                        {
                            EntityId sourceEntityId = session.GetEntityId(sourceEntity);
                            grandChildInfo = GetGrandChildCounts(session, sourceEntityId);
                        }
                                            
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = session.GetEntityId(sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
                // Child view data is built from the filtered properties with the same depth value,
                // and the factory also receives the counts computed above.
                resultViewData.FlowProperties = ViewDataServiceFactory.QueryViewDataCollection<FlowSpecificationNodeFlowPropertyViewData>(session, entityFlowProperties, depth, filter, grandChildInfo);
                // Owner resolution prefers Package, and ParentAsPattern is used only when there is
                // no package. With neither, the owner id is left as it was.
                if (sourceEntity.Package != null) 
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentAsPattern);
                }
                     
            }
            else if (parentEntity != null) 
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
                 
        }
        
        /// <summary>
        /// Writes only name and stereotype back and saves, so flow properties in the view data are
        /// not written here. Query-only view data changes nothing.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, FlowSpecification targetEntity, FlowSpecificationNodeFlowSpecificationViewData sourceViewData)
        {
            if (sourceViewData.IsQueryOnly)
                return;

            // Set revisionData before copying the viewdata
            if (targetEntity.Name != sourceViewData.Name)
            {
                // The revision is requested only when the incoming name differs from
                // targetEntity.Name. It is created when the transaction commits, not at this
                // point.
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
            }
            
            // A missing stereotype id defaults to the global stereotype named FlowSpecification.
            // The default id is stored into sourceViewData, so the caller's object changes too.
            if (sourceViewData.StereoTypeId == null)
                sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("FlowSpecification"));

            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Parents are checked in order: IPackage sets Package, Pattern sets ParentAsPattern, and
        /// any other IElement sets Instance.Parent. A domain wrapper is unwrapped with GetInstance
        /// and retried, and any other parent yields null. When a parent matches several checks, the
        /// earliest wins.
        /// </summary>
        protected override FlowSpecification CreateEntity(RiaSession session, Object parentEntity)
        {
            FlowSpecification entity = null;
            
            if (parentEntity is IPackage)
            {
                IPackage parentPackage = (IPackage)parentEntity;
                entity = new FlowSpecification(session);
                entity.Package = parentPackage;
            }
            
            else if (parentEntity is Pattern)
            {
                Pattern parentPattern = (Pattern)parentEntity;
                entity = new FlowSpecification(session);
                entity.ParentAsPattern = parentPattern;
            }
            
            else if (parentEntity is IElement)
            {
                IElement parentInstance = (IElement)parentEntity;
                entity = new FlowSpecification(session);
                entity.Instance.Parent = parentInstance;
            }
            
            else if ((typeof(IDomainEntityWrapper)).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            
            return entity;
        }
        
        /// <summary>
        /// Same as CopyFromEntity but for a stored revision and its FlowPropertyRevision children.
        /// No owner id is set and parentEntity is never read.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FlowSpecificationNodeFlowSpecificationViewData resultViewData, object parentEntity, FlowSpecificationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<FlowPropertyRevision> entityFlowProperties = new List<FlowPropertyRevision>();
            
            if(sourceEntity != null)
            {
                entityFlowProperties = GetItems(session, sourceEntity.FlowProperties, "FlowProperties", filter);    
                    
            }
                 
            if(sourceEntity != null)
            {
               resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);
            }
                 
            if(sourceEntity != null)
            {
                        GrandChildCounts grandChildInfo = null;
                        // at depth 1, we return the count of items at next-level-down for use by view
                        if (depth == 1)
                        {
                            // Counts are looked up by the id of the revision passed in, not by
                            // that of a live specification.
                            EntityId sourceEntityId = session.GetEntityId(sourceEntity);
                            grandChildInfo = GetGrandChildCounts(session, sourceEntityId);
                        }
                                            
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = session.GetEntityId(sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
                resultViewData.FlowProperties = ViewDataServiceFactory.QueryViewDataCollection<FlowSpecificationNodeFlowPropertyViewData>(session, entityFlowProperties, depth, filter, grandChildInfo);
            }
                 
        }
    }
}
