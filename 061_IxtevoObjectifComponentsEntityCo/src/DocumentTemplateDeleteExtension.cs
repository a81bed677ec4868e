/*
 * Runs on document template deletion and removes each stereotype availability record of the
 * deleted template that is already persistent, looking the records up through the given session.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class DocumentTemplateDeleteExtension : EntityExtensionBase<DocumentTemplate>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Delete;
        }

        public override void OnDelete(ISession session, DocumentTemplate entity)
        {
            foreach (var avd in entity.GetAvailableDocumentTemplatesForStereotype(session))
            {
                // Records that are not yet persistent are skipped, so only stored records are
                // removed.
                if (avd.IsEntityPersistent)
                {
                    avd.Remove();
                }
            }
        }
    }
}
