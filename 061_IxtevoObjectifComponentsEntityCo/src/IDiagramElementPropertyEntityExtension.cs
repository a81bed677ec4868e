/*
 * Routes value changes on an IDiagramElementProperty to its owning diagram element as an update of
 * that element.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class IDiagramElementPropertyEntityExtension : EntityExtensionBase<IDiagramElementProperty>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.UpdateEntityProperty;
        }

        public override void OnUpdate(ISession session, IDiagramElementProperty entity, string propertyName)
        {
            if (session == null) return;
            if (entity.DiagramElement == null) return;
            // The call is skipped without a session, without an owning element, or when the
            // changed property's name does not start with "ValueAs".
            if (!propertyName.StartsWith("ValueAs")) return;
            // The property's own PropertyName is passed, not the changed member name, so the owner
            // is told which of its properties changed.
            DomainEntityWrapperService.EntityUpdated(session, entity.DiagramElement.SubtypeName, entity.DiagramElement, entity.PropertyName);
        }
    }
}
