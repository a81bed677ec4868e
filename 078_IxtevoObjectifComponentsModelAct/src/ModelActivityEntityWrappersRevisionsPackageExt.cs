/*
 * Gives a package revision two ways to list activity diagram references at that revision.
 * GetChildActivityDiagramReferences scans the package's Dependencies, and
 * GetActivityDiagramReferences scans its Servers. Both apply the same type and subtype filter and
 * wrap each match with the caller's session. They differ only in which of the package's
 * collections they scan.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    [EntityWrapperExtensionAttribute(typeof(IPackageRevision))]
    public static class ModelActivityEntityWrappersRevisionsPackageExt
    {
        /// <summary>
        /// Reads Dependencies, as the Subsets attribute states, and builds a new list on every
        /// call, which is empty when nothing matches.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ActivityDiagramReferenceRevision))]
        [RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Dependencies")]
        public static System.Collections.Generic.IList<ActivityDiagramReferenceRevision> GetChildActivityDiagramReferences(this IPackageRevision iPackageRevision, RiaSession session)
        {
            var returnList = new List<ActivityDiagramReferenceRevision>();
            // OfType drops dependencies that are not IDomainDependencyRevision without throwing,
            // before the subtype name is compared.
            foreach (var iDomDepRev in iPackageRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramReference"))
                returnList.Add(new ActivityDiagramReferenceRevision(session, iDomDepRev));
            return returnList;
        }

        /// <summary>
        /// Same filter as the method above, but the Subsets attribute ties this one to the Servers
        /// collection.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ActivityDiagramReferenceRevision))]
        [RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Servers")]
        public static System.Collections.Generic.IList<ActivityDiagramReferenceRevision> GetActivityDiagramReferences(this IPackageRevision iPackageRevision, RiaSession session)
        {
            var returnList = new List<ActivityDiagramReferenceRevision>();
            // Servers entries that are not IDomainDependencyRevision, or that have a different
            // SubtypeName, are left out of the result.
            foreach (var iDomDepRev in iPackageRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramReference"))
                returnList.Add(new ActivityDiagramReferenceRevision(session, iDomDepRev));
            return returnList;
        }
    }
}
