/*
 * Lists the dashboard revisions in a package revision's DomainElements, choosing them by exact
 * SubtypeName and wrapping each one with the given session; a package without dashboards gives an
 * empty list.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions {

  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using System.Collections.Generic;
  using System.Linq;

  /// <revision-of entity-wrapper-extension type="_Package_Extension" />
  [EntityWrapperExtension(typeof(IPackageRevision))]
  public static class ReportingEntityWrapperRevisionsPackageExt {

    #region GetDashBoards

    /// <generated>
    /// Gets all elements of the given instance belonging to the package that can be wrapped by '<see cref="DashBoardRevision"/>'.
    /// </generated>
    [ExtensionMethodWrapperType(typeof(DashBoardRevision))]
    [Subsets(typeof(IElementRevision), "DomainElements")]
    public static IList<DashBoardRevision> GetDashBoards(this IPackageRevision iPackageRevision, RiaSession session) {
      IList<DashBoardRevision> result = new List<DashBoardRevision>();
      // The search covers only the package's own DomainElements collection. Unlike the element
      // extensions, it makes no referencing-element query, so the session is used only to build
      // the wrappers.
      foreach (var el in iPackageRevision.DomainElements.Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard"))) {
        result.Add(new DashBoardRevision(session, el));
      }
      return result;
    }

    #endregion

  }

}
