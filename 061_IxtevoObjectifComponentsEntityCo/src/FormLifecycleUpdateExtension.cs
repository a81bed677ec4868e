/*
 * Handles update events for Form entities by passing each stored form to
 * RevisionService.CreateRevision. The call runs only when an NHibernate session is given, the form
 * is already persistent, and a RiaSession can be obtained from that session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class FormLifecycleUpdateExtension : EntityExtensionBase<Form>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.EntityLifecycleUpdated;
        }
        public override void OnEntityLifecycleUpdated(ISession session, Form entity)
        {
            // sanity check
            if (session == null || entity.IsEntityPersistent == false)
            {
                // Forms that have never been saved are skipped, so only updates to stored forms
                // lead to revision creation.
                return;
            }

            // Revision creation needs the RiaSession. When the NHibernate session carries none,
            // the update is dropped without an error.
            RiaSession riaSession = session.GetRiaSession();
            if (riaSession == null)
            {
                return;
            }
            RevisionService revisionService = new RevisionService();
            revisionService.CreateRevision(riaSession, entity);
        }

    }
}
