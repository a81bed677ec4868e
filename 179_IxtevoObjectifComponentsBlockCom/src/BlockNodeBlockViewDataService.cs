/*
 * Turns block entities and their stored revisions into BlockNodeBlockViewData, writes edited view
 * data back onto a live block, and creates new blocks under a package, pattern, element or wrapped
 * parent. Both read paths run the same sequence. They fetch ten filtered child collections through
 * GetItems, copy the scalar fields, then pass each collection to ViewDataServiceFactory to build
 * nested view data at the same depth. Grandchild counts are looked up once, only when depth is 1,
 * and shared by all ten nested queries. Only the live-entity path sets OwnerEntityId; the revision
 * path never touches it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

#endregion Using Directives

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Service class for view data 'BlockNodeBlockViewData'
    /// </summary>
    public class BlockNodeBlockViewDataService : EntityAndRevisionViewDataServiceBase<BlockNodeBlockViewData, Block, BlockRevision>
    {
        #region Public methods
          #region EntityViewDataServiceBase Overrides

            /// <summary>
            /// Fills resultViewData from a live block. A null sourceEntity is accepted: every child
            /// collection stays an empty list, no scalar or collection field is set, and
            /// OwnerEntityId may still be filled from parentEntity.
            /// </summary>
            protected override void CopyFromEntity(RiaSession session, BlockNodeBlockViewData resultViewData, object parentEntity, Block sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
            {
            // Each child collection starts as an empty list, so none of the ten variables is ever
            // null. GetItems receives the entity's collection, its property name and the filter,
            // and its result replaces the empty default only when a source block exists.
            IEnumerable<BlockAggregation> parts = new List<BlockAggregation>();
            if (sourceEntity != null)
            {
                parts = GetItems(session, sourceEntity.Parts, "Parts", filter);
            }
           
            
            IEnumerable<StandardPort> standardPorts = new List<StandardPort>();
            if (sourceEntity != null)
            {
                standardPorts = GetItems(session, sourceEntity.StandardPorts, "StandardPorts", filter);
            }
           
            
            IEnumerable<ValueProperty> valueProperties = new List<ValueProperty>();
            if (sourceEntity != null)
            {
                valueProperties = GetItems(session, sourceEntity.ValueProperties, "ValueProperties", filter);
            }
           
            
            IEnumerable<FlowPort> flowPorts = new List<FlowPort>();
            if (sourceEntity != null)
            {
                flowPorts = GetItems(session, sourceEntity.FlowPorts, "FlowPorts", filter);
            }
           
            
            IEnumerable<InternalBlockDiagram> internalBlockDiagrams = new List<InternalBlockDiagram>();
            if (sourceEntity != null)
            {
                internalBlockDiagrams = GetItems(session, sourceEntity.InternalBlockDiagrams, "InternalBlockDiagrams", filter);
            }
           
            
            IEnumerable<FlowProperty> flowProperties = new List<FlowProperty>();
            if (sourceEntity != null)
            {
                flowProperties = GetItems(session, sourceEntity.FlowProperties, "FlowProperties", filter);
            }
           
            
            IEnumerable<ReferenceProperty> referenceProperties = new List<ReferenceProperty>();
            if (sourceEntity != null)
            {
                // The entity's ChildReferenceProperties feed the view data's ReferenceProperties,
                // and the name passed to GetItems is the entity-side property name, not the view
                // data one.
                referenceProperties = GetItems(session, sourceEntity.ChildReferenceProperties, "ChildReferenceProperties", filter);
            }
           
            
            IEnumerable<Port> ports = new List<Port>();
            if (sourceEntity != null)
            {
                ports = GetItems(session, sourceEntity.Ports, "Ports", filter);
            }
           
            
            IEnumerable<BlockOperation> blockOperations = new List<BlockOperation>();
            if (sourceEntity != null)
            {
                blockOperations = GetItems(session, sourceEntity.BlockOperations, "BlockOperations", filter);
            }
           
            
            IEnumerable<CustomElement> customElements = new List<CustomElement>();
            if (sourceEntity != null)
            {
                customElements = GetItems(session, sourceEntity.CustomElements, "CustomElements", filter);
            }
           

            #region  -->  OriginalView  <--
           
            if (sourceEntity != null)
            {
                // The custom color is computed from the block's Instance together with the
                // session, not from the block wrapper itself.
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);
            }
            
            #endregion // -->  OriginalView  <--

            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                // Grandchild counts are fetched only at depth 1. At any other depth counts stays
                // null and null is passed to every nested query. For example, depth 1 makes one
                // GetGrandChildCounts call for this block's id, while depth 2 makes none.
                if(depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, entityId);
                }
                              
                resultViewData.IsEncapsulated = sourceEntity.IsEncapsulated;              
                resultViewData.Name = sourceEntity.Instance.Name;
              
                // The stereotype id and name are copied only when a stereotype is set. Otherwise
                // the view data keeps whatever values it already held; they are not cleared here.
                if( sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                
                
                // The icon, id and name of the current state are copied together, and only when a
                // current state exists.
                if( sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                                       
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
                

                
                // All ten nested collections are built with this block's depth, filter and counts.
                // The generic argument picks the view data type each child item becomes.
                resultViewData.Parts = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeBlockAggregationViewData>(session, parts, depth, filter, counts);
                resultViewData.StandardPorts = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeStandardPortViewData>(session, standardPorts, depth, filter, counts);
                resultViewData.ValueProperties = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeValuePropertyViewData>(session, valueProperties, depth, filter, counts);
                resultViewData.FlowPorts = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeFlowPortViewData>(session, flowPorts, depth, filter, counts);
                resultViewData.InternalBlockDiagrams = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeInternalBlockDiagramViewData>(session, internalBlockDiagrams, depth, filter, counts);
                resultViewData.FlowProperties = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeFlowPropertyViewData>(session, flowProperties, depth, filter, counts);
                resultViewData.ReferenceProperties = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeReferencePropertyViewData>(session, referenceProperties, depth, filter, counts);
                resultViewData.Ports = ViewDataServiceFactory.QueryViewDataCollection<BlockNodePortViewData>(session, ports, depth, filter, counts);
                resultViewData.BlockOperations = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeBlockOperationViewData>(session, blockOperations, depth, filter, counts);
                resultViewData.CustomElements = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeCustomElementViewData>(session, customElements, depth, filter, counts);

                // Package takes precedence over ParentAsPattern as the owner. If both are null,
                // OwnerEntityId is left as it was rather than cleared, and parentEntity is not
                // consulted on this branch.
                if(sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if(sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
                                              
            }
            else
            {
                // Without a source block the owner id comes from parentEntity, the only place this
                // method reads parentEntity.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }   
            }

            /// <summary>
            /// Writes the encapsulation flag, name and stereotype from the view data onto an
            /// existing block, then saves the block through the session.
            /// </summary>
            protected override void CopyToEntity(RiaSession session, Block targetEntity, BlockNodeBlockViewData sourceViewData)
            {
                // If query only no information should be changed from viewdata
                if (sourceViewData.IsQueryOnly)
                {
                    return;
                }

                // This comparison against the block's current Name must run before the name is
                // overwritten below. A changed name schedules an automatic revision that is
                // created when the transaction commits; changing only the flag or stereotype
                // schedules none.
                if (targetEntity.Name != sourceViewData.Name)
                {
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
                }

                // A missing stereotype defaults to the global stereotype named Block. The
                // resulting id is written into sourceViewData itself, so the caller's view data
                // also carries it after this call returns.
                if (sourceViewData.StereoTypeId == null)
                {
                    sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("Block"));
                }

                targetEntity.IsEncapsulated = sourceViewData.IsEncapsulated; 
                targetEntity.Instance.Name = sourceViewData.Name;
                // The stereotype is resolved from its id through EntityService.QueryEntity, so the
                // view data only has to carry the id, never the stereotype object.
                targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
                // Saving comes after all three assignments, so a single SaveOrUpdate covers every
                // field written above.
                session.SaveOrUpdate(targetEntity);
            }

            /// <summary>
            /// Creates a new block attached to the given parent, choosing how to attach it from the
            /// parent's runtime type. The tests run in order and the first match wins, so an object
            /// matching several types takes the earliest branch.
            /// </summary>
            protected override Block CreateEntity(RiaSession session, object parentEntity)
            {
                Block newBlock = null;

                // A package parent is stored in Package, which CopyFromEntity later reports as the
                // owner id.
                if (parentEntity is IPackage)
                {
                    var parentPackage = parentEntity as IPackage;

                    newBlock = new Block(session);
                    newBlock.Package = parentPackage;
                }
                else if (parentEntity is Pattern)
                {
                    // A pattern parent is stored in ParentAsPattern, the owner CopyFromEntity
                    // falls back to when Package is null.
                    var parentAsPattern = parentEntity as Pattern;
                    
                    newBlock = new Block(session);
                    newBlock.ParentAsPattern = parentAsPattern;
                }
                else if (parentEntity is IElement)
                {
                    // Any other element becomes the parent of the block's Instance. Package and
                    // ParentAsPattern are not assigned on this branch.
                    var parentElement = parentEntity as IElement;
                
                    newBlock = new Block(session);
                    newBlock.Instance.Parent = parentElement;
                }
                else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                {
                    // A wrapper is unwrapped with GetInstance and the method calls itself on the
                    // inner object. A wrapped package, pattern or element is therefore attached
                    // exactly like the bare one, and a wrapper around an unsupported type still
                    // ends in null.
                    newBlock = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                }

                // Null when the parent matches none of the four cases.
                return newBlock;
            }


        #endregion // EntityViewDataServiceBase Overrides
          #region EntityRevisionViewDataServiceBase Overrides

            /// <summary>
            /// Mirrors CopyFromEntity for a stored BlockRevision, reading the revision child types
            /// but mapping them to the same view data types used for live children. Unlike the live
            /// path, it never sets OwnerEntityId and ignores parentEntity. A null revision leaves
            /// resultViewData exactly as it came in.
            /// </summary>
            protected override void CopyFromEntityRevision(RiaSession session, BlockNodeBlockViewData resultViewData, object parentEntity, BlockRevision sourceEntity, int depth, IEnumerable<Filter> filter)
            {
            // Child revisions are fetched with the same property names and filter as in the live
            // path, and default to empty lists when there is no revision.
            IEnumerable<BlockAggregationRevision> parts = new List<BlockAggregationRevision>();
            if (sourceEntity != null)
            {
                parts = GetItems(session, sourceEntity.Parts, "Parts", filter);
            }
           
            
            IEnumerable<StandardPortRevision> standardPorts = new List<StandardPortRevision>();
            if (sourceEntity != null)
            {
                standardPorts = GetItems(session, sourceEntity.StandardPorts, "StandardPorts", filter);
            }
           
            
            IEnumerable<ValuePropertyRevision> valueProperties = new List<ValuePropertyRevision>();
            if (sourceEntity != null)
            {
                valueProperties = GetItems(session, sourceEntity.ValueProperties, "ValueProperties", filter);
            }
           
            
            IEnumerable<FlowPortRevision> flowPorts = new List<FlowPortRevision>();
            if (sourceEntity != null)
            {
                flowPorts = GetItems(session, sourceEntity.FlowPorts, "FlowPorts", filter);
            }
           
            
            IEnumerable<InternalBlockDiagramRevision> internalBlockDiagrams = new List<InternalBlockDiagramRevision>();
            if (sourceEntity != null)
            {
                internalBlockDiagrams = GetItems(session, sourceEntity.InternalBlockDiagrams, "InternalBlockDiagrams", filter);
            }
           
            
            IEnumerable<FlowPropertyRevision> flowProperties = new List<FlowPropertyRevision>();
            if (sourceEntity != null)
            {
                flowProperties = GetItems(session, sourceEntity.FlowProperties, "FlowProperties", filter);
            }
           
            
            IEnumerable<ReferencePropertyRevision> referenceProperties = new List<ReferencePropertyRevision>();
            if (sourceEntity != null)
            {
                // As in the live path, the revision's ChildReferenceProperties feed the view
                // data's ReferenceProperties.
                referenceProperties = GetItems(session, sourceEntity.ChildReferenceProperties, "ChildReferenceProperties", filter);
            }
           
            
            IEnumerable<PortRevision> ports = new List<PortRevision>();
            if (sourceEntity != null)
            {
                ports = GetItems(session, sourceEntity.Ports, "Ports", filter);
            }
           
            
            IEnumerable<BlockOperationRevision> blockOperations = new List<BlockOperationRevision>();
            if (sourceEntity != null)
            {
                blockOperations = GetItems(session, sourceEntity.BlockOperations, "BlockOperations", filter);
            }
           
            
            IEnumerable<CustomElementRevision> customElements = new List<CustomElementRevision>();
            if (sourceEntity != null)
            {
                customElements = GetItems(session, sourceEntity.CustomElements, "CustomElements", filter);
            }
           

            #region  -->  OriginalView  <--
           
            // The custom color is taken from the revision's Instance, so it reflects what that
            // Instance reports, not necessarily the live block.
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);
            }
            
            #endregion // -->  OriginalView  <--

            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                // Counts are again looked up only at depth 1, here keyed by the id of the revision
                // itself rather than a live block.
                if(depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, entityId);
                }
                              
                // The scalar fields come from the revision's Instance, so a revision view shows
                // the name, stereotype and state stored with that revision.
                resultViewData.IsEncapsulated = sourceEntity.IsEncapsulated;              
                resultViewData.Name = sourceEntity.Instance.Name;
              
                if( sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                
                
                if( sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                                       
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
                

                
                // The same view data types as the live path are requested, here fed with revision
                // items, so nested children of a revision render in the same shape as live ones.
                resultViewData.Parts = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeBlockAggregationViewData>(session, parts, depth, filter, counts);
                resultViewData.StandardPorts = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeStandardPortViewData>(session, standardPorts, depth, filter, counts);
                resultViewData.ValueProperties = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeValuePropertyViewData>(session, valueProperties, depth, filter, counts);
                resultViewData.FlowPorts = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeFlowPortViewData>(session, flowPorts, depth, filter, counts);
                resultViewData.InternalBlockDiagrams = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeInternalBlockDiagramViewData>(session, internalBlockDiagrams, depth, filter, counts);
                resultViewData.FlowProperties = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeFlowPropertyViewData>(session, flowProperties, depth, filter, counts);
                resultViewData.ReferenceProperties = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeReferencePropertyViewData>(session, referenceProperties, depth, filter, counts);
                resultViewData.Ports = ViewDataServiceFactory.QueryViewDataCollection<BlockNodePortViewData>(session, ports, depth, filter, counts);
                resultViewData.BlockOperations = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeBlockOperationViewData>(session, blockOperations, depth, filter, counts);
                // No owner is resolved after the collections, unlike CopyFromEntity, so any
                // OwnerEntityId already on resultViewData is kept.
                resultViewData.CustomElements = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeCustomElementViewData>(session, customElements, depth, filter, counts);

                                                              
            }
            }
        #endregion // EntityRevisionViewDataServiceBase Overrides
        #endregion // Public methods
    }
}
