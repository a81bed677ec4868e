/*
 * Routes value changes on an IDomainDependencyProperty to its owning dependency as an update of
 * that dependency.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class IDomainDependencytPropertyEntityExtension : EntityExtensionBase<IDomainDependencyProperty>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.UpdateEntityProperty;
        }

        public override void OnUpdate(ISession session, IDomainDependencyProperty entity, string propertyName)
        {
            if (session == null) return;
            if (entity.DomainDependency == null) return;
            // The call is skipped without a session, without an owning dependency, or when the
            // changed property's name does not start with "ValueAs".
            if (!propertyName.StartsWith("ValueAs")) return;
            // The owner receives the property's own PropertyName rather than the changed member
            // name.
            DomainEntityWrapperService.EntityUpdated(session, entity.DomainDependency.SubtypeName, entity.DomainDependency, entity.PropertyName);
        }
    }
}
