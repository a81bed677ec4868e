using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.EntityIdentification
{
    /// <summary>
    /// Chooses among the known identificators the one that can find an entity of a type from the
    /// properties given for it, and runs its lookup and reference hooks in the session.
    /// </summary>
    public class EntityIdentificationService
    {
        private readonly RiaSession _session;
        private readonly IList<IEntityIdentificator> _identificators;

        public EntityIdentificationService(RiaSession session, IEnumerable<IEntityIdentificator> identificators)
        {
            _session = session;
            _identificators = identificators.ToList();
        }

        /// <summary>
        /// True when an identificator for the entity type (or for any type, "*") looks at one of the
        /// given property names, compared case-insensitively; the one with the highest
        /// IdentificationPriority is given out.
        /// </summary>
        public bool CanIdentifyEntity(Type entityType, IEnumerable<string> propertyNames, out IEntityIdentificator identificator)
        {
            var names = propertyNames.ToList();
            identificator = _identificators
                .Where(i => IsOwnerType(i.PropertyOwnerTypeFullName, entityType))
                .Where(i => names.Any(n => string.Equals(n, i.PropertyName, StringComparison.OrdinalIgnoreCase)))
                .OrderByDescending(i => i.IdentificationPriority)
                .FirstOrDefault();
            return identificator != null;
        }

        public object IdentifyAndQueryEntity(IEntityIdentificator identificator, ExtensionEntityHandler extensionEntityHandler, object contextEntity, Type entityType, object identificationValue)
        {
            return identificator.QueryEntity(_session, extensionEntityHandler, contextEntity, identificationValue, entityType);
        }

        /// <summary>
        /// An entity found without an identificator (null) needs no hook.
        /// </summary>
        public void OnIdentifiedEntityReferencing(IEntityIdentificator identificator, ExtensionEntityHandler extensionEntityHandler, object contextEntity, string propertyName, object newValue, object oldValue)
        {
            identificator?.OnQueriedEntityReferencing(_session, extensionEntityHandler, contextEntity, propertyName, newValue, oldValue);
        }

        public void OnIdentifiedEntityReferenced(IEntityIdentificator identificator, ExtensionEntityHandler extensionEntityHandler, object contextEntity, string propertyName, object newValue, object oldValue)
        {
            identificator?.OnQueriedEntityReferenced(_session, extensionEntityHandler, contextEntity, propertyName, newValue, oldValue);
        }

        private static bool IsOwnerType(string ownerTypeFullName, Type entityType)
        {
            if (ownerTypeFullName == "*")
            {
                return true;
            }

            for (var type = entityType; type != null; type = type.BaseType)
            {
                if (type.FullName == ownerTypeFullName)
                {
                    return true;
                }
            }

            return entityType != null && entityType.GetInterfaces().Any(i => i.FullName == ownerTypeFullName);
        }
    }
}
