/*
 * Adds to a class revision a way to list its class node revisions. Node revisions in
 * DiagramElements are filtered by a SubtypeName equal to the full name of ClassNode and then
 * wrapped with the given session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
  [EntityWrapperExtension(typeof (IClassRevision))]
  public static class ClassEntityWrappersRevisionsClassExt
  {
    [Subsets(typeof (IElementRevision), "DiagramElements")]
    [ExtensionMethodWrapperType(typeof (ClassNodeRevision))]
    public static IList<ClassNodeRevision> GetClassNodes(
      this IClassRevision iClassRevision,
      RiaSession session)
    {
      IList<ClassNodeRevision> classNodeRevisionList = new List<ClassNodeRevision>();
      // OfType removes non-node elements first; the list comes back empty, not null, when nothing
      // matches.
      foreach (IAbstractDiagramNodeRevision diagramNodeRevision1 in iClassRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where<IAbstractDiagramNodeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode"))
      {
        ClassNodeRevision diagramNodeRevision2 = new ClassNodeRevision(session, diagramNodeRevision1);
        classNodeRevisionList.Add(diagramNodeRevision2);
      }
      return classNodeRevisionList;
    }
  }
}
