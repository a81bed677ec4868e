/*
 * Runs entity-level validation for the entities named in ReqIF import/export conflicts. Validate
 * walks the conflicts and skips any without an EntityId or whose kind is not one of four
 * requirement-related kinds. For each remaining conflict, Get resolves the id's type name
 * (translating entity-wrapper ids first), parses the numeric key and loads the entity through the
 * NHibernate session. The loaded object is unwrapped from any lazy proxy, and Validate is called
 * on it if it implements IValidatable.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport {
    internal static class ReqIfEntityValidator {
        /// <summary>
        /// Hands back the real entity object behind an NHibernate lazy proxy, loading it first when
        /// needed; anything that is not a proxy is returned unchanged.
        /// </summary>
        private static EntityType UnproxyEntity<EntityType>(EntityType entity) {
            INHibernateProxy proxy = entity as INHibernateProxy;
            if (proxy != null) {
                ILazyInitializer lazyInit = proxy.HibernateLazyInitializer;
                // The proxy is initialized before GetImplementation is read, so the underlying
                // object has been loaded.
                if (lazyInit.IsUninitialized) {
                    lazyInit.Initialize();
                }

                return (EntityType)lazyInit.GetImplementation();
            }

            return entity;
        }

        private static object Get(RiaSession session, EntityId entityId) {
            string entityTypeFullName = entityId.EntityTypeId;
            // Wrapper type ids map to the wrapped entity's full type name; any other id is used
            // directly as the type name to look up.
            if (EntityServiceBase.TryGetEntityWrapperTypeInformation(entityId.EntityTypeId, out EntityWrapperInformation wrapperTypeInfo)) {
                entityTypeFullName = wrapperTypeInfo.EntityTypeFullName;
            }
            Type kind = null;
            if (!NHibernateEntityService.TryFindKnownEntityTypeByFullName(entityTypeFullName, out kind)) {
                throw new ArgumentException(string.Format("Unknown entity type id: {0}", entityId.EntityTypeId));
            }

            // Only numeric keys are accepted: an Id of "42" loads key 42, while a non-numeric Id
            // throws ArgumentException.
            if (!long.TryParse(entityId.Id, out long id)) {
                throw new ArgumentException("Invalid entityId. entityId.Id must be a parsable long value.", nameof(entityId));
            }

            // Get returns null when no row has this key, so a missing entity yields null and
            // Validate skips it.
            object entity = session.GetNHibernateSession().Get(kind, id);

            if (entity != null) {
                entity = UnproxyEntity(entity);
            }

            return entity;
        }

        internal static void Validate(RiaSession session, IEnumerable<ConflictInformation> conflicts) {
            foreach (ConflictInformation curInfo in conflicts) {
                if (!(curInfo.EntityId == null)) {
                    // Conflicts of any other kind are not validated.
                    if (curInfo.EntityKind == ReqIfEntityKind.RelationGroup
                        || curInfo.EntityKind == ReqIfEntityKind.Requirement
                        || curInfo.EntityKind == ReqIfEntityKind.Relationship
                        || curInfo.EntityKind == ReqIfEntityKind.Specification) {
                        IValidatable toValidate = Get(session, curInfo.EntityId) as IValidatable;
                        if (toValidate != null) {
                            toValidate.Validate();
                        }
                    }
                }
            }
        }
    }
}
