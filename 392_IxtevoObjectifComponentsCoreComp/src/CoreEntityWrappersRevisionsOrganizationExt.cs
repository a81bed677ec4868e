/*
 * Extension methods on an organization revision that collect the settings revisions referring to
 * it. Each method asks the session for elements referencing the organization, keeps only domain
 * element revisions whose SubtypeName equals one settings wrapper's full type name, and wraps each
 * match in that wrapper's revision type with the same session.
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
    [EntityWrapperExtension(typeof(OrganizationRevision))]
    public static class CoreEntityWrappersRevisionsOrganizationExt
    {
        [ExtensionMethodWrapperType(typeof(SelectTargetSettingsRevision))]
        public static IList<SelectTargetSettingsRevision> GetSelectTargetSettings(this OrganizationRevision organizationRevision, RiaSession session)
        {
            IList<SelectTargetSettingsRevision> items = new List<SelectTargetSettingsRevision>();
            // SubtypeName is compared with C# string equality, which is exact and case-sensitive,
            // so a subtype written with different casing is skipped.
            foreach (IDomainElementRevision item in organizationRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetSettings"))
            {
                items.Add(new SelectTargetSettingsRevision(session, item));
            }
            // A new list is built on every call, and it is empty rather than null when nothing
            // matches.
            return items;
        }

        [ExtensionMethodWrapperType(typeof(SelectTargetAndStereoTypeSettingsRevision))]
        public static IList<SelectTargetAndStereoTypeSettingsRevision> GetSelectTargetAndStereoTypeSettings(this OrganizationRevision organizationRevision, RiaSession session)
        {
            IList<SelectTargetAndStereoTypeSettingsRevision> items = new List<SelectTargetAndStereoTypeSettingsRevision>();
            // Same filter-and-wrap pass as above, here matching the stereotype-aware settings
            // subtype.
            foreach (IDomainElementRevision item in organizationRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetAndStereoTypeSettings"))
            {
                items.Add(new SelectTargetAndStereoTypeSettingsRevision(session, item));
            }
            return items;
        }
    }
}
