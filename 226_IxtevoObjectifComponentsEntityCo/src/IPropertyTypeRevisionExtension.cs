/*
 * Extension methods for property type revisions: checking whether a revision is scoped to an
 * organization or project, turning a stored default value into a typed object, and loading the
 * revision in effect at a given revision point through NHibernate. The instance overload of
 * GetPropertyTypeDefaultValue only forwards the revision's Type and DefaultValue to the overload
 * on PropertyTypeType. The query method writes the requested point into ContextRevisionPointId on
 * the revision it returns.
 */
#region Usings Directives

using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions
{
    /// <summary>
    /// The PropertyTypeRevision extension class.
    /// </summary>
    public static class IPropertyTypeRevisionExtension
    {
        /// <summary>
        /// Checks a PropertyTypeRevision has a context organization or context project.
        /// </summary>
        /// <param name="contextPropertyType">The context property type</param>
        /// <returns>True if one context organization or project exists, false otherwise</returns>
        public static bool HasContextOrganizationOrProject(this IPropertyTypeRevision contextPropertyType)
        {
            // Either context is enough, so this is true when the organization, the project or both
            // are set.
            return contextPropertyType.ContextOrganization != null ||
                   contextPropertyType.ContextProject != null;
        }

        /// <summary>
        /// Returns the property type default value.
        /// </summary>
        /// <param name="propertyTypeRevision">The property type revision</param>
        /// <returns>The property type default value (Convertible to string).</returns>
        public static object GetPropertyTypeDefaultValue(this IPropertyTypeRevision propertyTypeRevision)
        {
            // A null revision gives a null default instead of an exception.
            if (propertyTypeRevision == null)
            {
                return null;
            }

            // The type decides which typed slot of DefaultValue is read.
            return GetPropertyTypeDefaultValue(propertyTypeRevision.Type, propertyTypeRevision.DefaultValue);
        }
        
        /// <summary>
        /// Returns the property type default value.
        /// </summary>
        /// <param name="propertyTypeType">The property type</param>
        /// <param name="defaultValueRevision">The default value as a PropertyRevision.</param>
        /// <returns>The property type default value (Convertible to string).</returns>
        public static object GetPropertyTypeDefaultValue(this PropertyTypeType propertyTypeType, IPropertyRevision defaultValueRevision)
        {
            // With no stored default, every property type yields null.
            if (defaultValueRevision == null)
            {
                return null;
            }

            // Each case returns its slot only when that slot holds a value; otherwise it breaks to
            // the shared null at the end, which is also the result for any type not listed.
            switch (propertyTypeType)
            {
                // These three types all keep their default in ValueAsString.
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.PTT_LINKPROPERTY:
                    if (defaultValueRevision.ValueAsString != null)
                    {
                        return defaultValueRevision.ValueAsString;
                    }
                    break;

                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:                    
                    if (defaultValueRevision.ValueAsReference != null)
                    {
                        return defaultValueRevision.ValueAsReference;
                    }

                    break;

                case PropertyTypeType.PTT_ENUMPROPERTY:                   
                    if (defaultValueRevision.ValueAsEnumValue != null)
                    {
                        // Enum defaults come back as the enum value's Name rather than the enum
                        // value object.
                        return defaultValueRevision.ValueAsEnumValue.Name;
                    }

                    break;


                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    if (defaultValueRevision.ValueAsLong.HasValue)
                    {
                        // The long is returned boxed, so a stored 42 comes back as a boxed 42L.
                        return defaultValueRevision.ValueAsLong;
                    }

                    break;

                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    if (defaultValueRevision.ValueAsDouble.HasValue)
                    {
                        return defaultValueRevision.ValueAsDouble;
                    }

                    break;

                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    if (defaultValueRevision.ValueAsBool.HasValue)
                    {
                        return defaultValueRevision.ValueAsBool;
                    }

                    break;
                case PropertyTypeType.PTT_TIMESPANPROPERTY:
                    // Timespan defaults are read from the same ValueAsLong slot as numeric ones.
                    if (defaultValueRevision.ValueAsLong.HasValue)
                    {
                        return defaultValueRevision.ValueAsLong;
                    }
                    break;           
            }

            return null;
        }

        /// <summary>
        /// Get the PropertyType revision according to the aggregate root unique identifier and the context revision point id.
        /// </summary>
        /// <param name="session">NHibernate session</param>
        /// <param name="entityUuidAsString">Entity Uuid as string</param>
        /// <param name="contextRevisionPointId">RevisionPointId</param>
        /// <returns>The context PropertyTypeRevision</returns>
        public static IPropertyTypeRevision GetPropertyTypeRevisionByContextRevisionPointId(this ISession session, string entityUuidAsString, long contextRevisionPointId)
        {
            
            // A null identifier is rejected before any parsing is tried.
            if (entityUuidAsString == null)
            {
                throw new ArgumentException("Entity unique identifier cannot be null.", "entityUuidAsString");
            }

            Guid entityUuid;
            if (!Guid.TryParse(entityUuidAsString, out entityUuid))
            {
                if (session == null)
                {
                    throw new ArgumentException("RiaSession cannot be null.", "session");
                }
            }

            // Zero counts as an unset revision point, so it is rejected.
            if (contextRevisionPointId == 0)
            {
                throw new ArgumentException("Context revision point is not set.", "contextRevisionPointId");
            }

            // For each IPropertyTypeId, the subquery picks the highest revision point at or below
            // the requested one for this Uuid, and the outer query returns those rows. For
            // example, with revisions at points 3, 7 and 12 and a requested point of 10, the
            // revision at 7 is returned.
            string HQLquery = "from IPropertyTypeRevision as rev " + Environment.NewLine +
                              "where rev.IPropertyTypeRevisionPointId in (" + Environment.NewLine +
                              "   select MAX(sub.IPropertyTypeRevisionPointId)" + Environment.NewLine +
                              "   from IPropertyTypeRevision as sub" + Environment.NewLine +
                              "   where sub.Uuid = :entityUuid and " + Environment.NewLine +
                              "         sub.IPropertyTypeRevisionPointId <= :revisionId and " + Environment.NewLine +
                              "   sub.IPropertyTypeId = rev.IPropertyTypeId" + Environment.NewLine +
                              "   group by sub.IPropertyTypeId)";

            // Deleted revisions are filtered out in memory after the query has run. If the latest
            // revision up to the point is a Delete, it is dropped and no earlier revision takes
            // its place, so the result can be null. FirstOrDefault keeps only the first of the
            // remaining rows.
            var propertyTypeRevisionFound = (from r in session.CreateQuery(HQLquery)
                                          .SetParameter("entityUuid", entityUuid)
                                          .SetParameter("revisionId", contextRevisionPointId).List<IPropertyTypeRevision>()
                                             where r.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete
                                             select r).FirstOrDefault();
            // The result is stamped with the point it was resolved at, so later code can tell
            // which revision point it reflects.
            if (propertyTypeRevisionFound != null) propertyTypeRevisionFound.ContextRevisionPointId = contextRevisionPointId;

            return propertyTypeRevisionFound;
        }
    }
}
