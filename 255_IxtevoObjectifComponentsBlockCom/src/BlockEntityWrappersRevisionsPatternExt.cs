using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
	/// <summary>
	/// Each method below filters the pattern revision's elements by the full type name of the live
	/// wrapper, not the revision wrapper, so renaming or moving a wrapper class in the
	/// BlockEntityWrappers namespace silently makes its method return an empty list.
	/// </summary>
	[EntityWrapperExtension(typeof(PatternRevision))]
	public static class BlockEntityWrappersRevisionsPatternExt
	{

		/// <summary>
        /// Returns the blocks defined in the pattern revision.
        /// </summary>
        /// <param name="patternRevision">PatternRevision object that is extended.</param>
        /// <param name="session">Entity-service session, used to retrieve additional entity data.</param>
        /// <returns>Returns entity relation property Blocks as a typed collection.</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(BlockRevision))]
        public static IList<BlockRevision> GetPatternBlocks(this PatternRevision patternRevision, RiaSession session)
        {
            // A new list is built on every call, so callers may modify it without touching the
            // pattern revision; an element set with no matches yields an empty list, never null.
            var returnList = new List<BlockRevision>();
            
            // The match on SubtypeName is exact and case-sensitive; elements of a subclass
            // recorded under another subtype name are not included.
            foreach(var e in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block"))
            {
                // Each call wraps the element in a fresh revision wrapper, so two calls return
                // distinct objects for the same element.
                returnList.Add( new BlockRevision(session, e) );
            }

            return returnList;
        }
		/// <summary>
        /// Returns the blockdiagrams defined in the pattern revision.
        /// </summary>
        /// <param name="patternRevision">PatternRevision object that is extended.</param>
        /// <param name="session">Entity-service session, used to retrieve additional entity data.</param>
        /// <returns>Returns entity relation property BlockDiagrams as a typed collection.</returns>
        [SubsetsAttribute(typeof(IElementRevision), "ChildDiagramElements")]
        [ExtensionMethodWrapperType(typeof(BlockDiagramRevision))]
        public static IList<BlockDiagramRevision> GetPatternBlockDiagrams(this PatternRevision patternRevision, RiaSession session)
        {
            var returnList = new List<BlockDiagramRevision>();
            
            // Diagram children are first narrowed to IAbstractDiagramRevision because the
            // BlockDiagramRevision constructor takes that type; children of other types are
            // dropped before the subtype check.
            foreach(var e in patternRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram"))
            {
                returnList.Add( new BlockDiagramRevision(session, e) );
            }

            return returnList;
        }
		/// <summary>
        /// Returns the blockinterfaces defined in the pattern revision.
        /// </summary>
        /// <param name="patternRevision">PatternRevision object that is extended.</param>
        /// <param name="session">Entity-service session, used to retrieve additional entity data.</param>
        /// <returns>Returns entity relation property BlockInterfaces as a typed collection.</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(BlockInterfaceRevision))]
        public static IList<BlockInterfaceRevision> GetPatternBlockInterfaces(this PatternRevision patternRevision, RiaSession session)
        {
            var returnList = new List<BlockInterfaceRevision>();
            
            // Interfaces share the DomainElements source with blocks and the other kinds; only the
            // subtype name keeps the lists apart.
            foreach(var e in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface"))
            {
                returnList.Add( new BlockInterfaceRevision(session, e) );
            }

            return returnList;
        }
		/// <summary>
        /// Returns the units defined in the pattern revision.
        /// </summary>
        /// <param name="patternRevision">PatternRevision object that is extended.</param>
        /// <param name="session">Entity-service session, used to retrieve additional entity data.</param>
        /// <returns>Returns entity relation property Units as a typed collection.</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(UnitRevision))]
        public static IList<UnitRevision> GetPatternUnits(this PatternRevision patternRevision, RiaSession session)
        {
            var returnList = new List<UnitRevision>();
            
            // Same filter pattern as above, keyed on the Unit subtype name.
            foreach(var e in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit"))
            {
                returnList.Add( new UnitRevision(session, e) );
            }

            return returnList;
        }
		/// <summary>
        /// Returns the flowspecifications defined in the pattern revision.
        /// </summary>
        /// <param name="patternRevision">PatternRevision object that is extended.</param>
        /// <param name="session">Entity-service session, used to retrieve additional entity data.</param>
        /// <returns>Returns entity relation property FlowSpecifications as a typed collection.</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(FlowSpecificationRevision))]
        public static IList<FlowSpecificationRevision> GetPatternFlowSpecifications(this PatternRevision patternRevision, RiaSession session)
        {
            var returnList = new List<FlowSpecificationRevision>();
            
            // Same filter pattern, keyed on the FlowSpecification subtype name.
            foreach(var e in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification"))
            {
                returnList.Add( new FlowSpecificationRevision(session, e) );
            }

            return returnList;
        }
		/// <summary>
        /// Returns the signals defined in the pattern revision.
        /// </summary>
        /// <param name="patternRevision">PatternRevision object that is extended.</param>
        /// <param name="session">Entity-service session, used to retrieve additional entity data.</param>
        /// <returns>Returns entity relation property Signals as a typed collection.</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(SignalRevision))]
        public static IList<SignalRevision> GetPatternSignals(this PatternRevision patternRevision, RiaSession session)
        {
            var returnList = new List<SignalRevision>();
            
            // Same filter pattern, keyed on the Signal subtype name.
            foreach(var e in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal"))
            {
                returnList.Add( new SignalRevision(session, e) );
            }

            return returnList;
        }
		/// <summary>
        /// Returns the quantitykinds defined in the pattern revision.
        /// </summary>
        /// <param name="patternRevision">PatternRevision object that is extended.</param>
        /// <param name="session">Entity-service session, used to retrieve additional entity data.</param>
        /// <returns>Returns entity relation property QuantityKinds as a typed collection.</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(QuantityKindRevision))]
        public static IList<QuantityKindRevision> GetPatternQuantityKinds(this PatternRevision patternRevision, RiaSession session)
        {
            var returnList = new List<QuantityKindRevision>();
            
            // Same filter pattern, keyed on the QuantityKind subtype name.
            foreach(var e in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind"))
            {
                returnList.Add( new QuantityKindRevision(session, e) );
            }

            return returnList;
        }
		/// <summary>
        /// Returns the blockvaluetypes defined in the pattern revision.
        /// </summary>
        /// <param name="patternRevision">PatternRevision object that is extended.</param>
        /// <param name="session">Entity-service session, used to retrieve additional entity data.</param>
        /// <returns>Returns entity relation property BlockValueTypes as a typed collection.</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(BlockValueTypeRevision))]
        public static IList<BlockValueTypeRevision> GetPatternBlockValueTypes(this PatternRevision patternRevision, RiaSession session)
        {
            var returnList = new List<BlockValueTypeRevision>();
            
            // Same filter pattern, keyed on the BlockValueType subtype name.
            foreach(var e in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType"))
            {
                returnList.Add( new BlockValueTypeRevision(session, e) );
            }

            return returnList;
        }
		/// <summary>
        /// Returns the blockoperations defined in the pattern revision.
        /// </summary>
        /// <param name="patternRevision">PatternRevision object that is extended.</param>
        /// <param name="session">Entity-service session, used to retrieve additional entity data.</param>
        /// <returns>Returns entity relation property BlockOperations as a typed collection.</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(BlockOperationRevision))]
        public static IList<BlockOperationRevision> GetPatternBlockOperations(this PatternRevision patternRevision, RiaSession session)
        {
            var returnList = new List<BlockOperationRevision>();
            
            // Same filter pattern, keyed on the BlockOperation subtype name.
            foreach(var e in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation"))
            {
                returnList.Add( new BlockOperationRevision(session, e) );
            }

            return returnList;
        }
	}
}
