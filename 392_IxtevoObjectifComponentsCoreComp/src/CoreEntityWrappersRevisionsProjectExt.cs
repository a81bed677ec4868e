/*
 * Extension methods on a project revision that return its settings revisions as typed wrappers.
 * The two select-target methods find settings through elements that reference the project, fetched
 * via the session. The ICS file method instead scans the project's own DomainElements, the
 * elements it owns. In every method, matches are chosen by exact SubtypeName equality with the
 * wrapper's full type name, and each match is wrapped in its revision type with the session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions
{
    [EntityWrapperExtension(typeof(ProjectRevision))]
    public static class CoreEntityWrappersRevisionsProjectExt
    {

        [ExtensionMethodWrapperType(typeof(SelectTargetSettingsRevision))]
        public static IList<SelectTargetSettingsRevision> GetSelectTargetSettings(this ProjectRevision projectRevision, RiaSession session)
        {
            IList<SelectTargetSettingsRevision> items = new List<SelectTargetSettingsRevision>();
            // Only referencing elements that are domain element revisions can match; other
            // referencing elements are dropped by OfType.
            foreach (IDomainElementRevision item in projectRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetSettings"))
            {
                items.Add(new SelectTargetSettingsRevision(session, item));
            }
            // Returns a fresh list, which is empty when no referencing element has this subtype.
            return items;
        }

        [ExtensionMethodWrapperType(typeof(SelectTargetAndStereoTypeSettingsRevision))]
        public static IList<SelectTargetAndStereoTypeSettingsRevision> GetSelectTargetAndStereoTypeSettings(this ProjectRevision projectRevision, RiaSession session)
        {
            IList<SelectTargetAndStereoTypeSettingsRevision> items = new List<SelectTargetAndStereoTypeSettingsRevision>();
            foreach (IDomainElementRevision item in projectRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetAndStereoTypeSettings"))
            {
                items.Add(new SelectTargetAndStereoTypeSettingsRevision(session, item));
            }
            return items;
        }

        [ExtensionMethodWrapperType(typeof(ProjectIcsFileSettingsRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<ProjectIcsFileSettingsRevision> GetProjectIcsFileSettings(this ProjectRevision projectRevision, RiaSession session)
        {
            IList<ProjectIcsFileSettingsRevision> items = new List<ProjectIcsFileSettingsRevision>();
            // The session is not used to find these elements; it is passed only to the wrapper
            // constructor.
            foreach (IDomainElementRevision item in projectRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ProjectIcsFileSettings"))
            {
                items.Add(new ProjectIcsFileSettingsRevision(session, item));
            }
            return items;
        }
    }
}
