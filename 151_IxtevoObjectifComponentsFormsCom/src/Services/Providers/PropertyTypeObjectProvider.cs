/*
 * Maps property type entities and revisions to wrapper objects. TryGetPropertyType is the core: it
 * first tries the enumeration variant through TryGetEnumPropertyType, and builds a plain
 * PropertyTypeObject only if that fails. GetPropertyType adds a null guard and a cast.
 * IsPropertyType is a type test that creates nothing.
 */
#region Using Directives

using JetBrains.Annotations;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers
{
    /// <summary>
    /// Objekthantering av objektet som skickas från klient till en form-tjänst.
    /// </summary>
    public static class PropertyTypeObjectProvider
    {
        #region Public Business Entity Methods

        [CanBeNull]
        public static PropertyTypeObject GetPropertyType([NotNull] RiaSession session, [CanBeNull] object entityOrRevision)
        {
            // The null check runs first, so TryGetPropertyType is never called with null from
            // here.
            if (entityOrRevision == null || !TryGetPropertyType(entityOrRevision, session, out object entityObject))
            {
                return null;
            }

            return entityObject as PropertyTypeObject;
        }

        /// <summary>
        /// Returnerar true om EntityObject entiteten eller revisionen representerar en enitet av typen PropertyType.
        /// </summary>
        public static bool IsPropertyType([CanBeNull] object entityOrRevision)
        {
            // Only tests the two interfaces; unlike TryGetPropertyType, it does not look at
            // enumeration property types separately.
            return entityOrRevision is IPropertyType || entityOrRevision is IPropertyTypeRevision;
        }

        /// <summary>
        /// Returnerar true om EntityOrRevision är en entitet eller revision som representeras av PropertyType eller
        /// PropertyTypeRevision. EntityObject innehåller då motsvarande PropertyTypeObject.
        /// </summary>
        public static bool TryGetPropertyType(object entityOrRevision, [NotNull] RiaSession session, out object entityObject)
        {
            // The enumeration check comes first. An object that is both an enumeration property
            // type and a property type therefore becomes an EnumPropertyTypeObject with its values
            // and default, not a plain PropertyTypeObject.
            if (TryGetEnumPropertyType(entityOrRevision, session, out entityObject))
            {
                return true;
            }

            entityObject = null;
            
            // The entity interface is checked before the revision interface. With neither, the
            // method returns false and entityObject stays null.
            IPropertyType entity = entityOrRevision as IPropertyType;
            IPropertyTypeRevision revision = entityOrRevision as IPropertyTypeRevision;

            if (entity != null)
            {
                entityObject = new PropertyTypeObject(session, entity);
            }
            else if (revision != null)
            {
                entityObject = new PropertyTypeObject(session, revision);
            }

            return entityObject != null;
        }

        #endregion

        #region Private Business Entity Helper Methods

        /// <summary>
        /// Returns true with a new EnumPropertyTypeObject for an enumeration property type or its
        /// revision, checked in that order; otherwise it returns false with null.
        /// </summary>
        private static bool TryGetEnumPropertyType([CanBeNull] object entityOrRevision, [NotNull] RiaSession session, out object entityObject)
        {
            entityObject = null;

            IEnumPropertyType entity = entityOrRevision as IEnumPropertyType;
            IEnumPropertyTypeRevision revision = entityOrRevision as IEnumPropertyTypeRevision;

            if (entity != null)
            {
                entityObject = new EnumPropertyTypeObject(session, entity);
            }
            else if (revision != null)
            {
                entityObject = new EnumPropertyTypeObject(session, revision);
            }

            return entityObject != null;
        }

        #endregion
    }
}
