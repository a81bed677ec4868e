using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Extension method class related to the Objectif entity <see cref="AvailableDocumentTemplateForStereotype"/>.
    /// </summary>
    public static class AvailableDocumentTemplateForStereotypeExtension
    {
        /// <summary>
        /// Gets the list of <see cref="ObjectifTaskConfiguration"/> for the specified <see cref="AvailableDocumentTemplateForStereotype"/> entity.
        /// </summary>
        /// <param name="context">The current entity <see cref="AvailableDocumentTemplateForStereotype"/>.</param>
        /// <param name="session">NH session.</param>
        /// <returns>The list of Objectif Task Configuration.</returns>
        public static IList<ObjectifTaskConfiguration> GetObjectifTaskConfigurations(this AvailableDocumentTemplateForStereotype context, ISession session)
        {
            // A null context returns an empty list instead of throwing, matching the document
            // template lookup; only a null session throws.
            if (context == null)
            {
                return new List<ObjectifTaskConfiguration>();
            }

            if (session == null)
            {
                throw new System.ArgumentNullException(nameof(session));
            }

            // Filters by the GeneratedDocumentTemplate association, so every configuration that
            // generated its document from this entry is returned, possibly none.
            return session.CreateCriteria<ObjectifTaskConfiguration>()
                .Add(Restrictions.Eq(nameof(ObjectifTaskConfiguration.GeneratedDocumentTemplate), context))
                .List<ObjectifTaskConfiguration>();
        }
    }
}
