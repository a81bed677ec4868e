/*
 * Routes value changes on an IDomainElementProperty to its owning domain element through
 * InvokeUpdatedMethods.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class IDomainElementPropertyEntityExtension : EntityExtensionBase<IDomainElementProperty>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.UpdateEntityProperty;
        }

        public override void OnUpdate(ISession session, IDomainElementProperty entity, string propertyName)
        {
            if (session == null) return;
            if (entity.DomainElement == null) return;
            // The call is skipped without a session, without an owning element, or when the
            // changed property's name does not start with "ValueAs".
            if (!propertyName.StartsWith("ValueAs")) return;
            // The owner receives the property's own PropertyName rather than the changed member
            // name.
            DomainEntityWrapperService.InvokeUpdatedMethods(session, entity.DomainElement.SubtypeName, entity.DomainElement, entity.PropertyName);
        }
    }
}
