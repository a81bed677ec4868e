/*
 * When an AvailableDocumentTemplateForStereotype is deleted, this removes the persistent
 * ObjectifTaskConfiguration entities whose GeneratedDocumentTemplate refers to it.
 * GetExtensionType reports OnDelete, and OnDelete finds the configurations through
 * GetObjectifTaskConfigurations.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class AvailableDocumentTemplateForStereotypeDeleteExtension : EntityExtensionBase<AvailableDocumentTemplateForStereotype>
    {
        /// <summary>
        /// Returns the type of the extension.
        /// </summary>
        /// <returns>Type of the extension.</returns>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnDelete;
        }

        /// <inheritdoc />
        public override void OnDelete(ISession session, AvailableDocumentTemplateForStereotype entity)
        {
            // Queries by GeneratedDocumentTemplate. It returns an empty list for a null entity and
            // throws ArgumentNullException for a null session.
            System.Collections.Generic.IList<ObjectifTaskConfiguration> objectifTaskConfigurations = entity.GetObjectifTaskConfigurations(session);

            foreach (ObjectifTaskConfiguration objectifTaskConfiguration in objectifTaskConfigurations)
            {
                // Configurations that are not yet persistent are skipped and left in place.
                if (!objectifTaskConfiguration.IsEntityPersistent)
                {
                    continue;
                }

                objectifTaskConfiguration.Remove();
            }
        }
    }
}
