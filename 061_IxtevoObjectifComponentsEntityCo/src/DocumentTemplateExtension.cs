using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Extension method class related to the Objectif entity <see cref="DocumentTemplate"/>.
    /// </summary>
    public static class DocumentTemplateExtension
    {
        /// <summary>
        /// Gets the list of all available document templates for stereotype the specified entity <see cref="DocumentTemplate"/>.
        /// </summary>
        /// <param name="context">The current entity <see cref="DocumentTemplate"/>.</param>
        /// <param name="session">Current NH session.</param>
        /// <returns>The list of available document templates.</returns>
        public static System.Collections.Generic.IList<AvailableDocumentTemplateForStereotype> GetAvailableDocumentTemplatesForStereotype(this DocumentTemplate context, ISession session)
        {
            // A null template yields an empty list rather than an exception, so callers can
            // iterate the result without a null check; a null session is still an error.
            if (context == null)
            {
                return new System.Collections.Generic.List<AvailableDocumentTemplateForStereotype>();
            }

            if (session == null)
            {
                throw new System.ArgumentNullException(nameof(session));
            }

            // Matches on the DocumentTemplate association by entity, so NHibernate compares
            // identifiers; a transient template matches nothing.
            return session.CreateCriteria<AvailableDocumentTemplateForStereotype>()
                .Add(Restrictions.Eq(nameof(AvailableDocumentTemplateForStereotype.DocumentTemplate), context))
                .List<AvailableDocumentTemplateForStereotype>();
        }
    }
}
