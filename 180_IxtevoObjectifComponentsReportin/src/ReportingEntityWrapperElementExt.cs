/*
 * Adds extension methods to IElement that find the domain elements of one wrapper subtype that
 * reference a given element, and return them wrapped in typed objects. Each method passes that
 * subtype's full type name and the caller's session to GetReferencingDomainElements. It then
 * builds one wrapper per result with that session. The returned list is always new, and it is
 * empty when nothing references the element. The attribute on each method names the wrapper type
 * it yields.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

    /// <summary>
    /// This attribute ties these extension methods to IElement as the wrapped entity type.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement))]
    public static class ReportingEntityWrapperElementExt
    {
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(DashBoardChart))]
        public static System.Collections.Generic.IList<DashBoardChart> GetDashBoardCharts(this Ixtevo.Objectif.Components.EntityComponent.Entities.IElement iElement, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            var result = new System.Collections.Generic.List<DashBoardChart>();
            // This subtype string is also one of the names the delete extension matches, so charts
            // found here are the ones removed when their referenced element is deleted.
            foreach (var domainElement in iElement.GetReferencingDomainElements("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart", session))
            {
                // Each result gets its own wrapper built with the same session, and the list keeps
                // the order in which the lookup returns them.
                result.Add(new DashBoardChart(session, domainElement));
            }
            return result;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(DashBoardKPI))]
        public static System.Collections.Generic.IList<DashBoardKPI> GetDashBoardKPIs(this Ixtevo.Objectif.Components.EntityComponent.Entities.IElement iElement, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            var result = new System.Collections.Generic.List<DashBoardKPI>();
            foreach (var domainElement in iElement.GetReferencingDomainElements("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI", session))
            {
                result.Add(new DashBoardKPI(session, domainElement));
            }
            return result;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(DashBoardView))]
        public static System.Collections.Generic.IList<DashBoardView> GetDashBoardViews(this Ixtevo.Objectif.Components.EntityComponent.Entities.IElement iElement, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            var result = new System.Collections.Generic.List<DashBoardView>();
            foreach (var domainElement in iElement.GetReferencingDomainElements("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView", session))
            {
                // Uses the DashBoardView constructor for an existing element, which throws
                // ArgumentNullException when the session is null.
                result.Add(new DashBoardView(session, domainElement));
            }
            return result;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(PowerPointBookmarkMapping))]
        public static System.Collections.Generic.IList<PowerPointBookmarkMapping> GetPowerPointBookmarkMappings(this Ixtevo.Objectif.Components.EntityComponent.Entities.IElement iElement, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            var result = new System.Collections.Generic.List<PowerPointBookmarkMapping>();
            // Bookmark mappings are found the same way, but their subtype name is not among those
            // the delete extension removes.
            foreach (var domainElement in iElement.GetReferencingDomainElements("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping", session))
            {
                result.Add(new PowerPointBookmarkMapping(session, domainElement));
            }
            return result;
        }
    }
}
