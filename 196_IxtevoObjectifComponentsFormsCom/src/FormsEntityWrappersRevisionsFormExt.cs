/*
 * Gives FormRevision lookups of the settings revisions found among its referencing elements, which
 * are fetched through the caller's session. Only IDomainElementRevision results of one subtype are
 * kept, and each is wrapped. A new list is returned, empty when nothing matches.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappersRevisions
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [EntityWrapperExtension(typeof(FormRevision))]
    public static class FormsEntityWrappersRevisionsFormExt
    {
        /// <summary>
        /// Gets the FormSettings element.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(FormSettingsRevision))]
        public static IList<FormSettingsRevision> GetFormSettings(this FormRevision formRevision, RiaSession session)
        {
            IList<FormSettingsRevision> result = new List<FormSettingsRevision>();

            // OfType drops referencing elements that are not IDomainElementRevision, so
            // SubtypeName is compared only on domain-element revisions. Matching is by the exact
            // full FormSettings type name, and the list keeps the order in which the referencing
            // elements are returned.
            foreach (IDomainElementRevision emRevision in formRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormSettings"))
            {
                result.Add(new FormSettingsRevision(session, emRevision));
            }

            return result;
        }

        /// <summary>
        /// Gets the FormDesignerSettings element.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(FormDesignerSettingsRevision))]
        public static IList<FormDesignerSettingsRevision> GetFormDesignerSettings(this FormRevision formRevision, RiaSession session)
        {
            IList<FormDesignerSettingsRevision> result = new List<FormDesignerSettingsRevision>();

            // Same steps as GetFormSettings, but matching the full FormDesignerSettings type name
            // and building designer-settings wrappers.
            foreach (IDomainElementRevision emRevision in formRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormDesignerSettings"))
            {
                result.Add(new FormDesignerSettingsRevision(session, emRevision));
            }

            return result;
        }
    }
}
