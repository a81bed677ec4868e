/*
 * Builds a BlockViewData from a Block entity and also supplies Block entities as extra children of
 * package and pattern view data. CopyFromEntity overrides the base class hook. For each child
 * collection it either loads the filtered items or keeps a count already held in childCounts, and
 * the choice depends on the remaining depth. It then passes the items or counts to
 * ViewDataServiceFactory, which builds the nested view data: lazy placeholders at depth 0, and
 * expanded collections with grandchild counts below that. The static LoadExtendingEntities works
 * the other way round: it yields Blocks for a parent view data type that exposes an
 * "AdditionalChildren" extension point.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

    /// <summary>
    /// Only the Block-specific copy step lives here; GetItems and GetGrandChildCounts are used
    /// unqualified and come from EntityViewDataServiceBase, including from the static method below.
    /// </summary>
    public class BlockViewDataService: EntityViewDataServiceBase<BlockViewData, Block>
    {
        /// <summary>
        /// When sourceEntity is null, only the owner id and the current element state are filled,
        /// both from parentEntity. depth is how many levels below this block may still be expanded,
        /// and filter is passed to every GetItems and factory call. childCounts holds counts known
        /// in advance, so a child query can be skipped.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, BlockViewData resultViewData, Object parentEntity, Block sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            Int32 newDepth = Math.Max(0, depth - 1);
            IEnumerable<StandardPort> StandardPortsData = new List<StandardPort>();
            long? StandardPorts = null;
            if(sourceEntity != null)
            {
                // This test is the same for all nine counted collections. Items are loaded when
                // depth is above 0 or no count is cached. Only at depth 0 with a cached count is
                // the query skipped: the Data list stays empty and the count is kept. Example:
                // depth 0 with a cached count of 7 gives an empty list and StandardPorts = 7.
                // Depth 0 with no cached count loads the items and leaves the count null.
                if((depth > 0) || !childCounts.GetChildCount("StandardPorts").HasValue)
                {
                    StandardPortsData = GetItems<StandardPort>(session, sourceEntity.StandardPorts, "StandardPorts", filter);
                }
                else 	if(sourceEntity != null)
                {
                    StandardPorts = childCounts.GetChildCount("StandardPorts");;
                }
            }
            IEnumerable<InternalBlockDiagram> InternalBlockDiagramsData = new List<InternalBlockDiagram>();
            long? InternalBlockDiagrams = null;
            if(sourceEntity != null)
            {
                if((depth > 0) || !childCounts.GetChildCount("InternalBlockDiagrams").HasValue)
                {
                    InternalBlockDiagramsData = GetItems<InternalBlockDiagram>(session, sourceEntity.InternalBlockDiagrams, "InternalBlockDiagrams", filter);
                }
                else 	if(sourceEntity != null)
                {
                    InternalBlockDiagrams = childCounts.GetChildCount("InternalBlockDiagrams");;
                }
            }
            IEnumerable<FlowPort> FlowPortsData = new List<FlowPort>();
            long? FlowPorts = null;
            if(sourceEntity != null)
            {
                if((depth > 0) || !childCounts.GetChildCount("FlowPorts").HasValue)
                {
                    FlowPortsData = GetItems<FlowPort>(session, sourceEntity.FlowPorts, "FlowPorts", filter);
                }
                else 	if(sourceEntity != null)
                {
                    FlowPorts = childCounts.GetChildCount("FlowPorts");;
                }
            }
            IEnumerable<ValueProperty> ValuePropertiesData = new List<ValueProperty>();
            long? ValueProperties = null;
            if(sourceEntity != null)
            {
                if((depth > 0) || !childCounts.GetChildCount("ValueProperties").HasValue)
                {
                    ValuePropertiesData = GetItems<ValueProperty>(session, sourceEntity.ValueProperties, "ValueProperties", filter);
                }
                else 	if(sourceEntity != null)
                {
                    ValueProperties = childCounts.GetChildCount("ValueProperties");;
                }
            }
            IEnumerable<BlockAggregation> PartsData = new List<BlockAggregation>();
            long? Parts = null;
            if(sourceEntity != null)
            {
                if((depth > 0) || !childCounts.GetChildCount("Parts").HasValue)
                {
                    // The cached count is looked up under "Parts", but the items come from the
                    // BlockAggregations navigation and GetItems gets the name "BlockAggregations";
                    // the result ends up in the view data's Parts property.
                    PartsData = GetItems<BlockAggregation>(session, sourceEntity.BlockAggregations, "BlockAggregations", filter);
                }
                else 	if(sourceEntity != null)
                {
                    Parts = childCounts.GetChildCount("Parts");;
                }
            }
            IEnumerable<GeneralisationSet> GeneralisationSetsData = new List<GeneralisationSet>();
            long? GeneralisationSets = null;
            if(sourceEntity != null)
            {
                if((depth > 0) || !childCounts.GetChildCount("GeneralisationSets").HasValue)
                {
                    GeneralisationSetsData = GetItems<GeneralisationSet>(session, sourceEntity.GeneralisationSets, "GeneralisationSets", filter);
                }
                else 	if(sourceEntity != null)
                {
                    GeneralisationSets = childCounts.GetChildCount("GeneralisationSets");;
                }
            }
            IEnumerable<FlowProperty> FlowPropertiesData = new List<FlowProperty>();
            long? FlowProperties = null;
            if(sourceEntity != null)
            {
                if((depth > 0) || !childCounts.GetChildCount("FlowProperties").HasValue)
                {
                    FlowPropertiesData = GetItems<FlowProperty>(session, sourceEntity.FlowProperties, "FlowProperties", filter);
                }
                else 	if(sourceEntity != null)
                {
                    FlowProperties = childCounts.GetChildCount("FlowProperties");;
                }
            }
            IEnumerable<ReferenceProperty> ReferencePropertiesData = new List<ReferenceProperty>();
            long? ReferenceProperties = null;
            if(sourceEntity != null)
            {
                if((depth > 0) || !childCounts.GetChildCount("ReferenceProperties").HasValue)
                {
                    // Here too the count key ("ReferenceProperties") differs from the navigation
                    // and name used to load the items ("ChildReferenceProperties").
                    ReferencePropertiesData = GetItems<ReferenceProperty>(session, sourceEntity.ChildReferenceProperties, "ChildReferenceProperties", filter);
                }
                else 	if(sourceEntity != null)
                {
                    ReferenceProperties = childCounts.GetChildCount("ReferenceProperties");;
                }
            }
            IEnumerable<Port> PortsData = new List<Port>();
            long? Ports = null;
            if(sourceEntity != null)
            {
                if((depth > 0) || !childCounts.GetChildCount("Ports").HasValue)
                {
                    PortsData = GetItems<Port>(session, sourceEntity.Ports, "Ports", filter);
                }
                else 	if(sourceEntity != null)
                {
                    Ports = childCounts.GetChildCount("Ports");;
                }
            }
            IEnumerable<BlockOperation> BlockOperationsData = new List<BlockOperation>();
            // BlockOperations and CustomElements have no count shortcut: they are loaded whenever
            // sourceEntity exists, whatever the depth.
            if(sourceEntity != null)
            {
                BlockOperationsData = GetItems<BlockOperation>(session, sourceEntity.BlockOperations, "BlockOperations", filter);
            }
            IEnumerable<CustomElement> CustomElementsData = new List<CustomElement>();
            if(sourceEntity != null)
            {
                CustomElementsData = GetItems<CustomElement>(session, sourceEntity.CustomElements, "CustomElements", filter);
            }
            IEnumerable<KeyValuePair<Object, Type>> AdditionalChildren = new List<KeyValuePair<Object, Type>>();
            Dictionary<String, long> ExtensionChildrenCounts = null;
            if((sourceEntity != null) && (depth > 0))
            {
                AdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<BlockViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if(sourceEntity != null)
            {
                ExtensionChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                AdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<BlockViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }

			// The stereotype hierarchy is computed only when the instance has a stereotype;
			// otherwise the property keeps whatever value it had.
			if(sourceEntity != null && sourceEntity.Instance.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}

            // All view data properties are filled only in this branch. The owner id comes from the
            // Package when there is one, else from ParentAsPattern. If neither is set,
            // OwnerEntityId is not assigned here.
            if(sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only at depth 1, where the children are expanded
				// but their own children are not. A single lookup by this block's entity id feeds
				// every child collection. At any other depth null is passed.
				if( depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
                
                // Initiate every property
				resultViewData.Name = sourceEntity.Instance.Name;
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// The current element state is queried from the underlying instance with the full
				// depth and filter, not from the Block wrapper.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				resultViewData.BlockOperations = ViewDataServiceFactory.QueryViewDataCollection<BlockOperationViewData>(session, BlockOperationsData, depth, filter, grandChildCounts);
				resultViewData.CustomElements = ViewDataServiceFactory.QueryViewDataCollection<CustomElementViewData>(session, CustomElementsData, depth, filter, grandChildCounts);
				// At depth 0 each collection is built from the count and the Data list. Exactly
				// one of the two carries content: a count with an empty list, or a loaded list
				// with a null count. Below depth 0, loaded items are always used, together with
				// depth, filter and grandChildCounts.
				if(depth == 0)
				{
					resultViewData.StandardPorts = ViewDataServiceFactory.QueryLazyViewDataCollection<StandardPortViewData>(session, StandardPorts, StandardPortsData);
					resultViewData.InternalBlockDiagrams = ViewDataServiceFactory.QueryLazyViewDataCollection<InternalBlockDiagramViewData>(session, InternalBlockDiagrams, InternalBlockDiagramsData);
					resultViewData.FlowPorts = ViewDataServiceFactory.QueryLazyViewDataCollection<FlowPortViewData>(session, FlowPorts, FlowPortsData);
					resultViewData.ValueProperties = ViewDataServiceFactory.QueryLazyViewDataCollection<ValuePropertyViewData>(session, ValueProperties, ValuePropertiesData);
					resultViewData.Parts = ViewDataServiceFactory.QueryLazyViewDataCollection<BlockAggregationViewData>(session, Parts, PartsData);
					resultViewData.GeneralisationSets = ViewDataServiceFactory.QueryLazyViewDataCollection<GeneralisationSetViewData>(session, GeneralisationSets, GeneralisationSetsData);
					resultViewData.FlowProperties = ViewDataServiceFactory.QueryLazyViewDataCollection<FlowPropertyViewData>(session, FlowProperties, FlowPropertiesData);
					resultViewData.ReferenceProperties = ViewDataServiceFactory.QueryLazyViewDataCollection<ReferencePropertyViewData>(session, ReferenceProperties, ReferencePropertiesData);
					resultViewData.Ports = ViewDataServiceFactory.QueryLazyViewDataCollection<PortViewData>(session, Ports, PortsData);
				}
				else
				{
					resultViewData.StandardPorts = ViewDataServiceFactory.QueryLazyViewDataCollection<StandardPortViewData>(session, StandardPortsData, depth, filter, grandChildCounts);
					resultViewData.InternalBlockDiagrams = ViewDataServiceFactory.QueryLazyViewDataCollection<InternalBlockDiagramViewData>(session, InternalBlockDiagramsData, depth, filter, grandChildCounts);
					resultViewData.FlowPorts = ViewDataServiceFactory.QueryLazyViewDataCollection<FlowPortViewData>(session, FlowPortsData, depth, filter, grandChildCounts);
					resultViewData.ValueProperties = ViewDataServiceFactory.QueryLazyViewDataCollection<ValuePropertyViewData>(session, ValuePropertiesData, depth, filter, grandChildCounts);
					resultViewData.Parts = ViewDataServiceFactory.QueryLazyViewDataCollection<BlockAggregationViewData>(session, PartsData, depth, filter, grandChildCounts);
					resultViewData.GeneralisationSets = ViewDataServiceFactory.QueryLazyViewDataCollection<GeneralisationSetViewData>(session, GeneralisationSetsData, depth, filter, grandChildCounts);
					resultViewData.FlowProperties = ViewDataServiceFactory.QueryLazyViewDataCollection<FlowPropertyViewData>(session, FlowPropertiesData, depth, filter, grandChildCounts);
					resultViewData.ReferenceProperties = ViewDataServiceFactory.QueryLazyViewDataCollection<ReferencePropertyViewData>(session, ReferencePropertiesData, depth, filter, grandChildCounts);
					resultViewData.Ports = ViewDataServiceFactory.QueryLazyViewDataCollection<PortViewData>(session, PortsData, depth, filter, grandChildCounts);
				}

				// The collection is typed as plain ViewData because each pair from
				// LoadExtendingEntities carries its own view data type. ExtensionChildrenCounts is
				// non-null only when depth is 0 or below.
				resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, AdditionalChildren, depth, filter, grandChildCounts, ExtensionChildrenCounts);
				
				// Properly set the OwnerEntityId on the viewdata: 
				if (sourceEntity.Package != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				else if (sourceEntity.ParentAsPattern != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
            }
            else
            {
				// With no source entity the collections are left unset. The owner falls back to
				// parentEntity's id when a parent is given. The element state is initialised from
				// the parent through InitViewData instead of being queried.
				if (parentEntity != null)				
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }

        }

        /// <summary>
        /// Returns all extending entities
        /// </summary>
		public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
		{
		// This method is an iterator, so nothing runs until the result is enumerated. The parent
		// view data type is matched by its full name, together with the extension point name and
		// the runtime type of parentEntity. Both tests run, but the names differ, so at most one
		// of them yields. When neither matches, the sequence is empty.
		if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
		{
		// The package's blocks go through GetItems under the name "Blocks", so the filter applies
		// before each block is paired with BlockViewData.
		foreach(Block entity in GetItems<Block>(session, ((IPackage)parentEntity).GetBlocks(session), "Blocks", filter))
		{
			yield return new KeyValuePair<Object, Type>(entity, typeof(BlockViewData));
		}
		} //End if
		if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
		{
		// For a pattern, the blocks come from GetPatternBlocks and are filtered under the name
		// "PatternBlocks". Each one is still shown with BlockViewData.
		foreach(Block entity in GetItems<Block>(session, ((Pattern)parentEntity).GetPatternBlocks(session), "PatternBlocks", filter))
		{
			yield return new KeyValuePair<Object, Type>(entity, typeof(BlockViewData));
		}
		} //End if
		}
    }
}
