/*
 * Maps raw entities and revisions arriving at a form service to the matching wrapper objects.
 * GetEntityObject rejects anything that is not an entity. It then tries, in order, the stereotype,
 * property, enumeration value and property type mappings, then element mapping through
 * ElementObjectProvider, and falls back to a plain EntityObjectBase. The typed getters reuse the
 * same private Try methods and return null for null input or a type mismatch. Each Try method
 * checks the entity interface before the revision interface and creates a new wrapper on success.
 */
#region Using Directives


using JetBrains.Annotations;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.RiaFramework.RiaServices;

using NHibernate.Classic;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers
{
    /// <summary>
    /// ObjektHantering av objektet som skickas från klient till en form-tjänst
    /// </summary>
    public static class EntityObjectProvider
    {
        #region Public Remoted Entity Methods

        /// <summary>
        /// EntityObject entiteten eller revisionen representerar.
        /// </summary>
        [CanBeNull]
        public static EntityObjectBase GetEntityObject([NotNull] QueryPropertiesService service, [CanBeNull] object entityOrRevision)
        {
            // Null input also fails this check, since the is tests are false for null.
            if (!IsEntity(entityOrRevision))
            {
                return null;
            }

            object entityObject;

            // The first matching mapping wins. An object implementing several of these interfaces
            // is wrapped by whichever check comes first, so moving a check changes the result
            // type.
            if (TryGetStereoType(service.Session, entityOrRevision, out entityObject))
            {
                return entityObject as EntityObjectBase;
            }

            if (TryGetProperty(service.Session, entityOrRevision, out entityObject))
            {
                return entityObject as EntityObjectBase;
            }

            if (TryGetEnumPropertyTypeValue(service.Session, entityOrRevision, out entityObject))
            {
                return entityObject as EntityObjectBase;
            }

            // PropertyTypeObjectProvider tries the enumeration property type first, so enumeration
            // types come back as EnumPropertyTypeObject.
            if (PropertyTypeObjectProvider.TryGetPropertyType(entityOrRevision, service.Session, out entityObject))
            {
                return entityObject as EntityObjectBase;
            }

            entityObject = ElementObjectProvider.GetElement(service, entityOrRevision);

            // An entity that no mapping recognises still gets a basic EntityObjectBase carrying
            // its id and type.
            if (entityObject == null)
            {
                return new EntityObjectBase(service.Session, entityOrRevision);
            }

            return entityObject as EntityObjectBase;
        }

        #endregion

        #region Public Business Entity Methods

        /// <summary>
        /// Returnerar true om EntityObject entiteten eller revisionen representerar en enitet.
        /// </summary>
        public static bool IsEntity([CanBeNull] object entityOrRevision)
        {
            // ILifecycle is the NHibernate.Classic lifecycle interface; objects implementing it or
            // IDomainEntityWrapper count as entities.
            return entityOrRevision is ILifecycle || entityOrRevision is IDomainEntityWrapper;
        }

        #endregion

        #region Public Business Entity Helper Methods

        /// <summary>
        /// Gives the same result as GetProperty: a PropertyObject for a property or property
        /// revision, otherwise null.
        /// </summary>
        [CanBeNull]
        public static PropertyObject TryGetProperty([NotNull] RiaSession session, [CanBeNull] object entityOrRevision)
        {
            if (entityOrRevision == null)
            {
                return null;
            }

            object entityObject;
            TryGetProperty(session, entityOrRevision, out entityObject);

            return entityObject as PropertyObject;
        }

        #endregion

        #region Public Remoted Entity Helper Methods

        /// <summary>
        /// Null when the input is not a stereotype or a stereotype revision.
        /// </summary>
        [CanBeNull]
        public static StereoTypeObject GetStereoType([NotNull] RiaSession session, [CanBeNull] object entityOrRevision)
        {
            if (entityOrRevision == null)
            {
                return null;
            }

            object entityObject;
            TryGetStereoType(session, entityOrRevision, out entityObject);

            return entityObject as StereoTypeObject;
        }

        /// <summary>
        /// Delegates to PropertyTypeObjectProvider, which returns null for null input or for
        /// anything that is not a property type.
        /// </summary>
        [CanBeNull]
        public static PropertyTypeObject GetPropertyType([NotNull] RiaSession session, [CanBeNull] object entityOrRevision)
        {
            return PropertyTypeObjectProvider.GetPropertyType(session, entityOrRevision);
        }

        /// <summary>
        /// Unlike the session-based getters, this one passes the whole query service on to
        /// ElementObjectProvider.
        /// </summary>
        [CanBeNull]
        public static ElementObjectBase GetElement([NotNull] QueryPropertiesService service, [CanBeNull] object entityOrRevision)
        {
            return ElementObjectProvider.GetElement(service, entityOrRevision);
        }

        /// <summary>
        /// Null for null input, or for anything that is neither an enumeration value nor its
        /// revision.
        /// </summary>
        [CanBeNull]
        public static EnumPropertyTypeValueObject GetEnumPropertyTypeValue([NotNull] RiaSession session, [CanBeNull] object entityOrRevision)
        {
            if (entityOrRevision == null)
            {
                return null;
            }

            object entityObject;
            TryGetEnumPropertyTypeValue(session, entityOrRevision, out entityObject);

            return entityObject as EnumPropertyTypeValueObject;
        }

        [CanBeNull]
        public static PropertyObject GetProperty([NotNull] RiaSession session, [CanBeNull] object entityOrRevision)
        {
            if (entityOrRevision == null)
            {
                return null;
            }

            object entityObject;
            TryGetProperty(session, entityOrRevision, out entityObject);

            return entityObject as PropertyObject;
        }

        /// <summary>
        /// Returnerar true om EntityObject entiteten eller revisionen representerar en enitet av typen StereoType eller StereoTypeRevision.
        /// </summary>
        private static bool TryGetStereoType([NotNull] RiaSession session, [CanBeNull] object entityOrRevision, out object entityObject)
        {
            // If the input implemented both interfaces, the entity branch would be taken and the
            // revision interface ignored.
            entityObject = null;

            IStereoType entity = entityOrRevision as IStereoType;
            IStereoTypeRevision revision = entityOrRevision as IStereoTypeRevision;

            if (entity != null)
            {
                entityObject = new StereoTypeObject(session, entity);
            }
            else if (revision != null)
            {
                entityObject = new StereoTypeObject(session, revision);
            }

            return entityObject != null;
        }

        /// <summary>
        /// Follows the same pattern as TryGetStereoType: the entity interface first, then the
        /// revision. It returns false with a null result if neither matches.
        /// </summary>
        private static bool TryGetEnumPropertyTypeValue([NotNull] RiaSession session, [CanBeNull] object entityOrRevision, out object entityObject)
        {
            entityObject = null;

            IEnumPropertyTypeValue entity = entityOrRevision as IEnumPropertyTypeValue;
            IEnumPropertyTypeValueRevision revision = entityOrRevision as IEnumPropertyTypeValueRevision;

            if (entity != null)
            {
                entityObject = new EnumPropertyTypeValueObject(session, entity);
            }
            else if (revision != null)
            {
                entityObject = new EnumPropertyTypeValueObject(session, revision);
            }

            return entityObject != null;
        }

        /// <summary>
        /// Returns false and leaves entityObject null when the input is neither IProperty nor
        /// IPropertyRevision.
        /// </summary>
        private static bool TryGetProperty([NotNull] RiaSession session, [CanBeNull] object entityOrRevision, out object entityObject)
        {
            entityObject = null;

            IProperty entity = entityOrRevision as IProperty;
            IPropertyRevision revision = entityOrRevision as IPropertyRevision;

            if (entity != null)
            {
                entityObject = new PropertyObject(session, entity);
            }
            else if (revision != null)
            {
                entityObject = new PropertyObject(session, revision);
            }

            return entityObject != null;
        }

        #endregion
    }
}
