namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions
{
	using System.Linq;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

  /// <summary>
  /// Defines wrapper revision for ITransitionTypeRevision.
  /// This file should not be modified.
  /// </summary>
  [EntityWrapperExtension(typeof(ITransitionTypeRevision))]
  public static class ProcessStateMachineEntityWrappersRevisionsTransitionTypeExt
  {
    /// <summary>
    /// <para>Extension method which returns value of the subset 'StateMachineTransitionLinks'.</para>
    /// <para>Description from model: A repository containing all transition links on the diagram.</para>
    /// </summary>
    /// <param name="iTransitionTypeRevision">The parent of the subset.</param>
    /// <param name="session">The RiaServices session object to be used for the operation.</param>
    /// <returns>Value of the single-valued subset.</returns>
    [ExtensionMethodWrapperType(typeof(ProcessStateMachineTransitionLinkRevision))]
    [Subsets(typeof(IElementRevision), "DiagramElements")]
    public static System.Collections.Generic.IList<ProcessStateMachineTransitionLinkRevision> GetStateMachineTransitionLinks(
      this ITransitionTypeRevision iTransitionTypeRevision,
      RiaSession session)
      //---REGION integration: CUSTOM CODE BEFORE EXTENSION GETTER==4WQc2xVH9U+qFHdbTh3smQ---//
      //---END REGION---//
    {
      // A new list is built on every call, so callers may change it without touching the revision;
      // it stays empty when no diagram element is a transition link edge.
      System.Collections.Generic.IList<ProcessStateMachineTransitionLinkRevision> list = new System.Collections.Generic.List<ProcessStateMachineTransitionLinkRevision>();
      //---REGION integration: CUSTOM CODE BEFORE GETTER EXECUTION==IPsB0QkHXkSbGZe9xC2VQA---//
      //---END REGION---//
      
      foreach (IAbstractDiagramEdgeRevision geStateMachineTransitionLink in iTransitionTypeRevision.DiagramElements
        .OfType<IAbstractDiagramEdgeRevision>()
        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink"))
      {
        // Only edges whose subtype name matches the transition link wrapper are wrapped; other
        // edges and non-edge elements on the same diagram are skipped, and order follows
        // DiagramElements.
        list.Add(new ProcessStateMachineTransitionLinkRevision(session, geStateMachineTransitionLink));
      }
      return list;
    }
  }
}
