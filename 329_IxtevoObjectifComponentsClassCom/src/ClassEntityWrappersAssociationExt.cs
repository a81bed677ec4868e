/*
 * Gives an association entity a way to list its class association links: it takes the
 * association's diagram elements, keeps the edges whose SubtypeName exactly matches the
 * ClassAssociationLink subtype string written by that wrapper's creating constructor, and wraps
 * each one for the given session.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    /// <summary>
    /// Wrapper extension methods for _IAssociation
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.EntityWrapperExtension(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IAssociation))]
    public static class ClassEntityWrappersAssociationExt {
        /// <summary>
        /// Gets all 'ClassAssociationLinks' associations.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof (ClassAssociationLink))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements")]
        public static System.Collections.Generic.IList<ClassAssociationLink> GetClassAssociationLinks(this Ixtevo.Objectif.Components.EntityComponent.Entities.IAssociation iAssociation, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
            IList<ClassAssociationLink> wrappedItems = new List<ClassAssociationLink>();
            // Non-edge elements and edges with any other subtype name are skipped, so the string
            // must match exactly.
            foreach (var item in iAssociation.DiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAssociationLink")) {
                // A null session throws ArgumentNullException here only when at least one edge
                // matches.
                wrappedItems.Add(new ClassAssociationLink(session, item));
            }
            // A fresh list every call; empty, not null, when nothing matches.
            return wrappedItems; 
        }
    }
}
