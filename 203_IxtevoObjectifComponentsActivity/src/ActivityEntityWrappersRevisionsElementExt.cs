using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
  #region Elements

  #region IElementRevision

  /// <summary>
  /// Represents all extensions for IElementRevision of the activity extension.
  /// This includes all revisions of model-defined adornments.
  /// This class is automatically generated, do not modify manually.
  /// </summary>
  [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.EntityWrapperExtension(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision))]
  public static class ActivityEntityWrappersRevisionsElementExt
  {
    /// <summary>
    /// Returns the associated CumulativeFlowDiagramDataPoint instances.
    /// </summary>
    /// <param name="session">The current RiaSession.</param>
    /// <returns>List of associated CumulativeFlowDiagramDataPoint</returns>
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperTypeAttribute(typeof(global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.CumulativeFlowDiagramDataPointRevision))]
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements")]
    public static global::System.Collections.Generic.IList<CumulativeFlowDiagramDataPointRevision> GetCumulativeFlowDiagramDataPoints(this global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision iElementRevision, global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
    {
      // Always returns a new list; an element with no matching children gives an empty one.
      var refColl = new global::System.Collections.Generic.List<CumulativeFlowDiagramDataPointRevision>();
      // Children are matched by exact SubtypeName. iElementRevision is not null-checked, so
      // calling this on a null reference throws.
      foreach(var r in iElementRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagramDataPoint"))
      {
        refColl.Add(new CumulativeFlowDiagramDataPointRevision(session, r));
      }
      return refColl;
    }
  }
  #endregion

  #endregion
}
