using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Helpers for creating and ordering the values of an IEnumPropertyType.
    /// </summary>
    public static class IEnumPropertyTypeExtension
    {
        /// <summary>
        /// Creates an IEnumPropertyTypeValue
        /// </summary>
        /// <param name="enumPropertyType">Parent IEnumPropertyType</param>
        /// <param name="session">session</param>
        /// <param name="name">Name of the new value</param>
        public static IEnumPropertyTypeValue CreateValue(this IEnumPropertyType enumPropertyType, RiaSession session,
                                                         string name)
        {
            // Unwraps the RiaSession to its NHibernate session so both overloads share one
            // creation path.
            return CreateValue(enumPropertyType, session.GetNHibernateSession(), name);
        }

        /// <summary>
        /// Creates an IEnumPropertyTypeValue
        /// </summary>
        /// <param name="enumPropertyType">Parent IEnumPropertyType</param>
        /// <param name="session">session</param>
        /// <param name="name">Name of the new value</param>
        public static IEnumPropertyTypeValue CreateValue(this IEnumPropertyType enumPropertyType, ISession session,
                                                         string name)
        {
            var value = new IEnumPropertyTypeValue();
            value.Name = name;
            // The value is attached to its parent before SaveOrUpdate, so it is saved already
            // linked; no name check is made here, unlike enumeration values.
            enumPropertyType.AddItemToValues(value);
            session.SaveOrUpdate(value);
            return value;
        }

        /// <summary>
        /// Returns the values of this IEnumPropertyType sorted by their position.<br />
        /// Use this method with caution, it will always return a new sorted list based on the current state of the IEnumPropertyType's values.
        /// </summary>
        /// <returns>The IEnumPropertyType's values sorted by position (and then by id).</returns>
        public static IList<IEnumPropertyTypeValue> GetSortedValues(this IEnumPropertyType contextPropertyType)
        {
            // Id breaks ties between equal positions, so values sharing a position still come back
            // in a stable order, e.g. positions 1,1,0 with ids 7,3,5 give ids 5,3,7.
            return contextPropertyType.Values.OrderBy(v => v.Position).ThenBy(v => v.Id).ToList();
        }
    }
}
