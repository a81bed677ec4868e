/*
 * Lists the view group reference item revisions that are clients of a query instance reference
 * revision. Its Clients collection is filtered to dependency revisions whose subtype name matches
 * the reference item type, and each match is wrapped together with the passed session.
 */
#region Generated Code

using ENT = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using WorkspaceEntityWrappers = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    /// <summary>
    /// Extension class for WorkspaceEntityWrappers.
    /// </summary>
    [EntityWrapperExtension(typeof(ENT.QueryInstanceReferenceRevision))]
    public static class WorkspaceEntityWrappersRevisionsQueryInstanceReferenceExt
    {   
    
        /// <summary>
        /// The Subsets attribute ties the result to the Clients member of IElementRevision, of
        /// which this method returns a filtered part.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ViewGroupReferenceItemRevision))]
        [Subsets(typeof(IElementRevision), "Clients")]
        public static IList<ViewGroupReferenceItemRevision> GetViewGroupReferenceItems(this ENT.QueryInstanceReferenceRevision queryInstanceReferenceRevision, RiaSession session)
        {
            IList<ViewGroupReferenceItemRevision> items = new List<ViewGroupReferenceItemRevision>();

            // Filtering on both type and subtype name drops clients that are other dependency
            // kinds or not dependency revisions at all.
            foreach (var p in queryInstanceReferenceRevision.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                items.Add(new ViewGroupReferenceItemRevision(session, p));
            }

            return items;
        }
    }
}

#endregion
