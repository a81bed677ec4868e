using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Implementation of 'EntityViewDataServiceBase' used to convert 'BlockValueType' entities
    /// to 'BlockValueTypeNodeBlockValueTypeViewData' ViewData objects and back and 'BlockValueTypeRevision' entities to
    /// 'BlockValueTypeNodeBlockValueTypeViewData' objects.
    /// </summary>
    public class BlockValueTypeNodeBlockValueTypeViewDataService : EntityAndRevisionViewDataServiceBase<BlockValueTypeNodeBlockValueTypeViewData, BlockValueType, BlockValueTypeRevision>
    {
        /// <summary>
        /// CopyFromEntity copies the entity object data onto the ViewData object. In inherited classes it is overridden, and when the base class method is called
        /// all the basic object data is copied to the viewdata.
        /// </summary>
        /// <param name="session">Session used for calls to Riaservices. </param>
        /// <param name="resultViewData">Result ViewData object to fill with data. </param>
        /// <param name="parentEntity">Parent entity of the entity. </param>
        /// <param name="sourceEntity">Source entity to copy data from. </param>
        /// <param name="entityType">EntityType for the object. </param>
        /// <param name="depth">Query depth for the ViewData object. </param>
        /// <param name="filter">Filter.</param>
        protected override void CopyFromEntity(RiaSession session, BlockValueTypeNodeBlockValueTypeViewData resultViewData, object parentEntity, BlockValueType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A null source still reaches the end of this method, where only the owner id is taken
            // from the parent; every other field stays at its default.
            if(sourceEntity != null)
            {
                // Only the first quantity kind property is shown; any further ones are ignored,
                // and an empty collection leaves QuantityKindPropertyView unset.
                QuantityKindProperty firstQuantityKindProp = sourceEntity.QuantityKindProperties.FirstOrDefault();
                if (firstQuantityKindProp != null)
                {
                    // Depth 0 keeps the nested view flat, so querying it does not pull its own
                    // children.
                    resultViewData.QuantityKindPropertyView = ViewDataServiceFactory.QueryViewData<BlockValueTypeNodeQuantityKindPropertyViewData>(session, firstQuantityKindProp, 0);
                }
                // As with quantity kinds, only the first unit property is mapped, and none leaves
                // UnitPropertyView unset.
                UnitProperty firstUnitProp = sourceEntity.UnitProperties.FirstOrDefault();
                if (firstUnitProp != null)
                {
                    resultViewData.UnitPropertyView = ViewDataServiceFactory.QueryViewData<BlockValueTypeNodeUnitPropertyViewData>(session, firstUnitProp, 0);
                }
            }
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only for a depth-1 query, so children can report
                // their own counts without being loaded; at any other depth null is passed on.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = this.GetGrandChildCounts(session, id);
                }
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }

                // Children are narrowed by the same filter before conversion, so the view lists
                // only the child properties that pass it.
                var childEntityList2 = GetItems(session, sourceEntity.ChildBlockValueTypeProperties, "ChildBlockValueTypeProperties", filter);


                // The depth and grandchild counts are handed on unchanged, so the factory decides
                // how far to expand each child.
                resultViewData.ChildBlockValueTypeProperties = ViewDataServiceFactory.QueryViewDataCollection<BlockValueTypeNodeBlockValueTypePropertyViewData>(session, childEntityList2,
                depth, filter, grandChildCounts);
                // Set the owner EntityId. Note: If this type is top type and revisionable
                // RevisionOwningEntity cannot be set since package belongs to a revision.
                if (sourceEntity.Package != null)
                {
                    // Package takes precedence over ParentAsPattern; when neither is set
                    // OwnerEntityId stays unset, including for entities created under a plain
                    // element.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }

            }
            else if(parentEntity != null)
            {
                // With no source entity, as for a new object, the owner is taken from the parent
                // passed in.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// CopyToEntity is used to copy data from ViewData object to an entity object.
        /// </summary>
        /// <param name="session">Session used for the call to RiaServices.</param>
        /// <param name="targetEntity">Target entity.</param>
        /// <param name="sourceViewData">Source ViewData object.</param>
        protected override void CopyToEntity(RiaSession session, BlockValueType targetEntity, BlockValueTypeNodeBlockValueTypeViewData sourceViewData)
        {
            // Query-only view data is never written back, so nothing is saved or revisioned for
            // it.
            if (sourceViewData.IsQueryOnly) return;
            
            // The name check runs before the name is overwritten below; moved after it, the two
            // would always match and no auto-revision would be requested.
            if (targetEntity.Name != sourceViewData.Name)
            {
                // A rename queues a revision for the transaction commit, not at once, so it
                // follows whether the transaction commits.
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
            }
            // A view without a stereotype falls back to the global "BlockValueTypeNode"
            // stereotype, and the id is written back into the view data too.
            if (sourceViewData.StereoTypeId == null)
            { 
                 sourceViewData.StereoTypeId = EntityService.GetEntityId(session , session.GetGlobalStereoTypeByName("BlockValueTypeNode"));
            }
            
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // The entity is saved before its child list so the children are stored against a
            // persisted owner.
            session.SaveOrUpdate(targetEntity);

            // Child properties are reconciled with the list from the view data, which holds the
            // owned collection the client sent.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildBlockValueTypeProperties, 
                sourceViewData.ChildBlockValueTypeProperties);
            
        }

        /// <summary>
        /// CreateEntity is used to create entity objects.
        /// </summary>
        /// <param name="session">Session to use for RiaServices.</param>
        /// <param name="parentEntity">Parent of the entity object.</param>
        /// <returns>BlockValueType.</returns>
        protected override BlockValueType CreateEntity(RiaSession session, object parentEntity)
        {
            BlockValueType returnValue = null;
            // Package is tested before Pattern and IElement, so a parent matching several of these
            // types is treated as a package.
            if(parentEntity is IPackage)
            {
                IPackage tmp = (IPackage) parentEntity;
                returnValue = new BlockValueType(session);
                returnValue.Package = tmp;
            }
            else if (parentEntity is Pattern)
            {
                Pattern tmp = (Pattern)parentEntity;
                returnValue = new BlockValueType(session);
                returnValue.ParentAsPattern = tmp;
            }
            else if(parentEntity is IElement)
            {
                IElement tmp = (IElement) parentEntity;
                returnValue = new BlockValueType(session);
                returnValue.Instance.Parent = tmp;
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call repeated with the wrapped instance; an
                // unmatched type returns null.
                returnValue = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            return returnValue;
        }

        /// <summary>
        /// CopyFromEntity copies the BlockValueTypeRevision object data onto the new BlockValueTypeNodeBlockValueTypeViewData object.
        /// </summary>
        /// <param name="session"> Session used for calls to Riaservices. </param>
        /// <param name="resultViewData">Result ViewData object to fill with data. </param>
        /// <param name="parentEntity">Parent entity of the entity. </param>
        /// <param name="sourceEntity">Source entity to copy data from. </param>
        /// <param name="depth">Query depth for the ViewData object. </param>
        /// <param name="filter">Revision filter.</param>
        protected override void CopyFromEntityRevision(RiaSession session, BlockValueTypeNodeBlockValueTypeViewData resultViewData, object parentEntity, BlockValueTypeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // The revision version mirrors CopyFromEntity but sets no OwnerEntityId, so archived
            // views carry no owner.
            if(sourceEntity != null)
            {
                // Only the first quantity kind property revision is shown; an empty collection
                // leaves the view unset.
                QuantityKindPropertyRevision firstQuantityKindProp = sourceEntity.QuantityKindProperties.FirstOrDefault();
                if (firstQuantityKindProp != null)
                {
                    resultViewData.QuantityKindPropertyView = ViewDataServiceFactory.QueryViewData<BlockValueTypeNodeQuantityKindPropertyViewData>(session, firstQuantityKindProp, 0);
                }
                // Only the first unit property revision is shown; an empty collection leaves the
                // view unset.
                UnitPropertyRevision firstUnitProp = sourceEntity.UnitProperties.FirstOrDefault();
                if (firstUnitProp != null)
                {
                    resultViewData.UnitPropertyView = ViewDataServiceFactory.QueryViewData<BlockValueTypeNodeUnitPropertyViewData>(session, firstUnitProp, 0);
                }
            }
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are looked up by the revision's own id, only for a depth-1
                // query.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = this.GetGrandChildCounts(session, id);
                }
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }

                // Child revisions pass through the revision filter before being converted.
                var childEntityList2 = GetItems(session, sourceEntity.ChildBlockValueTypeProperties, "ChildBlockValueTypeProperties", filter);


                resultViewData.ChildBlockValueTypeProperties = ViewDataServiceFactory.QueryViewDataCollection<BlockValueTypeNodeBlockValueTypePropertyViewData>(session, childEntityList2,
                depth, filter, grandChildCounts);
            }
        }
    }

}
