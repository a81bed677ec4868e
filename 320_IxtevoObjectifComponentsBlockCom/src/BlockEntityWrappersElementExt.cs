using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    /// Provides a static class of extension methods for entity '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement">Element</see>'.
    /// </summary>
    [EntityWrapperExtension(typeof(IElement))]
    public static class BlockEntityWrappersElementExt
    {
        /// <summary>
        /// The extension method '<c>FlowPorts</c>' for the type '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement">Element</see>' which returns a list of wrapper instances of the type '<see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort">FlowPort</see>' which have a reference to the instance of '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement">Element</see>'.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(FlowPort))]                
        public static IList<FlowPort> GetFlowPorts(this IElement iElement, RiaSession session)
        {
            // The list is always non-null and is empty when nothing refers to the element.
            IList<FlowPort> res = new List<FlowPort>();
            // The lookup selects referencing domain elements by the FlowPort subtype string, so
            // that string must match the one FlowPort writes into SubtypeName.
            foreach(var element in iElement.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort", session))
            {
                res.Add(new FlowPort(session, element));
            }
            return res;
        }

        /// <summary>
        /// The extension method '<c>FlowProperties</c>' for the type '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement">Element</see>' which returns a list of wrapper instances of the type '<see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty">FlowProperty</see>' which have a reference to the instance of '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement">Element</see>'.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(FlowProperty))]                
        public static IList<FlowProperty> GetFlowProperties(this IElement iElement, RiaSession session)
        {
            IList<FlowProperty> res = new List<FlowProperty>();
            // The lookup selects by the FlowProperty subtype string, in the same way as
            // GetFlowPorts.
            foreach(var element in iElement.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty", session))
            {
                res.Add(new FlowProperty(session, element));
            }
            return res;
        }

        /// <summary>
        /// The extension method '<c>BlockDiagramsWhereElementIsDiagramContext</c>' for the type '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement">Element</see>' which returns a list of wrapper instances for the type '<see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram">BlockDiagram</see>' which have a connection to the entity '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement">Element</see>' with the type '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram">AbstractDiagram</see>'.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(BlockDiagram))]
        [Subsets(typeof(IElement), nameof(IElement.DiagramElements))]                
        public static IList<BlockDiagram> GetBlockDiagramsWhereElementIsDiagramContext(this IElement iElement, RiaSession session)
        {
            IList<BlockDiagram> res = new List<BlockDiagram>();
            // Only diagrams among the element's own DiagramElements that are tagged as
            // BlockDiagram are returned. Diagrams of other subtypes and plain diagram nodes are
            // skipped.
            foreach (var element in iElement.DiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram"))
            {
                res.Add(new BlockDiagram(session, element));
            }
            return res;
        }

    } 
}
