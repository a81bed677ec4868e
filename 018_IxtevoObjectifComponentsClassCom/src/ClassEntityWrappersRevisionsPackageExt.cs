/*
 * Adds three lookups to a package revision, each filtering one of its collections by element type
 * and SubtypeName and then wrapping the matches with the given session. Class diagrams come from
 * ChildDiagramElements. Class diagram references come from two sources: Dependencies for
 * GetChildClassDiagramReferences and Servers for GetClassDiagramReferences. Every call builds a
 * new list, which is empty when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
  [EntityWrapperExtension(typeof (IPackageRevision))]
  public static class ClassEntityWrappersRevisionsPackageExt
  {
    /// <summary>
    /// The Subsets attribute names ChildDiagramElements, the same collection this method reads.
    /// </summary>
    [Subsets(typeof (IElementRevision), "ChildDiagramElements")]
    [ExtensionMethodWrapperType(typeof (ClassDiagramRevision))]
    public static IList<ClassDiagramRevision> GetClassDiagrams(
      this IPackageRevision iPackageRevision,
      RiaSession session)
    {
      IList<ClassDiagramRevision> diagramRevisionList = new List<ClassDiagramRevision>();
      // Only diagram revisions whose SubtypeName is the full name of ClassDiagram are kept, in
      // collection order.
      foreach (IAbstractDiagramRevision diagramRevision1 in iPackageRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>().Where<IAbstractDiagramRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
      {
        ClassDiagramRevision diagramRevision2 = new ClassDiagramRevision(session, diagramRevision1);
        diagramRevisionList.Add(diagramRevision2);
      }
      return diagramRevisionList;
    }

    /// <summary>
    /// Reads Dependencies, whereas GetClassDiagramReferences reads Servers; the filter and the
    /// wrapping are the same, so only the source collection tells the two results apart.
    /// </summary>
    [Subsets(typeof (IElementRevision), "Dependencies")]
    [ExtensionMethodWrapperType(typeof (ClassDiagramReferenceRevision))]
    public static IList<ClassDiagramReferenceRevision> GetChildClassDiagramReferences(
      this IPackageRevision iPackageRevision,
      RiaSession session)
    {
      IList<ClassDiagramReferenceRevision> referenceRevisionList = new List<ClassDiagramReferenceRevision>();
      // OfType drops non-dependency entries before the SubtypeName test for ClassDiagramReference.
      foreach (IDomainDependencyRevision domainDependencyRevision in iPackageRevision.Dependencies.OfType<IDomainDependencyRevision>().Where<IDomainDependencyRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference"))
      {
        ClassDiagramReferenceRevision referenceRevision = new ClassDiagramReferenceRevision(session, domainDependencyRevision);
        referenceRevisionList.Add(referenceRevision);
      }
      return referenceRevisionList;
    }

    /// <summary>
    /// Same filter as GetChildClassDiagramReferences, applied to the Servers collection named in
    /// the Subsets attribute.
    /// </summary>
    [ExtensionMethodWrapperType(typeof (ClassDiagramReferenceRevision))]
    [Subsets(typeof (IElementRevision), "Servers")]
    public static IList<ClassDiagramReferenceRevision> GetClassDiagramReferences(
      this IPackageRevision iPackageRevision,
      RiaSession session)
    {
      IList<ClassDiagramReferenceRevision> referenceRevisionList = new List<ClassDiagramReferenceRevision>();
      foreach (IDomainDependencyRevision domainDependencyRevision in iPackageRevision.Servers.OfType<IDomainDependencyRevision>().Where<IDomainDependencyRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference"))
      {
        ClassDiagramReferenceRevision referenceRevision = new ClassDiagramReferenceRevision(session, domainDependencyRevision);
        referenceRevisionList.Add(referenceRevision);
      }
      return referenceRevisionList;
    }
  }
}
