/*
 * Routes validation, deletion and property-update events for an IDiagramElement to
 * DomainEntityWrapperService, keyed by the element's SubtypeName. The service's result is returned
 * as the validation message.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class IDiagramElementEntityExtension : EntityExtensionBase<IDiagramElement>
    {
        public override EntityExtensionType GetExtensionType()
        {
            // SaveEntity is not among these flags, and this class has no OnSave override.
            return EntityExtensionType.Validation | EntityExtensionType.DeleteEntity | EntityExtensionType.UpdateEntityProperty;
        }

        public override string OnValidate(ISession session, IDiagramElement entity)
        {
            return DomainEntityWrapperService.Validate(session, entity.SubtypeName, entity);
        }

        public override void OnDelete(ISession session, IDiagramElement entity)
        {
            DomainEntityWrapperService.EntityDeleted(session, entity.SubtypeName, entity);
        }

        public override void OnUpdate(ISession session, IDiagramElement entity, string propertyName)
        {
            DomainEntityWrapperService.EntityUpdated(session, entity.SubtypeName, entity, propertyName);
        }
    }
}
