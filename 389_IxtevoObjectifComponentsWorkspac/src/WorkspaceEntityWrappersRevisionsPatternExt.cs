/*
 * Finds the revisions of view group pattern items that point at a given pattern revision. The
 * pattern's referencing elements are narrowed to dependency revisions whose subtype name matches
 * the pattern item type, and each match is wrapped with the caller's session.
 */
#region Generated Code

using ENT = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using WorkspaceEntityWrappers = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    /// <summary>
    /// Extension class for WorkspaceEntityWrappers.
    /// </summary>
    [EntityWrapperExtension(typeof(ENT.PatternRevision))]
    public static class WorkspaceEntityWrappersRevisionsPatternExt
    {   
    
        [ExtensionMethodWrapperType(typeof(ViewGroupPatternItemRevision))]
        public static IList<ViewGroupPatternItemRevision> GetReferencingViewGroupPatternItems(this ENT.PatternRevision patternRevision, RiaSession session)
        {
            // A new list is built on each call, so callers get an empty list rather than null when
            // nothing references the pattern.
            IList<ViewGroupPatternItemRevision> items = new List<ViewGroupPatternItemRevision>();

            foreach (var p in patternRevision.GetReferencingElements(session).OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem"))
            {
                // The wrapper constructor throws ArgumentNullException for a null session only
                // once some element passes the filter, so with no matches a null session goes
                // unnoticed.
                items.Add(new ViewGroupPatternItemRevision(session, p));
            }

            return items;
        }
    }
}

#endregion
