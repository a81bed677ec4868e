using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Clears dangling form references on patterns when a form is deleted.
    /// </summary>
    public class FormDeleteExtension : EntityExtensionBase<Form>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnDelete;
        }

        /// <summary>
        /// Sets the form to edit after pattern applied to null for each applicable pattern
        /// so that no broken relationships appear after deletion of a form
        /// </summary>
        /// <param name="session">NHibernate Session</param>
        /// <param name="entity">Form to delete</param>
        public override void OnDelete(ISession session, Form entity)
        {
            var riaSession = session.GetRiaSession();

            IElement contextProjectOrOrg;
            // A form with no resolvable project or organization context is left alone, and no
            // patterns are touched.
            if (!entity.TryGetElementContext(riaSession, null, out contextProjectOrOrg))
            {
                return;
            }

            // The search is limited to patterns owned within the form's context hierarchy, using
            // an owner id prefix, and to patterns that point at this form.
            foreach (var pattern in session.CreateCriteria<Pattern>()
                .Add(Restrictions.Like("HierarchicalOwnerId", contextProjectOrOrg.HierarchicalOwnerId + "%"))
                .Add(Restrictions.Eq("FormToEditAfterApplyPattern", entity)).List<Pattern>())
            {
                // The change is made on session-attached entities, so it is persisted when the
                // session flushes.
                pattern.FormToEditAfterApplyPattern = null;
            }
        }
    }
}
