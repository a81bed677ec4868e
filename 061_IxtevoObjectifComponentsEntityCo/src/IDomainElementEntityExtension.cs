/*
 * Routes validation, deletion, save and property-update events for an IDomainElement to
 * DomainEntityWrapperService. Each call passes the element's SubtypeName and the entity.
 * Validation returns the service's message unchanged.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class IDomainElementEntityExtension : EntityExtensionBase<IDomainElement>
    {
        public override EntityExtensionType GetExtensionType()
        {
            // All four extension kinds are requested, and each matches one override below.
            return EntityExtensionType.Validation | EntityExtensionType.DeleteEntity | EntityExtensionType.SaveEntity | EntityExtensionType.UpdateEntityProperty;
        }

        public override string OnValidate(ISession session, IDomainElement entity)
        {
            return DomainEntityWrapperService.Validate(session, entity.SubtypeName, entity);
        }

        public override void OnDelete(ISession session, IDomainElement entity)
        {
            DomainEntityWrapperService.EntityDeleted(session, entity.SubtypeName, entity);
        }

        public override void OnUpdate(ISession session, IDomainElement entity, string propertyName)
        {
            // Property updates go through InvokeUpdatedMethods, whereas the dependency and diagram
            // extensions call EntityUpdated.
            DomainEntityWrapperService.InvokeUpdatedMethods(session, entity.SubtypeName, entity, propertyName);
        }

        public override void OnSave(ISession session, IDomainElement entity)
        {
            DomainEntityWrapperService.EntitySaved(session, entity.SubtypeName, entity);
        }
    }
}
