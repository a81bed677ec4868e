/*
 * Exposes three typed views of a package, each built the same way: read one package collection,
 * keep items of the expected element interface whose SubtypeName equals a wrapper's fully
 * qualified name, and wrap every match with the caller's session. Class diagrams come from
 * ChildDiagramElements. The two reference lists share the ClassDiagramReference wrapper and differ
 * only in reading Dependencies or Servers. Each call builds a new list and new wrapper objects,
 * and the list is empty when nothing matches.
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
    /// Wrapper extension for the entity class <see cref="IPackage"/>
    /// </summary>
    [EntityWrapperExtension(typeof(IPackage))]
    public static class ClassEntityWrappersPackageExt
    {
        /// <summary>
        /// Gets the ClassDiagram list.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements")]
        [ExtensionMethodWrapperType(typeof(ClassDiagram))]
        public static IList<ClassDiagram> GetClassDiagrams(this IPackage iPackage, RiaSession session)
        {
            IList<ClassDiagram> list = new List<ClassDiagram>();
            // Items that are not IAbstractDiagram are skipped before the name check. The literal
            // has to match the ClassDiagram type's full name exactly, or no diagrams are returned.
            foreach (IAbstractDiagram node in iPackage.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
            {
                list.Add(new ClassDiagram(session, node));
            }
            return list;
        }

        /// <summary>
        /// Gets the ClassDiagramReference list.
        /// </summary>
        [Subsets(typeof(IElement), "Dependencies")]
        [ExtensionMethodWrapperType(typeof(ClassDiagramReference))]
        public static IList<ClassDiagramReference> GetChildClassDiagramReferences(this IPackage iPackage, RiaSession session)
        {
            IList<ClassDiagramReference> list = new List<ClassDiagramReference>();
            // Reads Dependencies, while the method below applies the identical filter to Servers,
            // so a change to the subtype literal must be made in both places.
            foreach (IDomainDependency node in iPackage.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference"))
            {
                list.Add(new ClassDiagramReference(session, node));
            }
            return list;
        }
        /// <summary>
        /// Gets the ClassDiagramReference list.
        /// </summary>
        [Subsets(typeof(IElement), "Servers")]
        [ExtensionMethodWrapperType(typeof(ClassDiagramReference))]
        public static IList<ClassDiagramReference> GetClassDiagramReferences(this IPackage iPackage, RiaSession session)
        {
            IList<ClassDiagramReference> list = new List<ClassDiagramReference>();
            // Uses the same IDomainDependency type and subtype string as
            // GetChildClassDiagramReferences; only the source collection differs.
            foreach (IDomainDependency node in iPackage.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference"))
            {
                list.Add(new ClassDiagramReference(session, node));
            }
            return list;
        }
    }
}
