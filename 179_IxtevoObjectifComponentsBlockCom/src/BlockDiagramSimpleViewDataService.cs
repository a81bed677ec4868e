/*
 * Fills the simple view data of a block diagram from either a live BlockDiagram or a
 * BlockDiagramRevision. Both overrides follow one path: they gather each child collection of the
 * diagram through GetItems with the caller's filter, and gather extension entities registered
 * under "AdditionalChildren". They then copy the name and stereotype and turn each gathered
 * collection into child view data through ViewDataServiceFactory. Only the live-entity path also
 * records an owner id, taken from the package, the pattern parent, or the given parent entity.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	#region References

	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;

	#endregion
	/// <summary>
	/// The generic arguments tie CopyFromEntity to BlockDiagram and CopyFromEntityRevision to
	/// BlockDiagramRevision, and both fill the same BlockDiagramSimpleViewData type.
	/// </summary>
	public class BlockDiagramSimpleViewDataService : EntityAndRevisionViewDataServiceBase<BlockDiagramSimpleViewData, 
		BlockDiagram, BlockDiagramRevision
	>
    {
        #region Protected Methods

        /// <summary>
        /// Writes into the supplied resultViewData instead of returning one, and entityType is not
        /// read. When sourceEntity is null, the only value that can be set is OwnerEntityId, and
        /// only if parentEntity is given.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session, 
            BlockDiagramSimpleViewData resultViewData, 
            object parentEntity, 
            BlockDiagram sourceEntity,
            System.Type entityType,
            int depth, 
            IEnumerable<Filter> filter
        )
        {

            int childDepth = System.Math.Max(0, depth - 1);
            #region BlockNodes Children Handling

            // Starting from an empty list keeps the variable non-null when sourceEntity is null;
            // every child collection below uses the same pattern.
            IEnumerable<BlockNode> blockNodesItems = new List<BlockNode>();
			if(sourceEntity != null){
				// GetItems receives the raw navigation collection, the filter list and the
				// property name as a string from nameof (here "BlockNodes"), so renaming the
				// property changes the string GetItems sees.
				blockNodesItems = GetItems<BlockNode>(
					session, 
					sourceEntity.BlockNodes, 
                    nameof(sourceEntity.BlockNodes),
					filter);
			}

            #endregion

            #region BlockInterfaceNodes Children Handling

            IEnumerable<BlockInterfaceNode> blockInterfaceNodesItems = new List<BlockInterfaceNode>();
			if(sourceEntity != null){
				blockInterfaceNodesItems = GetItems<BlockInterfaceNode>(
					session, 
					sourceEntity.BlockInterfaceNodes, 
                    nameof(sourceEntity.BlockInterfaceNodes),
					filter);
			}

            #endregion

            #region SignalNodes Children Handling

            IEnumerable<SignalNode> signalNodesItems = new List<SignalNode>();
			if(sourceEntity != null){
				signalNodesItems = GetItems<SignalNode>(
					session, 
					sourceEntity.SignalNodes, 
                    nameof(sourceEntity.SignalNodes),
					filter);
			}

            #endregion

            #region UnitNodes Children Handling

            IEnumerable<UnitNode> unitNodesItems = new List<UnitNode>();
			if(sourceEntity != null){
				unitNodesItems = GetItems<UnitNode>(
					session, 
					sourceEntity.UnitNodes, 
                    nameof(sourceEntity.UnitNodes),
					filter);
			}

            #endregion

            #region QuantityKindNodes Children Handling

            IEnumerable<QuantityKindNode> quantityKindNodesItems = new List<QuantityKindNode>();
			if(sourceEntity != null){
				quantityKindNodesItems = GetItems<QuantityKindNode>(
					session, 
					sourceEntity.QuantityKindNodes, 
                    nameof(sourceEntity.QuantityKindNodes),
					filter);
			}

            #endregion

            #region ValueTypeNodes Children Handling

            IEnumerable<BlockValueTypeNode> valueTypeNodesItems = new List<BlockValueTypeNode>();
			if(sourceEntity != null){
				valueTypeNodesItems = GetItems<BlockValueTypeNode>(
					session, 
					sourceEntity.ValueTypeNodes, 
                    nameof(sourceEntity.ValueTypeNodes),
					filter);
			}

            #endregion

            #region FlowSpecificationNodes Children Handling

            IEnumerable<FlowSpecificationNode> flowSpecificationNodesItems = new List<FlowSpecificationNode>();
			if(sourceEntity != null){
				flowSpecificationNodesItems = GetItems<FlowSpecificationNode>(
					session, 
					sourceEntity.FlowSpecificationNodes, 
                    nameof(sourceEntity.FlowSpecificationNodes),
					filter);
			}

            #endregion

            #region BlockAggregationLinks Children Handling

            IEnumerable<BlockAggregationLink> blockAggregationLinksItems = new List<BlockAggregationLink>();
			if(sourceEntity != null){
				blockAggregationLinksItems = GetItems<BlockAggregationLink>(
					session, 
					sourceEntity.BlockAggregationLinks, 
                    nameof(sourceEntity.BlockAggregationLinks),
					filter);
			}

            #endregion

			#region AdditionalChildren Child Handling

			// Extension entities arrive as untyped object/Type pairs rather than a typed list.
			IEnumerable< KeyValuePair<object,System.Type> > additionalChildrenItems = new List<KeyValuePair<object,System.Type> >();
			if(sourceEntity != null)
			{
				// The lookup key "AdditionalChildren" is the same name as the view data property
				// these entities end up in at the bottom of the method.
				additionalChildrenItems = ViewDataServiceFactory.LoadExtendingEntities< BlockDiagramSimpleViewData >(session, "AdditionalChildren", sourceEntity, filter);
			}


			#endregion
			// All copying happens only for a non-null source, so the empty default lists above are
			// never handed to the factory.
			if (sourceEntity != null)
			{
				GrandChildCounts currentGrandChildCounts = null;
				// Grand-child counts are fetched only when depth is exactly 1; at any other depth,
				// for example 0 or 2, null is passed to every child query below.
				if (depth == 1)
				{
					EntityId currentEntityId = EntityService.GetEntityId(session, sourceEntity);
					currentGrandChildCounts = this.GetGrandChildCounts(session, currentEntityId);
				}

                // Name and stereotype are read from the diagram's Instance, not from the diagram
                // itself.
                resultViewData.Name = sourceEntity.Instance.Name;
                // Without a stereotype, StereoTypeId and StereoTypeName keep whatever values
                // resultViewData already had.
                if(sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
				// Each of the eight typed child collections is converted with the caller's depth
				// unchanged and the same counts object, so all of them share one GrandChildCounts
				// or all get null.
				resultViewData.SimpleBlockNodes = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeSimpleViewData>(
					session, 
					blockNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleBlockInterfaceNodes = ViewDataServiceFactory.QueryViewDataCollection<BlockInterfaceNodeSimpleViewData>(
					session, 
					blockInterfaceNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleSignalNodes = ViewDataServiceFactory.QueryViewDataCollection<SignalNodeSimpleViewData>(
					session, 
					signalNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleUnitNodes = ViewDataServiceFactory.QueryViewDataCollection<UnitNodeSimpleViewData>(
					session, 
					unitNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleQuantityKindNodes = ViewDataServiceFactory.QueryViewDataCollection<QuantityKindNodeSimpleViewData>(
					session, 
					quantityKindNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleValueTypeNodes = ViewDataServiceFactory.QueryViewDataCollection<BlockValueTypeNodeSimpleViewData>(
					session, 
					valueTypeNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleFlowSpecificationNodes = ViewDataServiceFactory.QueryViewDataCollection<FlowSpecificationNodeSimpleViewData>(
					session, 
					flowSpecificationNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleBlockAggregationLinks = ViewDataServiceFactory.QueryViewDataCollection<BlockAggregationLinkSimpleViewData>(
					session, 
					blockAggregationLinksItems, 
					depth
				, filter, currentGrandChildCounts);
				// Extension children are typed only as the base ViewData, because the pairs may
				// carry entities of different types.
				resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection< ViewData >(
					session, 
					additionalChildrenItems, 
					depth, filter, currentGrandChildCounts
				);
				// Owner resolution takes the first match: Package, then ParentAsPattern. A diagram
				// with both set gets the package's id because of the return. With neither set,
				// OwnerEntityId is left untouched.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                    return;  
				}
				if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                    return;   
				}
			}
			else if (parentEntity != null)
			{
				// Reached only when sourceEntity is null, so the view data still carries an owner
				// id, taken from the parent entity.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a BlockDiagramRevision, reading the revision's own child
        /// collections. It never sets OwnerEntityId and never reads parentEntity, so a null
        /// revision leaves resultViewData unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session, 
            BlockDiagramSimpleViewData resultViewData, 
            object parentEntity,
            BlockDiagramRevision sourceEntity,
            int depth, 
            IEnumerable<Filter> filter
        )
        {

            int childDepth = System.Math.Max(0, depth - 1);
            #region BlockNodes Children Handling

            // The revision collections hold revision types such as BlockNodeRevision, yet below
            // they are converted into the same simple view data types as live children.
            IEnumerable<BlockNodeRevision> blockNodesItems = new List<BlockNodeRevision>();
			if(sourceEntity != null){
				blockNodesItems = GetItems<BlockNodeRevision>(
					session, 
					sourceEntity.BlockNodes, 
                    nameof(sourceEntity.BlockNodes),
					filter);
			}

            #endregion

            #region BlockInterfaceNodes Children Handling

            IEnumerable<BlockInterfaceNodeRevision> blockInterfaceNodesItems = new List<BlockInterfaceNodeRevision>();
			if(sourceEntity != null){
				blockInterfaceNodesItems = GetItems<BlockInterfaceNodeRevision>(
					session, 
					sourceEntity.BlockInterfaceNodes, 
                    nameof(sourceEntity.BlockInterfaceNodes),
					filter);
			}

            #endregion

            #region SignalNodes Children Handling

            IEnumerable<SignalNodeRevision> signalNodesItems = new List<SignalNodeRevision>();
			if(sourceEntity != null){
				signalNodesItems = GetItems<SignalNodeRevision>(
					session, 
					sourceEntity.SignalNodes, 
                    nameof(sourceEntity.SignalNodes),
					filter);
			}

            #endregion

            #region UnitNodes Children Handling

            IEnumerable<UnitNodeRevision> unitNodesItems = new List<UnitNodeRevision>();
			if(sourceEntity != null){
				unitNodesItems = GetItems<UnitNodeRevision>(
					session, 
					sourceEntity.UnitNodes, 
                    nameof(sourceEntity.UnitNodes),
					filter);
			}

            #endregion

            #region QuantityKindNodes Children Handling

            IEnumerable<QuantityKindNodeRevision> quantityKindNodesItems = new List<QuantityKindNodeRevision>();
			if(sourceEntity != null){
				quantityKindNodesItems = GetItems<QuantityKindNodeRevision>(
					session, 
					sourceEntity.QuantityKindNodes, 
                    nameof(sourceEntity.QuantityKindNodes),
					filter);
			}

            #endregion

            #region ValueTypeNodes Children Handling

            IEnumerable<BlockValueTypeNodeRevision> valueTypeNodesItems = new List<BlockValueTypeNodeRevision>();
			if(sourceEntity != null){
				valueTypeNodesItems = GetItems<BlockValueTypeNodeRevision>(
					session, 
					sourceEntity.ValueTypeNodes, 
                    nameof(sourceEntity.ValueTypeNodes),
					filter);
			}

            #endregion

            #region FlowSpecificationNodes Children Handling

            IEnumerable<FlowSpecificationNodeRevision> flowSpecificationNodesItems = new List<FlowSpecificationNodeRevision>();
			if(sourceEntity != null){
				flowSpecificationNodesItems = GetItems<FlowSpecificationNodeRevision>(
					session, 
					sourceEntity.FlowSpecificationNodes, 
                    nameof(sourceEntity.FlowSpecificationNodes),
					filter);
			}

            #endregion

            #region BlockAggregationLinks Children Handling

            IEnumerable<BlockAggregationLinkRevision> blockAggregationLinksItems = new List<BlockAggregationLinkRevision>();
			if(sourceEntity != null){
				blockAggregationLinksItems = GetItems<BlockAggregationLinkRevision>(
					session, 
					sourceEntity.BlockAggregationLinks, 
                    nameof(sourceEntity.BlockAggregationLinks),
					filter);
			}

            #endregion

			#region AdditionalChildren Child Handling

			IEnumerable< KeyValuePair<object,System.Type> > additionalChildrenItems = new List<KeyValuePair<object,System.Type> >();
			if(sourceEntity != null)
			{
				// The revision object itself is passed as the entity whose extensions are loaded.
				additionalChildrenItems = ViewDataServiceFactory.LoadExtendingEntities< BlockDiagramSimpleViewData >(session, "AdditionalChildren", sourceEntity, filter);
			}


			#endregion
			if (sourceEntity != null)
			{
				GrandChildCounts currentGrandChildCounts = null;
				// The counts are keyed by the id that EntityService returns for the revision
				// object.
				if (depth == 1)
				{
					EntityId currentEntityId = EntityService.GetEntityId(session, sourceEntity);
					currentGrandChildCounts = this.GetGrandChildCounts(session, currentEntityId);
				}

                resultViewData.Name = sourceEntity.Instance.Name;
                if(sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
				// Uses the same conversions, depth and counts handling as the live path, so the
				// resulting view data does not record whether its children came from revisions.
				resultViewData.SimpleBlockNodes = ViewDataServiceFactory.QueryViewDataCollection<BlockNodeSimpleViewData>(
					session, 
					blockNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleBlockInterfaceNodes = ViewDataServiceFactory.QueryViewDataCollection<BlockInterfaceNodeSimpleViewData>(
					session, 
					blockInterfaceNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleSignalNodes = ViewDataServiceFactory.QueryViewDataCollection<SignalNodeSimpleViewData>(
					session, 
					signalNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleUnitNodes = ViewDataServiceFactory.QueryViewDataCollection<UnitNodeSimpleViewData>(
					session, 
					unitNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleQuantityKindNodes = ViewDataServiceFactory.QueryViewDataCollection<QuantityKindNodeSimpleViewData>(
					session, 
					quantityKindNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleValueTypeNodes = ViewDataServiceFactory.QueryViewDataCollection<BlockValueTypeNodeSimpleViewData>(
					session, 
					valueTypeNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleFlowSpecificationNodes = ViewDataServiceFactory.QueryViewDataCollection<FlowSpecificationNodeSimpleViewData>(
					session, 
					flowSpecificationNodesItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.SimpleBlockAggregationLinks = ViewDataServiceFactory.QueryViewDataCollection<BlockAggregationLinkSimpleViewData>(
					session, 
					blockAggregationLinksItems, 
					depth
				, filter, currentGrandChildCounts);
				resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection< ViewData >(
					session, 
					additionalChildrenItems, 
					depth, filter, currentGrandChildCounts
				);
			}
        }


        #endregion
    }
}
