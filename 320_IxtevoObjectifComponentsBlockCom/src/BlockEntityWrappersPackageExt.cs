/*
 * Gives typed views over an IPackage's contents for the block component. Each extension method
 * scans one collection of the package and keeps the items whose SubtypeName equals a fixed full
 * type name. It wraps each match in the matching wrapper class, together with the caller's
 * RiaSession. The methods share no state and need no call order, and every call builds a fresh
 * list. Diagrams come from ChildDiagramElements, lanes from DiagramElements and domain elements
 * from DomainElements, while the two reference kinds come from either Dependencies or Servers.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers {
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;

	#pragma warning disable 169
	#pragma warning disable 219

	/// <summary>
	/// Each method pairs ExtensionMethodWrapperType, naming the wrapper it returns, with Subsets,
	/// naming the collection it reads. That collection name matches the property the method body
	/// actually filters.
	/// </summary>
	[EntityWrapperExtension(typeof(IPackage))]
	public static class BlockEntityWrappersPackageExt {

		[ExtensionMethodWrapperType(typeof(BlockDiagram))]
		[Subsets(typeof(IElement), "ChildDiagramElements")]
		public static IList<BlockDiagram> GetBlockDiagrams(this IPackage iPackage, RiaSession session) {
			IList<BlockDiagram> list = new List<BlockDiagram>();
			// OfType drops children that are not IAbstractDiagram before the SubtypeName test. The
			// == test is an ordinal, case-sensitive string match. The literal is written out
			// rather than taken from typeof(BlockDiagram).FullName, so moving or renaming the
			// wrapper class does not update it.
			foreach (IAbstractDiagram iAbstractDiagram in iPackage.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")) {
				// Every wrapper gets the same session that was passed in, and the list keeps the
				// order in which the package yields its items.
				list.Add(new BlockDiagram(session, iAbstractDiagram));
			}
			// The list is new on each call, so adding to it or removing from it leaves the
			// package's collections unchanged. When nothing matches, the list is empty rather than
			// null.
			return list;
		}

		[ExtensionMethodWrapperType(typeof(Block))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<Block> GetBlocks(this IPackage iPackage, RiaSession session) {
			IList<Block> list = new List<Block>();
			// No OfType step runs here. The foreach variable is declared as IDomainElement, so C#
			// casts each filtered item to that type as the loop reads it.
			foreach (IDomainElement iDomainElement in iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")) {
				list.Add(new Block(session, iDomainElement));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(BlockInterface))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<BlockInterface> GetBlockInterfaces(this IPackage iPackage, RiaSession session) {
			IList<BlockInterface> list = new List<BlockInterface>();
			// This is the same DomainElements filter as GetBlocks with a different literal.
			// SubtypeName holds one string, so a domain element can pass at most one of these
			// domain-element getters.
			foreach (IDomainElement iDomainElement in iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")) {
				list.Add(new BlockInterface(session, iDomainElement));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(Unit))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<Unit> GetUnits(this IPackage iPackage, RiaSession session) {
			IList<Unit> list = new List<Unit>();
			foreach (IDomainElement iDomainElement in iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit")) {
				list.Add(new Unit(session, iDomainElement));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(QuantityKind))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<QuantityKind> GetQuantityKinds(this IPackage iPackage, RiaSession session) {
			IList<QuantityKind> list = new List<QuantityKind>();
			// A QuantityKind is matched only by its own subtype name, so Unit elements in the same
			// collection are never included here.
			foreach (IDomainElement iDomainElement in iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")) {
				list.Add(new QuantityKind(session, iDomainElement));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(BlockValueType))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<BlockValueType> GetValueTypes(this IPackage iPackage, RiaSession session) {
			IList<BlockValueType> list = new List<BlockValueType>();
			foreach (IDomainElement iDomainElement in iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")) {
				list.Add(new BlockValueType(session, iDomainElement));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(FlowSpecification))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<FlowSpecification> GetFlowSpecifications(this IPackage iPackage, RiaSession session) {
			IList<FlowSpecification> list = new List<FlowSpecification>();
			foreach (IDomainElement iDomainElement in iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")) {
				list.Add(new FlowSpecification(session, iDomainElement));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(Signal))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<Signal> GetSignals(this IPackage iPackage, RiaSession session) {
			IList<Signal> list = new List<Signal>();
			// A Signal is found only when its SubtypeName equals the full Signal type name
			// exactly, for example with matching case and namespace.
			foreach (IDomainElement iDomainElement in iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")) {
				list.Add(new Signal(session, iDomainElement));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(BlockDiagramReference))]
		[Subsets(typeof(IElement), "Dependencies")]
		public static IList<BlockDiagramReference> GetChildBlockDiagramReferences(this IPackage iPackage, RiaSession session) {
			IList<BlockDiagramReference> list = new List<BlockDiagramReference>();
			// This method reads Dependencies, while GetBlockDiagramReferences reads Servers. Both
			// apply the same OfType<IDomainDependency> step and subtype test, so they differ only
			// in which of the package's collections is scanned.
			foreach (IDomainDependency iDomainDependency in iPackage.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramReference")) {
				list.Add(new BlockDiagramReference(session, iDomainDependency));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(BlockDiagramReference))]
		[Subsets(typeof(IElement), "Servers")]
		public static IList<BlockDiagramReference> GetBlockDiagramReferences(this IPackage iPackage, RiaSession session) {
			IList<BlockDiagramReference> list = new List<BlockDiagramReference>();
			// The filter is the same as in GetChildBlockDiagramReferences, but it is applied to
			// Servers. A dependency present in both collections would be wrapped once by each
			// method, as two separate wrapper objects.
			foreach (IDomainDependency iDomainDependency in iPackage.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramReference")) {
				list.Add(new BlockDiagramReference(session, iDomainDependency));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(InternalBlockDiagramReference))]
		[Subsets(typeof(IElement), "Dependencies")]
		public static IList<InternalBlockDiagramReference> GetChildInternalBlockDiagramReferences(this IPackage iPackage, RiaSession session) {
			IList<InternalBlockDiagramReference> list = new List<InternalBlockDiagramReference>();
			// This mirrors GetChildBlockDiagramReferences for the internal reference subtype,
			// scanning Dependencies.
			foreach (IDomainDependency iDomainDependency in iPackage.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagramReference")) {
				list.Add(new InternalBlockDiagramReference(session, iDomainDependency));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(InternalBlockDiagramReference))]
		[Subsets(typeof(IElement), "Servers")]
		public static IList<InternalBlockDiagramReference> GetInternalBlockDiagramReferences(this IPackage iPackage, RiaSession session) {
			IList<InternalBlockDiagramReference> list = new List<InternalBlockDiagramReference>();
			// This mirrors GetBlockDiagramReferences for the internal reference subtype, scanning
			// Servers.
			foreach (IDomainDependency iDomainDependency in iPackage.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagramReference")) {
				list.Add(new InternalBlockDiagramReference(session, iDomainDependency));
			}
			return list;
		}

		[ExtensionMethodWrapperType(typeof(BlockDiagramLane))]
		[Subsets(typeof(IElement), "DiagramElements")]
		public static IList<BlockDiagramLane> GetBlockDiagramLanes(this IPackage iPackage, RiaSession session) {
			IList<BlockDiagramLane> list = new List<BlockDiagramLane>();
			// Lanes are read from DiagramElements, not from the ChildDiagramElements that
			// GetBlockDiagrams uses. OfType keeps only IAbstractDiagramLane items before the
			// subtype test.
			foreach (IAbstractDiagramLane iAbstractDiagramLane in iPackage.DiagramElements.OfType<IAbstractDiagramLane>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane")) {
				list.Add(new BlockDiagramLane(session, iAbstractDiagramLane));
			}
			return list;
		}
	}
}
