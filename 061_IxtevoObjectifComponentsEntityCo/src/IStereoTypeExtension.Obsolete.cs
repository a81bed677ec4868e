/*
 * Gives IStereoType extension methods, all marked Obsolete, that look up, create and list property
 * types by name. The lookups walk the SuperStereotype chain, and the nearest definition wins. The
 * create helpers check only the stereotype's own PropertyTypes, attach the new type to it and
 * persist it through the session. GetPropertyTypes merges the stereotype's own filtered types with
 * its ancestors' types and removes duplicates with PropertyTypeEqualityComparer, which compares
 * name and Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Provides methods for IStereoType.
    /// Please place new methods in IStereoTypeExtension.cs instead and mark the method as obsolete. 
    /// </summary>
    public static class IStereoTypeObsoleteExtension
    {
        /// <summary>
        /// Searches the stereotype's own types by exact name first, then recurses into the super
        /// stereotype. It returns null when no stereotype in the chain has the name.
        /// </summary>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static IPropertyType GetPropertyTypeByName(this IStereoType stereoType, string propertyTypeName)
        {
            if (string.IsNullOrEmpty(propertyTypeName))
            {
                throw new ArgumentException($"{nameof(propertyTypeName)} must not be null or empty.");
            }

            IPropertyType result = stereoType.PropertyTypes.FirstOrDefault(propType => propType.Name == propertyTypeName);
            if (result == null && stereoType.SuperStereotype != null)
            {
                result = GetPropertyTypeByName(stereoType.SuperStereotype, propertyTypeName);
            }

            return result;
        }

        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static String GetPropertyTypeDefaultValueAsString(this IStereoType stereoType,String propertyName)
        {
            IPropertyType result = GetPropertyTypeByName(stereoType, propertyName);
            // A name missing from the whole chain yields an empty string, not null.
            if (result == null)
            {
                return String.Empty;
            }

            return result.GetPropertyTypeDefaultValueAsString();
        }

        /// <summary>
        /// Resolves the name through the inheritance chain. It returns null when the name is
        /// missing or the found type is not an enum kind.
        /// </summary>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static IEnumPropertyType GetEnumPropertyTypeByName(this IStereoType stereoType, RiaSession session, string propertyTypeName)
        {
            if (string.IsNullOrEmpty(propertyTypeName))
            {
                throw new ArgumentException($"{nameof(propertyTypeName)} must not be null or empty.");
            }

            IPropertyType propty = stereoType.GetPropertyTypeByName(propertyTypeName);
            if (propty == null || propty.Type != PropertyTypeType.PTT_ENUMPROPERTY)
            {
                return null;
            }

            IEnumPropertyType result = null;

            // When the found instance is not an IEnumPropertyType even though its Type says enum,
            // it goes through EntityService.UnproxyEntity before the cast.
            if (propty as IEnumPropertyType == null)
            {
                result = (IEnumPropertyType)EntityService.UnproxyEntity(session, propty);
            }
            else
            {
                result = (IEnumPropertyType)propty;
            }

            return result;
        }

        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static IEnumPropertyType CreateEnumPropertyType(this IStereoType stereoType, RiaSession session, string propertyTypeName)
        {
            if (string.IsNullOrEmpty(propertyTypeName))
            {
                throw new ArgumentException($"{nameof(propertyTypeName)} must not be null or empty.");
            }
            // The duplicate check covers only this stereotype's own types. A name defined on a
            // super stereotype can still be created here.
            if (stereoType.PropertyTypes.FirstOrDefault(propType => propType.Name == propertyTypeName) != null)
            {
                throw new Exception("PropertyType already exist.");
            }

            IEnumPropertyType result = new IEnumPropertyType();

            result.Name = propertyTypeName;
            result.Type = PropertyTypeType.PTT_ENUMPROPERTY;

            // The new type is attached to the stereotype before SaveOrUpdate persists it.
            stereoType.AddItemToPropertyTypes(result);

            session.SaveOrUpdate(result);

            return result;
        }

        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static IPropertyType GetOrCreatePropertyType(this IStereoType stereoType, RiaSession session, string propertyTypeName, PropertyTypeType propertyTypeType)
        {
            // Delegates to the ISession overload, using the NHibernate session behind the
            // RiaSession.
            return GetOrCreatePropertyType(stereoType, session.GetNHibernateSession(), propertyTypeName, propertyTypeType);
        }

        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static IPropertyType GetOrCreatePropertyType(this IStereoType stereoType, ISession session, string propertyTypeName, PropertyTypeType propertyTypeType)
        {
            if (string.IsNullOrEmpty(propertyTypeName))
            {
                throw new ArgumentException($"{nameof(propertyTypeName)} must not be null or empty.");
            }

            // Only the stereotype's own types are searched. A same-named match is returned
            // whatever its Type, even if it differs from propertyTypeType.
            IPropertyType result = stereoType.PropertyTypes.FirstOrDefault(propType => propType.Name == propertyTypeName);
            if (result != null)
            {
                return result;
            }
            // The enum kind needs the IEnumPropertyType subclass; every other kind uses the base
            // class.
            result = (propertyTypeType == PropertyTypeType.PTT_ENUMPROPERTY) ? new IEnumPropertyType() : new IPropertyType();

            result.Name = propertyTypeName;
            result.Type = propertyTypeType;

            stereoType.AddItemToPropertyTypes(result);

            session.SaveOrUpdate(result);

            return result;
        }

        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static IEnumerable<IPropertyType> GetPropertyTypes(this IStereoType stereoType)
        {
            IEqualityComparer<IPropertyType> eq = new PropertyTypeEqualityComparer();
            // The stereotype's own types pass through IStereoTypeExtension.FilterPropertyTypes.
            // Ancestor types come from the recursive call, which filters them the same way.
            IEnumerable<IPropertyType> propertyTypes = IStereoTypeExtension.FilterPropertyTypes(stereoType.PropertyTypes);
            if (stereoType.SuperStereotype != null)
            {
                // Concat puts the stereotype's own types first, and Distinct keeps the first
                // occurrence. For example, if the child has Status (text) and the parent has
                // Status (text) and Owner, the result is the child's Status, then Owner.
                // Evaluation stays lazy.
                propertyTypes = propertyTypes.Concat(stereoType.SuperStereotype.GetPropertyTypes()).Distinct(eq);
            }

            return propertyTypes;
        }

        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static IProperty GetProperty(this IStereoType contextStereoType, string propertyName)
        {
            if (contextStereoType == null) { return null; }

            // Walks up the chain in a loop. The first stereotype with a matching name returns that
            // type's DefaultValue, which may itself be null.
            for (IStereoType currentStereoType = contextStereoType; currentStereoType != null; currentStereoType = currentStereoType.SuperStereotype)
            {
                IPropertyType propType = currentStereoType.PropertyTypes.FirstOrDefault(t => t.Name == propertyName);
                if (propType != null) { return propType.DefaultValue; }
            }

            return null;
        }
    }

    class PropertyTypeEqualityComparer : IEqualityComparer<IPropertyType>
    {
        public bool Equals(IPropertyType x, IPropertyType y)
        {
            // Two property types are equal when their names match exactly (ordinal,
            // case-sensitive) and their Type values match.
            return x.Name.Equals(y.Name) && x.Type == y.Type;
        }

        public int GetHashCode(IPropertyType obj)
        {
            // XOR of the name hash and the Type hash keeps equal pairs on equal hashes. A null
            // name counts as 0.
            return (obj.Name == null ? 0 : obj.Name.GetHashCode()) ^ obj.Type.GetHashCode();
        }
    }
}
