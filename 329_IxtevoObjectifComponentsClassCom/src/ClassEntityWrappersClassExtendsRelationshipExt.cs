/*
 * Wraps the class-extends edges of a ClassExtendsRelationship. It filters the relationship's
 * diagram elements down to diagram edges whose SubtypeName names the link wrapper type, and wraps
 * each match together with the caller's session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    /// <summary>
    /// Wrapper extension for the entity class <see cref="ClassExtendsRelationship"/>
    /// </summary>
    [EntityWrapperExtension(typeof(ClassExtendsRelationship))]
    public static class ClassEntityWrappersClassExtendsRelationshipExt
    {
        /// <summary>
        /// Gets the ClassExtendsRelationshipLink list.
        /// </summary>
        [Subsets(typeof(IElement), "DiagramElements")]
        [ExtensionMethodWrapperType(typeof(ClassExtendsRelationshipLink))]
        public static IList<ClassExtendsRelationshipLink> GetClassExtendsRelationshipLinks(this ClassExtendsRelationship classExtendsRelationship, RiaSession session)
        {
            IList<ClassExtendsRelationshipLink> list = new List<ClassExtendsRelationshipLink>();
            // OfType drops any element that is not an IAbstractDiagramEdge. The subtype test is an
            // exact, case-sensitive match on the wrapper's full type name, so renaming or moving
            // ClassExtendsRelationshipLink without changing this literal makes the method return
            // nothing.
            foreach (IAbstractDiagramEdge node in classExtendsRelationship.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassExtendsRelationshipLink"))
            {
                list.Add(new ClassExtendsRelationshipLink(session, node));
            }
            // An empty list, not null, comes back when no edge matches.
            return list;
        }
    }
}
