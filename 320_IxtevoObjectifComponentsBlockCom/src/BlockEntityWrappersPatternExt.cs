/*
 * Extension methods on Pattern that each pick out the pattern's elements of one block-component
 * subtype and wrap them in the matching wrapper class. Every method walks one collection of the
 * pattern and keeps the entries whose SubtypeName equals a fixed, fully qualified wrapper name. It
 * then builds a new wrapper from the session and the raw element. Nothing is cached between calls,
 * so each call returns a fresh list of fresh wrappers, and the session is only passed on to the
 * wrapper constructors.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers {
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  
  [EntityWrapperExtension(typeof(Pattern))]
  public static class BlockEntityWrappersPatternExt {
    /// <summary>
    /// The Subsets attribute names DomainElements, which is the collection this method's body
    /// filters.
    /// </summary>
    [ExtensionMethodWrapperType(typeof(Block))][Subsets(typeof(IElement), "DomainElements")]
    public static IList<Block> GetPatternBlocks(this Pattern pattern, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
      // The list starts empty, so a pattern with no Block-subtype elements yields an empty list
      // rather than null.
      IList<Block> rv = new List<Block>();
      // The match is exact, case-sensitive string equality on the full wrapper type name. If the
      // Block class is renamed or moved and this literal is not updated, the method silently
      // returns nothing. A null pattern throws here when DomainElements is read.
      foreach (IDomainElement element in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")) {
        rv.Add(new Block(session, element));
      }
      return rv;
    }
    
    [ExtensionMethodWrapperType(typeof(BlockDiagram))][Subsets(typeof(IElement), "ChildDiagramElements")]
    public static IList<BlockDiagram> GetPatternBlockDiagrams(this Pattern pattern, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
      IList<BlockDiagram> rv = new List<BlockDiagram>();
      // Unlike the domain-element getters, this reads ChildDiagramElements and first drops any
      // entry that is not an IAbstractDiagram, so SubtypeName is checked only on diagrams. The
      // BlockDiagram wrapper receives the diagram itself.
      foreach (IAbstractDiagram diagram in pattern.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")) {
        rv.Add(new BlockDiagram(session, diagram));
      }
      return rv;
    }
    
    [ExtensionMethodWrapperType(typeof(BlockInterface))][Subsets(typeof(IElement), "DomainElements")]
    public static IList<BlockInterface> GetPatternBlockInterfaces(this Pattern pattern, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
      IList<BlockInterface> rv = new List<BlockInterface>();
      // This uses the same filter-and-wrap steps as GetPatternBlocks, keyed on the BlockInterface
      // name. One wrapper is created per matching element, in the collection's enumeration order.
      foreach (IDomainElement element in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")) {
        rv.Add(new BlockInterface(session, element));
      }
      return rv;
    }
    
    [ExtensionMethodWrapperType(typeof(Unit))][Subsets(typeof(IElement), "DomainElements")]
    public static IList<Unit> GetPatternUnits(this Pattern pattern, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
      IList<Unit> rv = new List<Unit>();
      // Units are recognised only by this subtype string, and elements of any other subtype in the
      // same collection are skipped.
      foreach (IDomainElement element in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit")) {
        rv.Add(new Unit(session, element));
      }
      return rv;
    }
    
    [ExtensionMethodWrapperType(typeof(FlowSpecification))][Subsets(typeof(IElement), "DomainElements")]
    public static IList<FlowSpecification> GetPatternFlowSpecifications(this Pattern pattern, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
      IList<FlowSpecification> rv = new List<FlowSpecification>();
      foreach (IDomainElement element in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")) {
        rv.Add(new FlowSpecification(session, element));
      }
      return rv;
    }
    
    [ExtensionMethodWrapperType(typeof(Signal))][Subsets(typeof(IElement), "DomainElements")]
    public static IList<Signal> GetPatternSignals(this Pattern pattern, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
      IList<Signal> rv = new List<Signal>();
      foreach (IDomainElement element in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")) {
        rv.Add(new Signal(session, element));
      }
      return rv;
    }
    
    [ExtensionMethodWrapperType(typeof(QuantityKind))][Subsets(typeof(IElement), "DomainElements")]
    public static IList<QuantityKind> GetPatternQuantityKinds(this Pattern pattern, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
      IList<QuantityKind> rv = new List<QuantityKind>();
      foreach (IDomainElement element in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")) {
        rv.Add(new QuantityKind(session, element));
      }
      return rv;
    }
    
    [ExtensionMethodWrapperType(typeof(BlockValueType))][Subsets(typeof(IElement), "DomainElements")]
    public static IList<BlockValueType> GetPatternBlockValueTypes(this Pattern pattern, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
      IList<BlockValueType> rv = new List<BlockValueType>();
      foreach (IDomainElement element in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")) {
        rv.Add(new BlockValueType(session, element));
      }
      return rv;
    }
    
    [ExtensionMethodWrapperType(typeof(BlockOperation))][Subsets(typeof(IElement), "DomainElements")]
    public static IList<BlockOperation> GetPatternBlockOperations(this Pattern pattern, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
      IList<BlockOperation> rv = new List<BlockOperation>();
      // Each call constructs new BlockOperation wrappers, so two calls give distinct objects even
      // for the same underlying element.
      foreach (IDomainElement element in pattern.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")) {
        rv.Add(new BlockOperation(session, element));
      }
      return rv;
    }
  }
}
