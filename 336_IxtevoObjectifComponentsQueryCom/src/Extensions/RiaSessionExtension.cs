using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions
{
    internal static class RiaSessionExtension
    {
        /// <summary>
        /// The entity wrapper of the entity's subtype (a wrapper is returned as it is); null for an
        /// entity without a subtype or whose subtype is no known wrapper type.
        /// </summary>
        internal static IDomainEntityWrapper GetEntityWrapperOrNull(this RiaSession session, object entity)
        {
            if (entity is IDomainEntityWrapper entityWrapper)
            {
                return entityWrapper;
            }

            var subtypeName = (entity as IDomainElement)?.SubtypeName ?? (entity as IDomainDependency)?.SubtypeName ?? (entity as IDiagramElement)?.SubtypeName;
            return subtypeName != null && EntityService.TryGetKnownEntityWrapperTypeByFullName(subtypeName, out _)
                ? EntityService.GetWrapperInstance(session, subtypeName, entity)
                : null;
        }
    }
}
