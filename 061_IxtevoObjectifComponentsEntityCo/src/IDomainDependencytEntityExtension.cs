/*
 * Routes validation, deletion, save and property-update events for an IDomainDependency to
 * DomainEntityWrapperService. Each call passes the dependency's SubtypeName and the entity itself.
 * The service's result is returned unchanged as the validation message.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class IDomainDependencytEntityExtension : EntityExtensionBase<IDomainDependency>
    {
        public override EntityExtensionType GetExtensionType()
        {
            // All four extension kinds are requested, and each matches one override below.
            return EntityExtensionType.Validation | EntityExtensionType.DeleteEntity | EntityExtensionType.SaveEntity | EntityExtensionType.UpdateEntityProperty;
        }

        public override string OnValidate(ISession session, IDomainDependency entity)
        {
            return DomainEntityWrapperService.Validate(session, entity.SubtypeName, entity);
        }

        public override void OnDelete(ISession session, IDomainDependency entity)
        {
            DomainEntityWrapperService.EntityDeleted(session, entity.SubtypeName, entity);
        }

        public override void OnUpdate(ISession session, IDomainDependency entity, string propertyName)
        {
            DomainEntityWrapperService.EntityUpdated(session, entity.SubtypeName, entity, propertyName);
        }

        public override void OnSave(ISession session, IDomainDependency entity)
        {
            // Unlike the diagram element extension, dependencies also forward save events.
            DomainEntityWrapperService.EntitySaved(session, entity.SubtypeName, entity);
        }
    }
}
