/*
 * Gives a class entity a way to list its class nodes: it takes the class's diagram elements, keeps
 * only the diagram nodes whose SubtypeName is exactly the ClassNode subtype string, and wraps each
 * one for the given session.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    /// <summary>
    /// Wrapper extension methods for _IClass
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.EntityWrapperExtension(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IClass))]
    public static class ClassEntityWrappersClassExt {
        /// <summary>
        /// Gets all 'ClassNodes' classes.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof (ClassNode))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements")]
        public static System.Collections.Generic.IList<ClassNode> GetClassNodes(this Ixtevo.Objectif.Components.EntityComponent.Entities.IClass iClass, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
            // A new list is built and returned on each call, so callers may change it freely.
            IList<ClassNode> wrappedItems = new List<ClassNode>();
            // Other element types and nodes of other subtypes are skipped; the string comparison
            // is exact and case-sensitive.
            foreach (var item in iClass.DiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => 
                        p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")) {
                wrappedItems.Add(new ClassNode(session, item));
            }
            // Empty, not null, when no node matches.
            return wrappedItems; 
        }
    }
}
