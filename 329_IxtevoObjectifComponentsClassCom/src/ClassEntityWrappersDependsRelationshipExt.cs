/*
 * Adds an extension on depends relationships that returns, as ClassDependsRelationshipLink
 * wrappers, only those of its diagram elements that are class-diagram depends links.
 */
using System.Collections.Generic;
using System.Linq;

using N = Ixtevo.Objectif.Components.EntityComponent.Entities;

using R = Ixtevo.RiaFramework.RiaEntityAttributes;
using S = Ixtevo.RiaFramework.RiaServices;
using W = Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    [W.EntityWrapperExtension(typeof(N.IDependsRelationship))]
    public static class ClassEntityWrappersDependsRelationshipExt
    {
        #region Back-References
        [W.ExtensionMethodWrapperType(typeof(ClassDependsRelationshipLink))]
        [R.Subsets(typeof(N.IElement), "DiagramElements")]
        public static IList<ClassDependsRelationshipLink> GetClassDependsLinks(this N.IDependsRelationship iDependsRelationship, S.RiaSession session)
        {
            IList<ClassDependsRelationshipLink> result = new List<ClassDependsRelationshipLink>();
            // Keeps only edges whose SubtypeName matches the one stamped by the link's creating
            // constructor. Other element kinds are skipped, and so are edges of other subtypes.
            // With no match the result is an empty new list. A fresh wrapper is built for each
            // edge on every call.
            foreach (var p in iDependsRelationship.DiagramElements.OfType<N.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDependsRelationshipLink"))
            {
                result.Add(new ClassDependsRelationshipLink(session, p));
            }
            return result;
        }
        #endregion
    }
}
