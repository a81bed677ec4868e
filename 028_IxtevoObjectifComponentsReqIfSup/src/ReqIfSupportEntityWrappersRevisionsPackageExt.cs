/*
 * Extends a package revision with one query per wrapper type: Specifications, RelationGroups and
 * ReqIfExchanges. Each method scans the package's DomainElements and keeps the elements whose
 * SubtypeName equals that wrapper's domain type name. It wraps each match together with the
 * caller's session and adds it to a new list. The three methods share no state and can be called
 * in any order, and a package with no matching elements gives an empty list.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Wrapper extension methods for package container.
    /// </summary>
    [EntityWrapperExtension(typeof(IPackageRevision))]
    public static class ReqIfSupportEntityWrappersRevisionsPackageExt
    {
        /// <summary>
        /// Gets the Specifications in the package.
        /// </summary>
        /// <param name="iPackageRevision">Extended <see cref="IPackageRevision"/>.</param>
        /// <param name="session">Currently active session.</param>
        /// <returns>Found Specifications.</returns>
        [ExtensionMethodWrapperType(typeof(SpecificationRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<SpecificationRevision> GetSpecifications(this IPackageRevision iPackageRevision, RiaSession session)
        {
            // A new list is built on every call, so two calls return separate lists even for the
            // same package.
            IList<SpecificationRevision> returnList = new List<SpecificationRevision>();
            // Only elements of exactly this subtype match, and RelationGroups and ReqIfExchanges
            // in the same package are skipped. Result order follows DomainElements.
            foreach (var refObj in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification"))
            {
                // The caller's session is handed to each wrapper it creates.
                returnList.Add(new SpecificationRevision(session, refObj));
            }

            return returnList;
        }

        /// <summary>
        /// Gets the RelationGroups in the package.
        /// </summary>
        /// <param name="iPackageRevision">Extended <see cref="IPackageRevision"/>.</param>
        /// <param name="session">Currently active session.</param>
        /// <returns>Found RelationGroups.</returns>
        [ExtensionMethodWrapperType(typeof(RelationGroupRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<RelationGroupRevision> GetRelationGroups(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<RelationGroupRevision> returnList = new List<RelationGroupRevision>();
            // Matching compares the full subtype name string ordinally, so a name that differs
            // even only in letter case is not included.
            foreach (var refObj in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup"))
            {
                returnList.Add(new RelationGroupRevision(session, refObj));
            }

            return returnList;
        }

        /// <summary>
        /// Gets the ReqIfExchanges in the package.
        /// </summary>
        /// <param name="iPackageRevision">Extended <see cref="IPackageRevision"/>.</param>
        /// <param name="session">Currently active session.</param>
        /// <returns>Found ReqIfExchanges.</returns>
        [ExtensionMethodWrapperType(typeof(ReqIfExchangeRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<ReqIfExchangeRevision> GetReqIfExchanges(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<ReqIfExchangeRevision> returnList = new List<ReqIfExchangeRevision>();
            // For example, a package holding two ReqIfExchanges and one Specification yields two
            // entries here and one from GetSpecifications.
            foreach (var refObj in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange"))
            {
                returnList.Add(new ReqIfExchangeRevision(session, refObj));
            }

            return returnList;
        }
    }
}
