/*
 * Extends IPackage with queries that pick use-case elements out of one of the package's
 * collections and return them as typed wrapper objects. Each method walks ChildDiagramElements,
 * DomainElements, Dependencies or Servers. It keeps the items whose SubtypeName string equals the
 * full name of the wrapper class, and builds one wrapper per match from the caller's RiaSession
 * and the raw item. The attributes on each method name the wrapper type it yields and the IElement
 * collection it draws from. No state is shared between calls, and each call builds a new list and
 * new wrappers.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    [EntityWrapperExtension(typeof(IPackage))]
    public static class UseCaseEntityWrappersPackageExt
    {
        /// <summary>
        /// ExtensionMethodWrapperType names the class built per match and Subsets names the source
        /// collection. Keep both in step with the body if its collection or filter changes.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(UseCaseDiagram))]
        [Subsets(typeof(IElement), "ChildDiagramElements")]
        public static IList<UseCaseDiagram> GetUseCaseDiagrams(this IPackage iPackage, RiaSession session)
        {
            // A new list is created on each call, so callers may change it freely. A package with
            // no matches yields an empty list, not null.
            IList<UseCaseDiagram> retList = new List<UseCaseDiagram>();
            
            // OfType drops diagram elements that are not IAbstractDiagram before SubtypeName is
            // read. The comparison is an exact, case-sensitive match against the
            // namespace-qualified type name, so renaming or moving UseCaseDiagram changes which
            // elements match.
            foreach (var iet in
               iPackage.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p =>
                  p.SubtypeName == typeof(UseCaseDiagram).FullName))
            {
                // Each wrapper gets the session passed in, and result order follows the source
                // collection.
                retList.Add(new UseCaseDiagram(session, iet));
            }
            
            return retList;
        }

        [ExtensionMethodWrapperType(typeof(Persona))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<Persona> GetPersonas(this IPackage iPackage, RiaSession session)
        {
            IList<Persona> retList = new List<Persona>();
            
            // DomainElements is filtered with no type check, so every item is judged by
            // SubtypeName alone.
            foreach (var iet in
               iPackage.DomainElements.Where(p =>
                  p.SubtypeName == typeof(Persona).FullName))
            {
                retList.Add(new Persona(session, iet));
            }
            
            return retList;
        }

        [ExtensionMethodWrapperType(typeof(PersonaScenario))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<PersonaScenario> GetChildPersonaScenarios(this IPackage iPackage, RiaSession session)
        {
            IList<PersonaScenario> retList = new List<PersonaScenario>();
            
            // This is the same DomainElements scan as GetPersonas; only the subtype name being
            // matched differs.
            foreach (var iet in
               iPackage.DomainElements.Where(p =>
                  p.SubtypeName == typeof(PersonaScenario).FullName))
            {
                retList.Add(new PersonaScenario(session, iet));
            }
            
            return retList;
        }

        [ExtensionMethodWrapperType(typeof(UseCaseDiagramReference))]
        [Subsets(typeof(IElement), "Dependencies")]
        public static IList<UseCaseDiagramReference> GetChildUseCaseDiagramReferences(this IPackage iPackage, RiaSession session)
        {
            IList<UseCaseDiagramReference> retList = new List<UseCaseDiagramReference>();
            
            // This reads Dependencies, while GetUseCaseDiagramReferences applies the same filter
            // to Servers, so the pair differ only in which collection they scan.
            foreach (var iet in
               iPackage.Dependencies.OfType<IDomainDependency>().Where(p =>
                  p.SubtypeName == typeof(UseCaseDiagramReference).FullName))
            {
                retList.Add(new UseCaseDiagramReference(session, iet));
            }
            
            return retList;
        }

        [ExtensionMethodWrapperType(typeof(UseCaseDiagramReference))]
        [Subsets(typeof(IElement), "Servers")]
        public static IList<UseCaseDiagramReference> GetUseCaseDiagramReferences(this IPackage iPackage, RiaSession session)
        {
            IList<UseCaseDiagramReference> retList = new List<UseCaseDiagramReference>();
            
            foreach (var iet in
               iPackage.Servers.OfType<IDomainDependency>().Where(p =>
                  p.SubtypeName == typeof(UseCaseDiagramReference).FullName))
            {
                retList.Add(new UseCaseDiagramReference(session, iet));
            }
            
            return retList;
        }

        [ExtensionMethodWrapperType(typeof(UseCaseReference))]
        [Subsets(typeof(IElement), "Dependencies")]
        public static IList<UseCaseReference> GetChildUseCaseReferences(this IPackage iPackage, RiaSession session)
        {
            IList<UseCaseReference> retList = new List<UseCaseReference>();
            
            // For example, a Dependencies entry whose SubtypeName equals
            // typeof(UseCaseDiagramReference).FullName is skipped here and is returned by
            // GetChildUseCaseDiagramReferences instead.
            foreach (var iet in
               iPackage.Dependencies.OfType<IDomainDependency>().Where(p =>
                  p.SubtypeName == typeof(UseCaseReference).FullName))
            {
                retList.Add(new UseCaseReference(session, iet));
            }
            
            return retList;
        }

        [ExtensionMethodWrapperType(typeof(UseCaseReference))]
        [Subsets(typeof(IElement), "Servers")]
        public static IList<UseCaseReference> GetUseCaseReferences(this IPackage iPackage, RiaSession session)
        {
            IList<UseCaseReference> retList = new List<UseCaseReference>();
            
            foreach (var iet in
               iPackage.Servers.OfType<IDomainDependency>().Where(p =>
                  p.SubtypeName == typeof(UseCaseReference).FullName))
            {
                // Two calls return distinct UseCaseReference objects over the same underlying
                // dependencies.
                retList.Add(new UseCaseReference(session, iet));
            }
            
            return retList;
        }
    }
}
