/*
 * Answers context-relationship commands for block and internal block diagram nodes by turning each
 * requested node into rows for a context dialog. ExecuteCommand maps an operation id string to one
 * of four public methods. Each method reads a semantic element id from the input view datas, loads
 * that entity through EntityService, and passes it to an entries builder picked by the entity's
 * runtime type. That builder appends rows to a list owned by the calling method. The builder also
 * receives a map from entity types to view data full names, collected from the element and
 * relationship information view datas in the same input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
	/// <summary>
	/// Has no fields, so every call makes its own entry list and type map and calls do not depend
	/// on one another.
	/// </summary>
	public class BlockDiagramContextCommandsService : IModelService
	{
        /// <summary>
        /// Gets GetInternalBlockDiagramRequirementContextRelationships
        /// </summary>
        /// <param name="session">RIA session</param>
        /// <param name="contextEntity">Context entity</param>
        /// <param name="inputViewDatas">Infrmation about the context elements</param>
        /// <param name="filter">Filters</param>
        public ViewData GetInternalBlockDiagramRequirementContextRelationships(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Precondition: the input must be non-empty and its first item a
            // NodeContextInformationViewData; First throws on an empty sequence and the cast
            // throws on any other type.
            var semanticElementId = ((NodeContextInformationViewData)inputViewDatas.First()).SemanticElementId;
            var entries = new List<ShowNodeContextEntryViewData>();

            var entity = EntityService.QueryEntity(session, semanticElementId);

            // If the entity is not a domain entity wrapper, no builder runs and the dialog comes
            // back with an empty entry list.
            if (entity is IDomainEntityWrapper)
            {
                // The type map is only collected on this branch, so a non-wrapper entity costs no
                // view data type lookups.
                var entityTypeToViewDataInformation = CollectEntityTypeToViewDataTypeFullNameInformation(session, inputViewDatas);
                var domainEntity = (IDomainEntityWrapper)entity;
                // This is the only line that differs from
                // GetBlockDiagramRequirementContextRelationships, which uses the non-internal
                // builder.
                var blockDiagramRequirementContextEntriesBuilder = new InternalBlockDiagramRequirementContextEntriesBuilder();
                blockDiagramRequirementContextEntriesBuilder.BuildEntries(session, 
                    domainEntity, 
                    entries, 
                    entityTypeToViewDataInformation);
            }

            return new ShowNodeContextDialogData { Entries = new ViewDataCollection<ShowNodeContextEntryViewData>(entries) };
        }

        /// <summary>
        /// Gets GetBlockDiagramRequirementContextRelationships
        /// </summary>
        /// <param name="session">RIA session</param>
        /// <param name="contextEntity">Context entity</param>
        /// <param name="inputViewDatas">Infrmation about the context elements</param>
        /// <param name="filter">Filters</param>
        public ViewData GetBlockDiagramRequirementContextRelationships(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var semanticElementId = ((NodeContextInformationViewData)inputViewDatas.First()).SemanticElementId;
            var entries = new List<ShowNodeContextEntryViewData>();

            var entity = EntityService.QueryEntity(session, semanticElementId);

            if (entity is IDomainEntityWrapper)
            {
                var entityTypeToViewDataInformation = CollectEntityTypeToViewDataTypeFullNameInformation(session, inputViewDatas);
                var domainEntity = (IDomainEntityWrapper)entity;
                // Uses the block diagram builder, where the internal block diagram variant uses
                // InternalBlockDiagramRequirementContextEntriesBuilder.
                var blockDiagramRequirementContextEntriesBuilder = new BlockDiagramRequirementContextEntriesBuilder();
                blockDiagramRequirementContextEntriesBuilder.BuildEntries(session, 
                    domainEntity, 
                    entries, 
                    entityTypeToViewDataInformation);
            }

            return new ShowNodeContextDialogData { Entries = new ViewDataCollection<ShowNodeContextEntryViewData>(entries) };
        }

        /// <summary>
        /// Gets GetContextRelationships
        /// </summary>
        /// <param name="session">RIA session</param>
        /// <param name="contextEntity">Context entity</param>
        /// <param name="inputViewDatas">Infrmation about the context elements</param>
        /// <param name="filter">Filters</param>
        public ViewData GetContextRelationships(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
            // These ids stay null unless the first input is the custom variant; only the
            // BlockInterface and Port branches of BuildEntries read them.
            EntityId semanticElementId = null;
            EntityId internalBlockDiagramContextBlockId = null;
            EntityId internalBlockDiagramId = null;
	        
            // The custom variant also carries the internal block diagram id and the id of its
            // context block.
            if (inputViewDatas.First() is CustomNodeContextInformationViewData)
            {
                var viewData = ((CustomNodeContextInformationViewData)inputViewDatas.First());
                semanticElementId = viewData.SemanticElementId;
                internalBlockDiagramContextBlockId = viewData.InternalBlockDiagramContextBlockId;
                internalBlockDiagramId = viewData.InternalBlockDiagramId;
            }
            else
	        {
	            // Any first item that is neither variant makes this cast throw before the entity
	            // is queried.
	            semanticElementId = ((NodeContextInformationViewData)inputViewDatas.First()).SemanticElementId;
	        }
			
			var entries = new List<ShowNodeContextEntryViewData>();

		    var entity = EntityService.QueryEntity(session, semanticElementId);

            // False marks this as the general context request rather than the internal block
            // diagram one, which only changes the Port builder's behaviour.
            BuildEntries(session, 
                entity,
                internalBlockDiagramId, 
                internalBlockDiagramContextBlockId, 
                entries, 
                inputViewDatas, false);

            // The only method that sets IsOwnerColumnVisible; the other three leave it at its
            // default.
            return new ShowNodeContextDialogData { Entries = new ViewDataCollection<ShowNodeContextEntryViewData>(entries), IsOwnerColumnVisible = true };
		}

        /// <summary>
        /// Picks one builder from the entity's runtime type and lets it append rows to
        /// entryViewDatas. The if chain stops at the first matching test, so an entity that
        /// satisfies several tests gets the earliest builder; a new, more specific type must go
        /// above any type it also matches. A null entity, or one matching no branch, adds nothing,
        /// although the type map is still collected.
        /// </summary>
        private void BuildEntries(RiaSession session, 
            object entity, 
            EntityId internalBlockDiagramId, 
            EntityId internalBlockDiagramContextBlockId, 
            List<ShowNodeContextEntryViewData> entryViewDatas, 
            IEnumerable<ViewData> inputViewDatas, 
            bool isShowContextOfInternalBlockDiagram)
        {
            var entityTypeToViewDataInformation = CollectEntityTypeToViewDataTypeFullNameInformation(session, inputViewDatas);

            if (entity is FlowPortPart)
            {
                var flowPortPart = (FlowPortPart)entity;
                var entriesBuilder = new FlowPortPartContextEntriesBuilder();
                entriesBuilder.BuildEntries(session, flowPortPart, entryViewDatas, entityTypeToViewDataInformation);
            }
            else if (entity is FlowPort)
            {
                var flowPort = (FlowPort)entity;
                var entriesBuilder = new FlowPortContextEntriesBuilder();
                entriesBuilder.BuildEntries(session, flowPort, entryViewDatas, entityTypeToViewDataInformation);
            }
            else if (entity is StandardPortPart)
            {
                var standardPortPart = (StandardPortPart)entity;
                var entriesBuilder = new StandardPortPartContextEntriesBuilder();
                entriesBuilder.BuildEntries(session, standardPortPart, entryViewDatas, entityTypeToViewDataInformation);
            }
            else if (entity is StandardPort)
            {
                var standardPort = (StandardPort)entity;
                var entriesBuilder = new StandardPortContextEntriesBuilder();
                entriesBuilder.BuildEntries(session, standardPort, entryViewDatas, entityTypeToViewDataInformation);
            }
            else if (entity is BlockInterface)
            {
                var blockInterface = (BlockInterface)entity;
                var entriesBuilder = new InternalBlockInterfaceContextEntriesBuilder();
                // Only the interface builder receives the context block id, which is null unless
                // the caller sent the custom view data.
                entriesBuilder.BuildEntries(session, blockInterface, internalBlockDiagramContextBlockId, entryViewDatas, entityTypeToViewDataInformation);
            }
            else if (entity is Block)
            {
                var block = (Block)entity;
                var entriesBuilder = new BlockContextEntriesBuilder();
                entriesBuilder.BuildEntries(session, block, entryViewDatas, entityTypeToViewDataInformation);
            }
            else if (entity is BlockAggregation)
            {
                var blockAggregation = (BlockAggregation)entity;
                var entriesBuilder = new BlockAggregationContextEntriesBuilder();
                entriesBuilder.BuildEntries(session, blockAggregation, entryViewDatas, entityTypeToViewDataInformation);
            }
            else if (entity is ReferenceProperty)
            {
                var referenceProperty = (ReferenceProperty)entity;
                var entriesBuilder = new ReferencePropertyContextEntriesBuilder();
                entriesBuilder.BuildEntries(session, referenceProperty, entryViewDatas, entityTypeToViewDataInformation);
            }
            else if (entity is Port)
            {
                var port = (Port)entity;
                // The Port builder takes the diagram id and the internal-diagram flag through its
                // constructor rather than through BuildEntries.
                var entriesBuilder = new PortContextEntriesBuilder(internalBlockDiagramId, isShowContextOfInternalBlockDiagram);
                entriesBuilder.BuildEntries(session, port, entryViewDatas, entityTypeToViewDataInformation);
            }
            else if (entity is PortPart)
            {
                var portPart = (PortPart)entity;
                var entriesBuilder = new PortPartContextEntriesBuilder();
                entriesBuilder.BuildEntries(session, portPart, entryViewDatas, entityTypeToViewDataInformation);
            }
        }

        /// <summary>
        /// OfType keeps only the two information view data kinds and skips the rest, such as the
        /// NodeContextInformationViewData items. Each kept item resolves its full name to an entity
        /// type through the session and is added under that type. Element infos are added first,
        /// then relationship infos. For example, two element infos and one relationship info give
        /// three Add calls in that order.
        /// </summary>
        private ViewDataTypeInformation CollectEntityTypeToViewDataTypeFullNameInformation(RiaSession session, IEnumerable<ViewData> inputViewDatas)
        {
            var nodeContextElementInformationViewDatas = inputViewDatas.OfType<NodeContextElementInformationViewData>();
            var nodeContextRelationshipInformationViewDatas = inputViewDatas.OfType<NodeContextRelationshipInformationViewData>();

            var entityTypeToViewDataInformation = new ViewDataTypeInformation();

            foreach (var viewDataInformation in nodeContextElementInformationViewDatas)
            {
                var type = ViewDataServiceFactory.GetEntityTypeFromViewDataTypeId(session, viewDataInformation.ViewDataFullName);
                entityTypeToViewDataInformation.Add(type, viewDataInformation.ViewDataFullName);
            }

            foreach (var viewDataInformation in nodeContextRelationshipInformationViewDatas)
            {
                var type = ViewDataServiceFactory.GetEntityTypeFromViewDataTypeId(session, viewDataInformation.ViewDataFullName);
                entityTypeToViewDataInformation.Add(type, viewDataInformation.ViewDataFullName);
            }

            return entityTypeToViewDataInformation;
        }

        /// <summary>
        /// Compares the operation id with == on strings, so the match is exact and case-sensitive.
        /// Each known id assigns retVal before the return.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData retVal = null;

            if (operationId == "GetContextRelationships")
            {
                retVal = GetContextRelationships(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetBlockDiagramRequirementContextRelationships")
            {
                retVal = GetBlockDiagramRequirementContextRelationships(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetInternalBlockDiagramRequirementContextRelationships")
            {
                retVal = GetInternalBlockDiagramRequirementContextRelationships(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetInternalBlockDiagramContextRelationships")
            {
                retVal = GetInternalBlockDiagramContextRelationships(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // An unknown or null id throws a general Exception whose message contains that id,
                // so no caller ever gets a null result back.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return retVal;
        }

        /// <summary>
        /// Gets GetInternalBlockDiagramContextRelationships
        /// </summary>
        /// <param name="session">RIA session</param>
        /// <param name="contextEntity">Context entity</param>
        /// <param name="inputViewDatas">Infrmation about the context elements</param>
        /// <param name="filter">Filters</param>
        public ViewData GetInternalBlockDiagramContextRelationships(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Neither id is set in this method, so BuildEntries always receives null for both
            // here.
            var entries = new List<ShowNodeContextEntryViewData>();
            EntityId internalBlockDiagramContextBlockId = null;
            EntityId internalBlockDiagramId = null;
            
            // Unlike the other commands, which read only the first input item, this one handles
            // every NodeContextInformationViewData and collects all their rows in one list. For
            // example, three selected nodes give three lookups and three builder runs, all into
            // entries.
            foreach (var viewDataInformation in inputViewDatas.OfType<NodeContextInformationViewData>())
            {
                var semanticElementId = viewDataInformation.SemanticElementId;
                var entity = EntityService.QueryEntity(session, semanticElementId);

                // True selects the internal block diagram behaviour of the Port builder. The type
                // map is rebuilt from the full input on every pass, so for three nodes it is
                // collected three times.
                BuildEntries(session,
                    entity,
                    internalBlockDiagramId,
                    internalBlockDiagramContextBlockId,
                    entries,
                    inputViewDatas, 
                    true);
            }

            // The owner column flag is not set here, so the dialog uses its default for that
            // column.
            return new ShowNodeContextDialogData { Entries = new ViewDataCollection<ShowNodeContextEntryViewData>(entries) };
        }
    }
}
