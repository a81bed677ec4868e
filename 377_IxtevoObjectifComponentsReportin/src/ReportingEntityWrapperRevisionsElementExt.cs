/*
 * Adds lookups to any IElementRevision that collect the reporting elements referring to it. Each
 * method calls GetReferencingElements with the given session and keeps only results that are
 * IDomainElementRevision and whose SubtypeName equals the full type name of one reporting wrapper.
 * It then wraps each match in the matching revision class with the same session. The four methods
 * differ only in that subtype string and wrapper class. Each returns a fresh list, which is empty
 * when nothing matching refers to the element.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions {

    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using System.Collections.Generic;
    using System.Linq;


    /// <revision-of entity-wrapper-extension type="_Element_Extension" />
    [EntityWrapperExtension(typeof(IElementRevision))]
    public static class ReportingEntityWrapperRevisionsElementExt {

        #region GetDashBoardCharts

        /// <generated>
        /// Get all elements referencing the given element that can be wrapped by '<see cref="DashBoardChart"/>'.
        /// </generated>
        [ExtensionMethodWrapperType(typeof(DashBoardChartRevision))]
        public static IList<DashBoardChartRevision> GetDashBoardCharts(this IElementRevision iElementRevision, RiaSession session) {
            IList<DashBoardChartRevision> result = new List<DashBoardChartRevision>();
            // OfType drops referencing elements that are not domain-element revisions before
            // SubtypeName is read. The string comparison is exact and case-sensitive, so an
            // element whose subtype text differs in any character is left out.
            foreach (var el in iElementRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart"))) {
                result.Add(new DashBoardChartRevision(session, el));
            }
            return result;
        }

        #endregion

        #region GetDashBoardKPIs

        /// <generated>
        /// Get all elements referencing the given element that can be wrapped by '<see cref="DashBoardKPI"/>'.
        /// </generated>
        [ExtensionMethodWrapperType(typeof(DashBoardKPIRevision))]
        public static IList<DashBoardKPIRevision> GetDashBoardKPIs(this IElementRevision iElementRevision, RiaSession session) {
            IList<DashBoardKPIRevision> result = new List<DashBoardKPIRevision>();
            // The new wrappers read their values from the referencing KPI element, not from
            // iElementRevision itself, which only serves as the target of the reference.
            foreach (var el in iElementRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI"))) {
                result.Add(new DashBoardKPIRevision(session, el));
            }
            return result;
        }

        #endregion

        #region GetDashBoardViews

        /// <generated>
        /// Get all elements referencing the given element that can be wrapped by '<see cref="DashBoardView"/>'.
        /// </generated>
        [ExtensionMethodWrapperType(typeof(DashBoardViewRevision))]
        public static IList<DashBoardViewRevision> GetDashBoardViews(this IElementRevision iElementRevision, RiaSession session) {
            IList<DashBoardViewRevision> result = new List<DashBoardViewRevision>();
            // The dashboard views are filtered and wrapped the same way, with the DashBoardView
            // subtype name.
            foreach (var el in iElementRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView"))) {
                result.Add(new DashBoardViewRevision(session, el));
            }
            return result;
        }
        #endregion

        #region GetPowerPointBookmarkMappings

        /// <generated>
        /// Get all elements referencing the given element that can be wrapped by '<see cref="PowerPointBookmarkMapping"/>'.
        /// </generated>
        [ExtensionMethodWrapperType(typeof(PowerPointBookmarkMappingRevision))]
        public static IList<PowerPointBookmarkMappingRevision> GetPowerPointBookmarkMappings(this IElementRevision iElementRevision, RiaSession session) {
        IList<PowerPointBookmarkMappingRevision> result = new List<PowerPointBookmarkMappingRevision>();
        // The results keep the order in which GetReferencingElements yields them; nothing here
        // sorts or removes duplicates.
        foreach (var el in iElementRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping"))) {
          result.Add(new PowerPointBookmarkMappingRevision(session, el));
        }
        return result;
      }

    #endregion

  }
}
