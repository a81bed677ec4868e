/*
 * Extends package revisions with queries that pick out use-case elements by subtype and wrap them
 * in typed revision objects bound to the caller's session. Each method reads one collection of the
 * package revision. It keeps the items whose SubtypeName equals a full use-case type name and
 * copies them, in source order, into a new list. The result is therefore empty, never null, when
 * nothing matches. Diagram and dependency collections are first narrowed with OfType, which drops
 * items of other interfaces without error.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions {
  /// <summary>
  /// The attribute ties this set of extensions to IPackageRevision, the type that every method here
  /// extends.
  /// </summary>
  [EntityWrapperExtension(typeof(IPackageRevision))]
  public static class UseCaseEntityWrappersRevisionsPackageExt {

    /// <summary>
    /// The attributes record the wrapper type returned and, by name, the collection the method
    /// reads. Here that collection is ChildDiagramElements.
    /// </summary>
    [ExtensionMethodWrapperType(typeof(UseCaseDiagramRevision))]
    [Subsets(typeof(IElementRevision), "ChildDiagramElements")]
    public static IList<UseCaseDiagramRevision> GetUseCaseDiagrams(this IPackageRevision iPackageRevision, RiaSession session) {
      IList<UseCaseDiagramRevision> retval = new List<UseCaseDiagramRevision>();
      // Only ChildDiagramElements that implement IAbstractDiagramRevision are tested, so other
      // diagram elements never reach the subtype check.
      var retLst = from p in iPackageRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram" select p ;
      foreach (var ret in retLst) {
        retval.Add(new UseCaseDiagramRevision(session, ret));
      }
      return retval;
    }

    [ExtensionMethodWrapperType(typeof(PersonaRevision))]
    [Subsets(typeof(IElementRevision), "DomainElements")]
    public static IList<PersonaRevision> GetPersonas(this IPackageRevision iPackageRevision, RiaSession session) {
      IList<PersonaRevision> retval = new List<PersonaRevision>();
      // DomainElements is filtered by subtype alone, with no OfType step, unlike the diagram and
      // dependency queries.
      var retLst = from p in iPackageRevision.DomainElements where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona" select p ;
      foreach (var ret in retLst) {
        retval.Add(new PersonaRevision(session, ret));
      }
      return retval;
    }

    [ExtensionMethodWrapperType(typeof(PersonaScenarioRevision))]
    [Subsets(typeof(IElementRevision), "DomainElements")]
    public static IList<PersonaScenarioRevision> GetChildPersonaScenarios(this IPackageRevision iPackageRevision, RiaSession session) {
      IList<PersonaScenarioRevision> retval = new List<PersonaScenarioRevision>();
      // This reads the same collection as GetPersonas. The two methods differ only in the subtype
      // name matched and the wrapper built.
      var retLst = from p in iPackageRevision.DomainElements where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario" select p ;
      foreach (var ret in retLst) {
        retval.Add(new PersonaScenarioRevision(session, ret));
      }
      return retval;
    }

    [ExtensionMethodWrapperType(typeof(UseCaseDiagramReferenceRevision))]
    [Subsets(typeof(IElementRevision), "Dependencies")]
    public static IList<UseCaseDiagramReferenceRevision> GetChildUseCaseDiagramReferences(this IPackageRevision iPackageRevision, RiaSession session) {
      IList<UseCaseDiagramReferenceRevision> retval = new List<UseCaseDiagramReferenceRevision>();
      // This reads Dependencies, while GetUseCaseDiagramReferences applies the same filter to
      // Servers. Changing one method leaves the other untouched.
      var retLst = from p in iPackageRevision.Dependencies.OfType<IDomainDependencyRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagramReference" select p ;
      foreach (var ret in retLst) {
        retval.Add(new UseCaseDiagramReferenceRevision(session, ret));
      }
      return retval;
    }

    [ExtensionMethodWrapperType(typeof(UseCaseDiagramReferenceRevision))]
    [Subsets(typeof(IElementRevision), "Servers")]
    public static IList<UseCaseDiagramReferenceRevision> GetUseCaseDiagramReferences(this IPackageRevision iPackageRevision, RiaSession session) {
      IList<UseCaseDiagramReferenceRevision> retval = new List<UseCaseDiagramReferenceRevision>();
      // Servers is narrowed to IDomainDependencyRevision before the subtype test, matching the
      // child variant's handling of Dependencies.
      var retLst = from p in iPackageRevision.Servers.OfType<IDomainDependencyRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagramReference" select p ;
      foreach (var ret in retLst) {
        retval.Add(new UseCaseDiagramReferenceRevision(session, ret));
      }
      return retval;
    }

    [ExtensionMethodWrapperType(typeof(UseCaseReferenceRevision))]
    [Subsets(typeof(IElementRevision), "Dependencies")]
    public static IList<UseCaseReferenceRevision> GetChildUseCaseReferences(this IPackageRevision iPackageRevision, RiaSession session) {
      IList<UseCaseReferenceRevision> retval = new List<UseCaseReferenceRevision>();
      // This mirrors GetChildUseCaseDiagramReferences on Dependencies but matches the
      // UseCaseReference subtype instead.
      var retLst = from p in iPackageRevision.Dependencies.OfType<IDomainDependencyRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference" select p ;
      foreach (var ret in retLst) {
        retval.Add(new UseCaseReferenceRevision(session, ret));
      }
      return retval;
    }

    [ExtensionMethodWrapperType(typeof(UseCaseReferenceRevision))]
    [Subsets(typeof(IElementRevision), "Servers")]
    public static IList<UseCaseReferenceRevision> GetUseCaseReferences(this IPackageRevision iPackageRevision, RiaSession session) {
      IList<UseCaseReferenceRevision> retval = new List<UseCaseReferenceRevision>();
      // This is the Servers counterpart of GetChildUseCaseReferences. A dependency listed in both
      // collections would appear in both results.
      var retLst = from p in iPackageRevision.Servers.OfType<IDomainDependencyRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference" select p ;
      foreach (var ret in retLst) {
        retval.Add(new UseCaseReferenceRevision(session, ret));
      }
      return retval;
    }
  }
}
#pragma warning restore 1591
