/*
 * Adds to an association revision a way to list its class association link revisions. The method
 * takes the edge revisions in DiagramElements, keeps those whose SubtypeName is the full name of
 * ClassAssociationLink, and wraps each with the given session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
  [EntityWrapperExtension(typeof (IAssociationRevision))]
  public static class ClassEntityWrappersRevisionsAssociationExt
  {
    [Subsets(typeof (IElementRevision), "DiagramElements")]
    [ExtensionMethodWrapperType(typeof (ClassAssociationLinkRevision))]
    public static IList<ClassAssociationLinkRevision> GetClassAssociationLinks(
      this IAssociationRevision iAssociationRevision,
      RiaSession session)
    {
      // The list is new on each call and stays empty when no diagram element matches.
      IList<ClassAssociationLinkRevision> associationLinkRevisionList = new List<ClassAssociationLinkRevision>();
      // OfType drops elements that are not edge revisions before the subtype test, so nodes in the
      // same collection never reach the constructor.
      foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision1 in iAssociationRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAssociationLink"))
      {
        ClassAssociationLinkRevision associationLinkRevision = new ClassAssociationLinkRevision(session, diagramEdgeRevision1);
        associationLinkRevisionList.Add(associationLinkRevision);
      }
      return associationLinkRevisionList;
    }
  }
}
