/*
 * Gives DatabaseUserRevision two lookups over its DomainElements: one keeps the revisions whose
 * SubtypeName is the full FormSettings type name, the other the FormDesignerSettings name. Each
 * match is wrapped with the caller's session, and a new list is returned in DomainElements order,
 * empty when nothing matches.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappersRevisions
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [EntityWrapperExtension(typeof(DatabaseUserRevision))]
    public static class FormsEntityWrappersRevisionsDatabaseUserExt
    {
        /// <summary>
        /// Gets the FormSettingsCollection property.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(FormSettingsRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<FormSettingsRevision> GetFormSettings(this DatabaseUserRevision databaseUserRevision, RiaSession session)
        {
            IList<FormSettingsRevision> result = new List<FormSettingsRevision>();

            // Elements of any other subtype are skipped without error. A null session makes the
            // FormSettingsRevision constructor throw ArgumentNullException on the first match, but
            // with no matches the empty list comes back without error.
            foreach (IDomainElementRevision emRevision in databaseUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormSettings"))
            {
                result.Add(new FormSettingsRevision(session, emRevision));
            }
            return result;
        }

        /// <summary>
        /// Gets the FormDesignerSettingsCollection property.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(FormDesignerSettingsRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<FormDesignerSettingsRevision> GetFormDesignerSettings(this DatabaseUserRevision databaseUserRevision, RiaSession session)
        {
            IList<FormDesignerSettingsRevision> result = new List<FormDesignerSettingsRevision>();

            // Same filter as GetFormSettings, matching the full FormDesignerSettings type name and
            // building designer-settings wrappers.
            foreach (IDomainElementRevision emRevision in databaseUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormDesignerSettings"))
            {
                result.Add(new FormDesignerSettingsRevision(session, emRevision));
            }
            return result;
        }
    }
}
