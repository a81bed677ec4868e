namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate.Criterion;

    /// <summary>
    /// Extension methods for type <see cref="IStereoType"/>
    /// </summary>
    public static class IStereoTypeExtension
    {
        /// <summary>
        /// Returns all <see cref="IPropertyType"/> objects of this stereotype and all his super stereotypes.
        /// </summary>
        /// <param name="stereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="contextProjectOrOrganization">The <see cref="IElement"/> in which propertyTypes may be 
        /// only available.</param>
        /// <returns>A list of <see cref="IPropertyType"/> objects.</returns>
        public static IDictionary<string, IPropertyType> GetAllPropertyTypes(
            this IStereoType stereoType, IElement contextProjectOrOrganization)
        {
            // Walks from the stereotype to the root and keeps the first property type seen for
            // each name. A sub stereotype therefore overrides a same-named property type of its
            // super stereotypes. Names are compared case-sensitively by the default dictionary
            // comparer.
            IDictionary<string, IPropertyType> propertyTypes = new Dictionary<string, IPropertyType>();
            for (var curStereo = stereoType; curStereo != null; curStereo = curStereo.SuperStereotype)
            {
                foreach (var curPropType in GetContextPropertyTypes(curStereo, contextProjectOrOrganization))
                {
                    // Without this check a super stereotype would overwrite the more specific
                    // definition found earlier in the walk.
                    if (!propertyTypes.ContainsKey(curPropType.Name))
                    {
                        propertyTypes[curPropType.Name] = curPropType;
                    }
                }
            }

            return propertyTypes;
        }

        /// <summary>
        /// Returns a <see cref="IPropertyType"/> object of this <see cref="IStereoType"/> instance by name.
        /// Also super stereotypes will be used to search the property
        /// </summary>
        /// <param name="stereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="propertyTypeName">Name of propertyType to retrieve.</param>
        /// <returns>A <see cref="IPropertyType"/> instance.</returns>
        /// <param name="contextProjectOrOrganization">The <see cref="IElement"/> in which propertyTypes may be
        /// only available.</param>
        /// <exception cref="ArgumentException">If propertyTypeName is null or empty.</exception>
        public static IPropertyType GetPropertyTypeByName(this IStereoType stereoType, string propertyTypeName, IElement contextProjectOrOrganization)
        {
            // Validation happens on every recursion level, but after the first call the name is
            // already known to be valid.
            if (string.IsNullOrEmpty(propertyTypeName))
            {
                throw new ArgumentException("propertyTypeName must not be null or empty.");
            }

            // The nearest definition wins: super stereotypes are searched only when this level has
            // no property type of that name in the context. The result is null if none is found up
            // to the root.
            IPropertyType prop = GetContextPropertyTypes(stereoType, contextProjectOrOrganization).FirstOrDefault(propType => propType.Name == propertyTypeName);
            if (prop == null && stereoType.SuperStereotype != null)
            {
                prop = GetPropertyTypeByName(stereoType.SuperStereotype, propertyTypeName, contextProjectOrOrganization);
            }

            return prop;
        }

        /// <summary>
        /// Returns all <see cref="IPropertyType"/> objects of this <see cref="stereoType"/> with contextualization.
        /// </summary>
        /// <param name="stereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="propertyTypeName">Name of propertyType to retrieve.</param>
        /// <param name="elementContextIds">The context elements on which the query relies.</param>
        /// <returns>A list of <see cref="IPropertyType"/> objects.</returns>
        /// <exception cref="ArgumentException">If propertyTypeName is null or empty.</exception>
        public static IEnumerable<IPropertyType> GetPropertyTypesByName(this IStereoType stereoType, string propertyTypeName, HashSet<long> elementContextIds)
        {
            if (string.IsNullOrEmpty(propertyTypeName))
            {
                throw new ArgumentException("propertyTypeName must not be null or empty.");
            }

            // Unlike GetPropertyTypeByName, every level contributes its matches. The result runs
            // from the most specific to the root stereotype.
            var result = GetContextPropertyTypes(stereoType, elementContextIds).Where(propType => propType.Name == propertyTypeName).ToList();

            if (stereoType.SuperStereotype != null)
            {
                result.AddRange(GetPropertyTypesByName(stereoType.SuperStereotype, propertyTypeName, elementContextIds));
            }

            // Distinct is applied at every recursion level using PropertyTypeEqualityComparer. It
            // keeps the first occurrence, which is the more specific one. The sequence is
            // evaluated lazily by the caller.
            IEqualityComparer<IPropertyType> comparer = new PropertyTypeEqualityComparer();
            return result.Distinct(comparer);
        }

        /// <summary>
        /// Returns the default value of PropertyType as string.
        /// </summary>
        /// <param name="stereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="propertyName">Name of property type.</param>
        /// <param name="contextProjectOrOrganization">The <see cref="IElement"/> in which propertyTypes may be
        /// only available.</param>
        /// <returns>Default value of property type.</returns>
        public static string GetPropertyTypeDefaultValueAsString(
            this IStereoType stereoType, string propertyName, IElement contextProjectOrOrganization)
        {
            IPropertyType propType = stereoType.GetPropertyTypeByName(propertyName, contextProjectOrOrganization);
            // A missing property type yields an empty string rather than null.
            return propType != null ? propType.GetPropertyTypeDefaultValueAsString() : string.Empty;
        }

        /// <summary>
        /// Returns the default value of a <see cref="IPropertyType"/> for <see cref="IStereoType"/>
        /// context: <see cref="IEnumPropertyType"/>-&gt;first <see cref="IValue"/>, otherwise a string.
        /// </summary>
        /// <param name="stereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="propertyName">A <see cref="IPropertyType"/> name.</param>
        /// <param name="contextProjectOrOrganization">The <see cref="IElement"/> in which propertyTypes may be
        /// only available.</param>
        /// <returns>The default value of property type.</returns>
        public static object GetPropertyTypeDefaultValue(
            this IStereoType stereoType, string propertyName, IElement contextProjectOrOrganization)
        {
            IPropertyType propType = stereoType.GetPropertyTypeByName(propertyName, contextProjectOrOrganization);
            // A missing property type also yields an empty string. Callers expecting an IValue for
            // enum types must handle a string result.
            return propType != null ? propType.GetPropertyTypeDefaultValue() : string.Empty;
        }

        /// <summary>
        /// Returns <see cref="IEnumPropertyType"/> object of this stereotype by name.
        /// </summary>
        /// <param name="stereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="session">A <see cref="RiaSession"/> instance for the current NHibernate session.</param>
        /// <param name="propertyTypeName">Name of <see cref="IEnumPropertyType"/> object to retrieve.</param>
        /// <param name="contextProjectOrOrganization">The <see cref="IElement"/> in which propertyTypes may be
        /// only available.</param>
        /// <returns>A <see cref="IEnumPropertyType"/> instance.</returns>
        /// <exception cref="ArgumentException">If propertyTypeName is null or empty.</exception>
        public static IEnumPropertyType GetEnumPropertyTypeByName(
            this IStereoType stereoType, RiaSession session, string propertyTypeName, IElement contextProjectOrOrganization)
        {
            if (string.IsNullOrEmpty(propertyTypeName))
            {
                throw new ArgumentException("propertyTypeName must not be null or empty.");
            }

            IPropertyType propType = stereoType.GetPropertyTypeByName(propertyTypeName, contextProjectOrOrganization);
            // Only the Type field decides whether the property type is an enum. The runtime class
            // is reconciled below.
            if (propType == null || propType.Type != PropertyTypeType.PTT_ENUMPROPERTY)
            {
                return null;
            }

            IEnumPropertyType enumProp = null;
            // An NHibernate proxy can carry Type == Enum without being an IEnumPropertyType
            // instance. Unproxying loads the real entity so the cast succeeds.
            if (!(propType is IEnumPropertyType))
            {
                enumProp = (IEnumPropertyType)EntityService.UnproxyEntity(session, propType);
            }
            else
            {
                enumProp = (IEnumPropertyType)propType;
            }

            return enumProp;
        }

        /// <summary>
        /// Creates <see cref="IEnumPropertyType"/> object for this stereotype.
        /// </summary>
        /// <param name="stereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="session">A <see cref="RiaSession"/> instance for the current NHibernate session.</param>
        /// <param name="contextProjectOrOrganization">The <see cref="IElement"/> in which propertyTypes may be
        /// only available.</param>
        /// <param name="propertyTypeName">Name of <see cref="IEnumPropertyType"/> object to retrieve.</param>
        /// <returns>A <see cref="IEnumPropertyType"/> instance.</returns>
        /// <exception cref="ArgumentException">If propertyTypeName is null or empty.</exception>
        public static IEnumPropertyType CreateEnumPropertyType(
            this IStereoType stereoType, RiaSession session, string propertyTypeName, IElement contextProjectOrOrganization)
        {
            if (string.IsNullOrEmpty(propertyTypeName))
            {
                throw new ArgumentException("propertyTypeName must not be null or empty.");
            }

            // Only this stereotype's own property types in the context are checked. A same-named
            // property type on a super stereotype does not prevent creation.
            var foundPropType = GetContextPropertyTypes(stereoType, contextProjectOrOrganization).FirstOrDefault(propType => propType.Name == propertyTypeName);
            if (foundPropType != null)
            {
                throw new Exception("PropertyType already exist.");
            }

            IEnumPropertyType newEnumProp = new IEnumPropertyType
            {
                Name = propertyTypeName,
                Type = PropertyTypeType.PTT_ENUMPROPERTY
            };

            // The property type is attached to the stereotype before saving, so the association is
            // already set when the session persists it. The change reaches the database only on
            // flush.
            stereoType.AddItemToPropertyTypes(newEnumProp);
            session.SaveOrUpdate(newEnumProp);
            return newEnumProp;
        }

        public static IPropertyType CreateInversePropertyType(
            this IStereoType stereoType, RiaSession session, string propertyTypeName, IElement contextProjectOrOrganization)
        {
            if (string.IsNullOrEmpty(propertyTypeName))
            {
                throw new ArgumentException("propertyTypeName must not be null or empty.");
            }

            // Duplicate check on this stereotype level only, as in CreateEnumPropertyType.
            var foundPropType = GetContextPropertyTypes(stereoType, contextProjectOrOrganization).FirstOrDefault(propType => propType.Name == propertyTypeName);
            if (foundPropType != null)
            {
                throw new Exception($"PropertyType '{propertyTypeName}' already exists on stereotype '{stereoType.Name}'.");
            }

            IPropertyType newPropType = new IPropertyType()
            {
                Name = propertyTypeName,
                Type = PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY
            };

            stereoType.AddItemToPropertyTypes(newPropType);
            session.SaveOrUpdate(newPropType);
            return newPropType;
        }

        public static IPropertyType GetOrCreatePropertyType(
            this IStereoType stereoType, RiaSession session, string propertyTypeName, PropertyTypeType propertyTypeType, IElement contextProjectOrOrganization)
        {
            // Unwraps the RIA session and delegates, so both overloads share one implementation.
            return GetOrCreatePropertyType(stereoType, session.GetNHibernateSession(), propertyTypeName, propertyTypeType, contextProjectOrOrganization);
        }

        public static IPropertyType GetOrCreatePropertyType(
            this IStereoType stereoType, NHibernate.ISession session, string propertyTypeName, PropertyTypeType propertyTypeType, IElement contextProjectOrOrganization)
        {
            if (string.IsNullOrEmpty(propertyTypeName))
            {
                throw new ArgumentException("propertyTypeName must not be null or empty.");
            }

            // Returns an existing property type of this name even if its Type differs from
            // propertyTypeType. Super stereotypes are not searched.
            IPropertyType foundPropertyType = GetContextPropertyTypes(stereoType, contextProjectOrOrganization).FirstOrDefault(propType => propType.Name == propertyTypeName);
            if (foundPropertyType != null)
            {
                return foundPropertyType;
            }

            IPropertyType newPropertyType;
            // Enum property types need the IEnumPropertyType subclass so they can hold values.
            // Every other kind uses the base class.
            if (propertyTypeType == PropertyTypeType.PTT_ENUMPROPERTY)
            {
                newPropertyType = new IEnumPropertyType();
            }
            else
            {
                newPropertyType = new IPropertyType();
            }

            newPropertyType.Name = propertyTypeName;
            newPropertyType.Type = propertyTypeType;
            stereoType.AddItemToPropertyTypes(newPropertyType);
            session.SaveOrUpdate(newPropertyType);
            return newPropertyType;
        }

        /// <summary>
        /// Inherited means the superStereotype is the same.
        /// </summary>
        /// <param name="subStereoType">First <see cref="IStereoType"/> instance.</param>
        /// <param name="stereoType">Second <see cref="IStereoType"/> instance.</param>
        /// <returns>True if both are the same.</returns>
        public static bool IsStereotypeOrSubStereotypeOf(this IStereoType subStereoType, IStereoType stereoType)
        {
            // Reference equality. With NHibernate proxies, two handles to the same row can compare
            // unequal here. Passing a null stereoType simply walks to the root and returns false.
            if (subStereoType == stereoType)
            {
                return true;
            }

            return subStereoType.SuperStereotype != null && IsStereotypeOrSubStereotypeOf(subStereoType.SuperStereotype, stereoType);
        }

        public static bool IsStereotypeOrSubStereotypeOfByHierarchy(this IStereoType subStereoType, IStereoType stereoType)
        {
            if (subStereoType == null)
            {
                return false;
            }

            if (stereoType == null)
            {
                return false;
            }

            // Relies on each hierarchical id starting with the full chain of its ancestors. An
            // ordinal prefix test then means "same stereotype or descendant" without walking
            // SuperStereotype. Either argument being null gives false.
            return subStereoType.HierarchicalSuperStereotypeId.StartsWith(stereoType.HierarchicalSuperStereotypeId, StringComparison.Ordinal);
        }

        /// <summary>
        /// Inherited means the superStereotype has the same name as <see cref="stereotypeName"/>.
        /// </summary>
        /// <param name="stereoType"><see cref="IStereoType"/> instance.</param>
        /// <param name="stereotypeName">Name of expected stereotype.</param>
        /// <returns>True, if inherited; otherwise false.</returns>
        public static bool IsStereotypeOrSubStereotypeOf(this IStereoType stereoType, string stereotypeName)
        {
            // Name comparison is ordinal and case-sensitive. A null stereoType throws, unlike the
            // list overload.
            if (stereoType.Name == stereotypeName)
            {
                return true;
            }

            return stereoType.SuperStereotype != null && IsStereotypeOrSubStereotypeOf(stereoType.SuperStereotype, stereotypeName);
        }

        /// <summary>
        /// Inherited means the superStereotype has the same name as one of <paramref name="stereoTypeNames"/>.
        /// </summary>
        /// <param name="stereoType"><see cref="IStereoType"/> instance.</param>
        /// <param name="stereoTypeNames">List of names of expected stereotypes.</param>
        /// <returns>True, if inherited; otherwise false.</returns>
        public static bool IsStereotypeOrSubStereotypeOf(this IStereoType stereoType, IList<string> stereoTypeNames)
        {
            // A null stereotype or list yields false. The recursion stops at the root because
            // SuperStereotype is checked before each call.
            if (stereoType == null || stereoTypeNames == null)
            {
                return false;
            }

            if (stereoTypeNames.Contains(stereoType.Name))
            {
                return true;
            }

            return stereoType.SuperStereotype != null && IsStereotypeOrSubStereotypeOf(stereoType.SuperStereotype, stereoTypeNames);
        }

        /// <summary>
        /// In case of Artifacts the type in Code behind,
        /// otherwise empty string.
        /// </summary>
        /// <param name="stereoType">Existing <see cref="IStereoType"/>.</param>
        /// <returns>Type for specific artifact data.</returns>
        public static string GetObjectifType(this IStereoType stereoType)
        {
            // Returns the ObjectiF type of the nearest stereotype on the path to the root that has
            // one. If none has one, the result is null.
            if (stereoType == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(stereoType.ObjectiFType))
            {
                return GetObjectifType(stereoType.SuperStereotype);
            }

            return stereoType.ObjectiFType;
        }

        /// <summary>
        /// In case of Artifacts get the next <see cref="IStereoType"/> for <see cref="IStereoType.ObjectiFType"/> from this
        /// or his inheritence.
        /// </summary>
        /// <param name="stereoType">Artifact <see cref="IStereoType"/>.</param>
        /// <returns>A <see cref="IStereoType"/> with ObjectIFType</returns>
        public static IStereoType GetObjectifTypeDefaultStereotype(this IStereoType stereoType)
        {
            if (stereoType == null)
            {
                return null;
            }

            // The stereotype itself is returned when it carries an ObjectiF type, otherwise its
            // nearest ancestor with one.
            if (!string.IsNullOrEmpty(stereoType.ObjectiFType))
            {
                return stereoType;
            }

            return GetObjectifTypeDefaultStereotype(stereoType.SuperStereotype);
        }

        /// <summary>
        /// Returns all propertyTypes which belong to stereotype and their super stereotypes (context only).
        /// </summary>
        /// <param name="stereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="contextProjectOrOrganization">The <see cref="IElement"/> in which propertyTypes may be
        /// only available.</param>
        /// <returns>Enumeration of <see cref="IPropertyType"/> instances.</returns>
        public static IEnumerable<IPropertyType> GetPropertyTypes(this IStereoType stereoType, IElement contextProjectOrOrganization)
        {
            // Empty enum property types are dropped on every level before merging. Duplicates are
            // then removed with the first, most specific occurrence kept.
            IEqualityComparer<IPropertyType> propertyTypeComparer = new PropertyTypeEqualityComparer();
            var containedPropertyTypes = FilterPropertyTypes(GetContextPropertyTypes(stereoType, contextProjectOrOrganization));
            if (stereoType.SuperStereotype != null)
            {
                // Concat and Distinct are lazy. The property collections are read only when the
                // caller enumerates the result.
                containedPropertyTypes = containedPropertyTypes.Concat(GetPropertyTypes(stereoType.SuperStereotype, contextProjectOrOrganization)).Distinct(propertyTypeComparer);
            }

            return containedPropertyTypes;
        }

        /// <summary>
        /// Returns all propertyTypes which belong to stereotype and their super stereotypes (context only).
        /// </summary>
        /// <param name="stereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="contextProjectOrOrganizationIds">The ids of <see cref="IElement"/> in which propertyTypes may be
        /// only available will be used.</param>
        /// <returns>Enumeration of <see cref="IPropertyType"/> instances.</returns>
        public static IEnumerable<IPropertyType> GetPropertyTypes(this IStereoType stereoType, HashSet<long> contextProjectOrOrganizationIds)
        {
            IEqualityComparer<IPropertyType> propertyTypeComparer = new PropertyTypeEqualityComparer();
            var containedPropertyTypes = FilterPropertyTypes(GetContextPropertyTypes(stereoType, contextProjectOrOrganizationIds));

            if (stereoType.SuperStereotype != null)
            {
                containedPropertyTypes = containedPropertyTypes.Concat(GetPropertyTypes(stereoType.SuperStereotype, contextProjectOrOrganizationIds)).Distinct(propertyTypeComparer);
            }

            return containedPropertyTypes;
        }

        /// <summary>
        /// Removes empty enumerations out of the <see cref="IPropertyType"/> enumeration that is passed over.
        /// If the enumeration is 'null' null will be returned.
        /// </summary>
        /// <param name="propertyTypes">The enumeration of <see cref="IPropertyType"/> that should be filtered.</param>
        /// <returns>The filtered enumeration of <see cref="IPropertyType"/>.</returns>
        internal static IEnumerable<IPropertyType> FilterPropertyTypes(IEnumerable<IPropertyType> propertyTypes)
        {
            if (propertyTypes == null)
            {
                return null;
            }

            // Enum property types with no values are hidden. Every non-enum type passes regardless
            // of content. The Values count is read on enumeration, so lazy collections load at
            // that point.
            return propertyTypes.Where(cur => !(cur is IEnumPropertyType) || ((IEnumPropertyType)cur).Values.Count > 0);
        }

        /// <summary>
        /// Returns all <see cref="IPropertyType"/> objects of this <see cref="IStereoType"/> instance.
        /// Including pt from profiled context or global context associated with the stereoType.
        /// </summary>
        /// <param name="objectiFType"><see cref="Type"/> of the stereotype.</param>
        /// <param name="session"><see cref="RiaSession"/> instance for the current session.</param>
        /// <param name="contextElement">The <see cref="IElement"/> in which propertyTypes may be
        /// only available.</param>
        /// <returns>A list of <see cref="IPropertyType"/> objects.</returns>
        public static IEnumerable<IPropertyType> GetAllPropertyTypesFromObjectifType(RiaSession session, Type objectiFType, IElement contextElement)
        {
            // Zero or more than one stereotype for the type both end here with an empty result,
            // with no exception.
            if (!TryGetGlobalStereoTypeByType(session, objectiFType, out var stereoType))
            {
                return Enumerable.Empty<IPropertyType>();
            }
            
            // The global stereotype and all its sub stereotypes visible in the context contribute
            // their context property types. Results are not deduplicated by name.
            return FilterPropertyTypes(GetStereoTypeWithAllSubStereoTypes(stereoType, session, contextElement).SelectMany(stereo => GetContextPropertyTypes(stereo, contextElement)));
        }

        /// <summary>
        /// Returns the <see cref="IStereoType"/>-object of the <see cref="Type"/> returns false, if not found.
        /// </summary>
        /// <param name="session"><see cref="RiaSession"/> instance for the current session.</param>
        /// <param name="objectiFType">The <see cref="IStereoType.ObjectiFType"/>.</param>
        /// <param name="stereoType">Corresponding <see cref="IStereoType"/>.</param>
        /// <returns>True if succeeds; otherwise false.</returns>
        public static bool TryGetStereoTypeFromObjectiFType(RiaSession session, string objectiFType, out IStereoType stereoType)
        {
            // Takes the first match when several stereotypes share the ObjectiF type. Unlike the
            // global lookups, duplicates are not treated as failure.
            IEnumerable<IStereoType> stereoTypes = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType))
                                      .Add(Restrictions.Eq("ObjectiFType", objectiFType))
                                      .List<IStereoType>();
            stereoType = stereoTypes.FirstOrDefault();
            return stereoType != null;
        }

        /// <summary>
        /// If the stereotype does not exists or the PM has cheated with the stereotypes, an exception will be thrown.
        /// If exactly one stereotype does an stereotype-object will be returned.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="type">Type of the stereotype.</param>
        /// <returns>Global <see cref="IStereoType"/></returns>
        public static IStereoType GetGlobalStereoTypeByType(RiaSession session, Type type)
        {
            return GetGlobalStereoTypeByType(session.GetNHibernateSession(), type);
        }

        /// <summary>
        /// If the stereotype does not exists or the PM has cheated with the stereotypes, an exceptioin will be thrown.
        /// If exactly one stereotype does an stereotype-object will be returned.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="type">Type of the stereotype.</param>
        /// <returns>Global <see cref="IStereoType"/></returns>
        public static IStereoType GetGlobalStereoTypeByType(NHibernate.ISession session, Type type)
        {
            // ObjectiF type is stored as the full CLR type name, so this lookup uses
            // type.FullName. The error messages use only the short name.
            var stereoTypes = session.CreateCriteria(typeof(IStereoType))
                                      .Add(Restrictions.Eq("ObjectiFType", type.FullName))
                                      .List<IStereoType>();
            if (!stereoTypes.Any())
            {
                throw new Exception($"StereoType for Type '{type.Name}' not found.");
            }

            // More than one stereotype for the same type is an error, since the global stereotype
            // must be unique.
            if (stereoTypes.Count() > 1)
            {
                throw new Exception($"More than one StereoType for Type '{type.Name}' found.");
            }

            return stereoTypes.First();
        }

        /// <summary>
        /// If the stereotype does not exist or the PM has cheated with the stereotypes, it returns false.
        /// If exactly one stereotype does a stereotype-object will be returned and True.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="type">Type of the stereotype.</param>
        /// <param name="stereoType">Global stereotype if function returns true, otherwise null.</param>
        /// <returns>True if there exists one stereotype with given type, otherwise false.</returns>
        public static bool TryGetGlobalStereoTypeByType(RiaSession session, Type type, out IStereoType stereoType)
        {
            return TryGetGlobalStereoTypeByType(session.GetNHibernateSession(), type, out stereoType);
        }

        /// <summary>
        /// If the stereotype does not exist or the PM has cheated with the stereotypes, it returns false.
        /// If exactly one stereotype does a stereotype-object will be returned and True.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="type">Type of the stereotype.</param>
        /// <param name="stereoType">Global stereotype if function returns true, otherwise null.</param>
        /// <returns>True if there exists one stereotype with given type, otherwise false.</returns>
        public static bool TryGetGlobalStereoTypeByType(NHibernate.ISession session, Type type, out IStereoType stereoType)
        {
            stereoType = null;
            var stereoTypes = session.CreateCriteria(typeof(IStereoType))
                                      .Add(Restrictions.Eq("ObjectiFType", type.FullName))
                                      .List<IStereoType>();
            // Both no match and several matches return false. The out value stays null in both
            // cases.
            if (!stereoTypes.Any() || stereoTypes.Count() > 1)
            {
                return false;
            }

            stereoType = stereoTypes.First();
            return true;
        }

        /// <summary>
        /// If the stereotype does not exists or the PM has cheated with the stereotypes, an exception will be thrown.
        /// If exactly one stereotype does an stereotype-object will be returned.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="fullTypeName">Type of the stereotype.</param>
        /// <returns>Global <see cref="IStereoType"/></returns>
        public static IStereoType GetGlobalStereoTypeByFullTypeName(this RiaSession session, string fullTypeName)
        {
            return GetGlobalStereoTypeByFullTypeName(session.GetNHibernateSession(), fullTypeName);
        }

        /// <summary>
        /// If the stereotype does not exists or the PM has cheated with the stereotypes, an exceptioin will be thrown.
        /// If exactly one stereotype does an stereotype-object will be returned.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="fullTypeName">Type of the stereotype.</param>
        /// <returns>Global <see cref="IStereoType"/></returns>
        public static IStereoType GetGlobalStereoTypeByFullTypeName(NHibernate.ISession session, string fullTypeName)
        {
            var stereoTypes = session.CreateCriteria(typeof(IStereoType))
                                      .Add(Restrictions.Eq("ObjectiFType", fullTypeName))
                                      .List<IStereoType>();
            if (!stereoTypes.Any())
            {
                throw new Exception($"StereoType for Type '{fullTypeName}' not found.");
            }

            if (stereoTypes.Count() > 1)
            {
                throw new Exception($"More than one StereoType for Type '{fullTypeName}' found.");
            }

            return stereoTypes.First();
        }

        /// <summary>
        /// If the stereotype does not exist or the PM has cheated with the stereotypes, it returns false.
        /// If exactly one stereotype does a stereotype-object will be returned and True.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="fullTypeName">Type of the stereotype.</param>
        /// <param name="stereoType">Global stereotype if function returns true, otherwise null.</param>
        /// <returns>True if there exists one stereotype with given type, otherwise false.</returns>
        public static bool TryGetGlobalStereoTypeByFullTypeName(RiaSession session, string fullTypeName, out IStereoType stereoType)
        {
            return TryGetGlobalStereoTypeByFullTypeName(session.GetNHibernateSession(), fullTypeName, out stereoType);
        }

        /// <summary>
        /// If the stereotype does not exist or the PM has cheated with the stereotypes, it returns false.
        /// If exactly one stereotype does a stereotype-object will be returned and True.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="fullTypeName">Type of the stereotype.</param>
        /// <param name="stereoType">Global stereotype if function returns true, otherwise null.</param>
        /// <returns>True if there exists one stereotype with given type, otherwise false.</returns>
        public static bool TryGetGlobalStereoTypeByFullTypeName(NHibernate.ISession session, string fullTypeName, out IStereoType stereoType)
        {
            stereoType = null;
            IEnumerable<IStereoType> stereoTypes = new List<IStereoType>();
            // Query errors, for example a closed session, are swallowed and treated like a miss.
            // The empty list then fails the count check.
            try
            {
                stereoTypes = session.CreateCriteria(typeof(IStereoType))
                                    .Add(Restrictions.Eq("ObjectiFType", fullTypeName))
                                    .List<IStereoType>();
            }
            catch (Exception)
            {
                // just return 'false'
            }

            // The Any and Count checks are merged into exactly-one.
            if (stereoTypes.Count() != 1)
            {
                return false;
            }

            stereoType = stereoTypes.First();
            return true;
        }

        /// <summary>
        /// Retrieves a <see cref="IStereoType"/> entity from the BusinessObjects or the
        /// NHibernate database by the corresponding name. If the entity is not found, or
        /// there is more than one entity found an exception is thrown.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="name">Name of the IStereoType.</param>
        /// <returns>Found entity.</returns>
        public static IStereoType GetGlobalStereoTypeByName(RiaSession session, string name)
        {
            var stereoTypes = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType))
                                      .Add(Restrictions.Eq("Name", name))
                                      .Add(Restrictions.Eq("ContextKind", StereoTypeContextKind.Global))
                                      .List<IStereoType>();
            if (!stereoTypes.Any())
            {
                throw new Exception($"StereoType '{name}' not found.");
            }

            if (stereoTypes.Count() > 1)
            {
                throw new Exception($"More than one StereoType with name '{name}' found.");
            }

            return stereoTypes.First();
        }

        /// <summary>
        /// Determine the root stereotype (means the first one) of this stereotype.
        /// Can be itself, when this stereotypes has no father.
        /// </summary>
        /// <param name="stereoType">The <see cref="IStereoType"/> instance.</param>
        /// <param name="session">The Nhibernatesession.</param>
        /// <returns>The <see cref="IStereoType"/> instance.</returns>
        public static IStereoType GetRootStereoType(this IStereoType stereoType, RiaSession session)
        {
            if (stereoType != null)
            {
                // The hierarchical id is a comma-separated chain whose first entry is taken as the
                // root. For example, "12,34,56" loads the stereotype with id 12. For a root
                // stereotype the chain holds only its own id, so it returns itself.
                string[] rootStereotypeId = stereoType.HierarchicalSuperStereotypeId.Split(',');
                // Split always yields at least one element, so this check never fails. An empty
                // chain would give "" and make Convert.ToInt64 throw.
                if (rootStereotypeId.Any())
                {
                    string id = rootStereotypeId[0];
                    IStereoType rootStereotype = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType))
                                                                 .Add(Restrictions.IdEq(Convert.ToInt64(id)))
                                                                 .UniqueResult<IStereoType>();
                    return rootStereotype;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects all property types of this stereotype and it's superstereotypes and merges them to the already known
        /// list containing only unique values.
        /// </summary>
        /// <param name="stereoType">The <see cref="IStereoType"/> instance.</param>
        /// <param name="alreadyKnownPropertyTypes">List of already known, unique <see cref="IPropertyType"/>
        /// object.</param>
        /// <param name="context">The context <see cref="IElement"/> in which the <paramref name="stereoType"/> get used.</param>
        /// <returns>List of unique <see cref="IPropertyType"/> objects.</returns>
        public static List<IPropertyType> CollectInheritedPropertyTypes(this IStereoType stereoType, IEnumerable<IPropertyType> alreadyKnownPropertyTypes, IElement context)
        {
            // A fresh list is built so the caller's collection is never modified. Contains uses
            // the default equality of the entities, not the name comparer used elsewhere.
            List<IPropertyType> uniquePropertyTypes = new List<IPropertyType>(alreadyKnownPropertyTypes);
            if (stereoType != null)
            {
                foreach (var curPropType in GetContextPropertyTypes(stereoType, context))
                {
                    if (!uniquePropertyTypes.Contains(curPropType))
                    {
                        uniquePropertyTypes.Add(curPropType);
                    }
                }

                // Recursion ends when the root's null super stereotype reaches the null check
                // above.
                uniquePropertyTypes = CollectInheritedPropertyTypes(stereoType.SuperStereotype, uniquePropertyTypes, context);
            }

            // Filtering runs at every recursion level. Since it only removes items, repeated
            // passes leave the same result.
            return FilterPropertyTypes(uniquePropertyTypes).ToList();
        }

        /// <summary>
        /// Hierarchical description of the stereotypes (ex: Stereotype|Parent|RootParent).
        /// </summary>
        /// <param name="stereoType">Specified stereoType.</param>
        /// <param name="session">Current session.</param>
        /// <returns>Hierarchical description.</returns>
        public static string GetStereoTypeHierarchy(this IStereoType stereoType, RiaSession session)
        {
            if (stereoType == null)
            {
                throw new ArgumentNullException(nameof(stereoType));
            }

            // The stereotype's own name comes first and the root comes last. For example,
            // Requirement under Artifact gives "Requirement|Artifact". The session argument is not
            // used.
            StringBuilder sb = new StringBuilder(stereoType.Name);
            for (IStereoType parentStereo = stereoType.SuperStereotype; parentStereo != null; parentStereo = parentStereo.SuperStereotype)
            {
                sb.Append("|");
                sb.Append(parentStereo.Name);
            }

            return sb.ToString();
        }

        public static IEnumerable<IStereoType> GetAllStereoTypesOfProject(this Project project, RiaSession session, params StereoTypeContextKind[] customGlobalStereoTypeContexts)
        {
            if (project == null)
            {
                throw new ArgumentNullException(nameof(project));
            }

            // The filter accepts stereotypes of the requested global kinds or those parented by
            // this project. Results are unproxied so callers get real entity types.
            ICriterion filter = GetStereoTypeContextFilter(project, customGlobalStereoTypeContexts);
            var crit = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType))
                              .Add(filter)
                              .List<IStereoType>();
            return UnproxyCriteriaResult(session, crit);
        }

        public static IEnumerable<IStereoType> GetAllStereoTypesOfOrganization(this Organization organization, RiaSession session, params StereoTypeContextKind[] customGlobalStereoTypeContexts)
        {
            if (organization == null)
            {
                throw new ArgumentNullException(nameof(organization));
            }

            ICriterion filter = GetStereoTypeContextFilter(organization, customGlobalStereoTypeContexts);
            var crit = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType))
                              .Add(filter)
                              .List<IStereoType>();
            return UnproxyCriteriaResult(session, crit);
        }

        /// <summary>
        /// Retrieves all <see cref="IStereoType"/>s, which are root (have no super stereotype) and match the specified context.
        /// If specified context is not global the global StereoTypes will also be added to result.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/> instance.</param>
        /// <param name="contextProjectOrOrganization">The current <see cref="Project"/> or <see cref="Organization"/>
        /// instance. If null = global.</param>
        /// <param name="customGlobalStereoTypeContexts">Optional parameter to define the used type of the <see cref="StereoTypeContext"/></param>
        /// <returns>Enumeration of <see cref="IStereoType"/>.</returns>
        public static IList<IStereoType> GetRootStereoTypes(
            this RiaSession session, IElement contextProjectOrOrganization, params StereoTypeContextKind[] customGlobalStereoTypeContexts)
        {
            // Local kinds are stripped first. If nothing is left, the default kind set for the
            // context type is used instead of an empty In list.
            customGlobalStereoTypeContexts = FilterNotGlobalStereoTypeContext(customGlobalStereoTypeContexts);

            // The custom kinds win over the type of the context element. A null or non-project,
            // non-organization context queries all global kinds.
            var stereoTypeContexts = (customGlobalStereoTypeContexts is { Length: > 0 })
                                         ? customGlobalStereoTypeContexts
                                         : contextProjectOrOrganization is Project
                                             ? GlobalStereoTypeContextKind.Project
                                             : contextProjectOrOrganization is Organization
                                                 ? GlobalStereoTypeContextKind.Organization
                                                 : GlobalStereoTypeContextKind.All;

            var crit = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType))
                              .Add(Restrictions.IsNull("SuperStereotype"))
                              .Add(Restrictions.In("ContextKind", stereoTypeContexts))
                              .List<IStereoType>();
            return UnproxyCriteriaResult(session, crit);
        }

        public static IEnumerable<IStereoType> GetAllSubStereoTypes(this IStereoType stereoType, RiaSession session)
        {
            // In LIKE, '_' matches exactly one character and '%' matches any run of characters.
            // The pattern therefore needs at least one character after this stereotype's own
            // hierarchical id, which keeps the stereotype itself out of the result and returns
            // descendants at any depth, not only direct children.
            ICriterion queryAllSubStereotypes = Restrictions.Like("HierarchicalSuperStereotypeId", stereoType.HierarchicalSuperStereotypeId + "_%");
            var queryResults = session.GetNHibernateSession().CreateCriteria<IStereoType>().Add(queryAllSubStereotypes).List<IStereoType>();
            return UnproxyCriteriaResult(session, queryResults);
        }

        public static IEnumerable<IStereoType> GetAllSubStereoTypesForContext(this IStereoType stereoType, RiaSession session, IElement elementContext)
        {
            ICriterion queryAllSubStereotypes = Restrictions.Like("HierarchicalSuperStereotypeId", stereoType.HierarchicalSuperStereotypeId + "_%");
            ICriterion queryStereoTypeContextFilter = GetStereoTypeContextFilter(elementContext);

            var queryResults = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType)).Add(queryAllSubStereotypes).Add(queryStereoTypeContextFilter).List<IStereoType>();
            return UnproxyCriteriaResult(session, queryResults);
        }

        public static IEnumerable<IStereoType> GetAllSubStereoTypesForContext(this IStereoType stereoType, RiaSession session, HashSet<long> elementContextIds)
        {
            ICriterion queryAllSubStereotypes = Restrictions.Like("HierarchicalSuperStereotypeId", stereoType.HierarchicalSuperStereotypeId + "_%");
            ICriterion queryStereoTypeContextFilter = GetStereoTypeContextFilter(elementContextIds);

            var queryResults = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType)).Add(queryAllSubStereotypes).Add(queryStereoTypeContextFilter).List<IStereoType>();
            return UnproxyCriteriaResult(session, queryResults);
        }

        public static IList<IStereoType> GetSubStereoTypesForContext(this IStereoType stereoType, RiaSession session, IElement contextProjectOrOrganization, params StereoTypeContextKind[] customGlobalStereoTypeContexts)
        {
            ICriterion queryStereoTypeContextFilter = GetStereoTypeContextFilter(contextProjectOrOrganization, customGlobalStereoTypeContexts);
            ICriterion queryDirectSubStereoTypes = Restrictions.Eq("SuperStereotype", stereoType);

            var queryResults = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType)).Add(queryDirectSubStereoTypes).Add(queryStereoTypeContextFilter).List<IStereoType>();
            return UnproxyCriteriaResult(session, queryResults);
        }

        public static IList<string> GetHierarchicalIdsOfSubStereoTypesWithObjectifType(this IStereoType stereoType, RiaSession session)
        {
            return stereoType.GetHierarchicalIdsOfSubStereoTypesWithObjectifType(session.GetNHibernateSession());
        }

        public static IList<string> GetHierarchicalIdsOfSubStereoTypesWithObjectifType(this IStereoType stereoType, NHibernate.ISession session)
        {
            // This is native SQL, not HQL, despite the variable name. It selects only the
            // hierarchical ids of strict descendants (pattern with '_%') whose ObjectiF type is
            // neither null nor empty.
            var hqlQuery = "SELECT [HierarchicalSuperStereotypeId] FROM [IStereoType] WHERE [HierarchicalSuperStereotypeId] LIKE :hierarchyPattern AND [ObjectiFType] IS NOT NULL AND LEN([ObjectiFType]) > 0";
            return session.CreateSQLQuery(hqlQuery).SetString("hierarchyPattern", stereoType.HierarchicalSuperStereotypeId + "_%").List<string>();
        }

        public static IList<IStereoType> GetStereoTypeHierarchyWithoutObjectifTypeStereotypes(this IStereoType stereoType, RiaSession session, IElement elementContext, params StereoTypeContextKind[] stereoTypeContextFilter)
        {
            var nhibSession = session.GetNHibernateSession();
            var hierarchicalIdsOfSubStereotypesWithObjectifType = stereoType.GetHierarchicalIdsOfSubStereoTypesWithObjectifType(nhibSession);

            // Unlike the sub stereotype queries, this pattern uses '%' without '_', so the
            // stereotype itself is part of the result.
            var queryGetAllDescendants = Restrictions.Like("HierarchicalSuperStereotypeId", stereoType.HierarchicalSuperStereotypeId + "%");
            var queryElementContextFilter = GetStereoTypeContextFilter(elementContext, stereoTypeContextFilter);
      
            var nhCriteria = nhibSession.CreateCriteria(typeof(IStereoType))
                .Add(queryGetAllDescendants)
                .Add(queryElementContextFilter);

            // Each sub stereotype that has its own ObjectiF type cuts off itself and its whole
            // subtree, because the exclusion pattern is that hierarchical id followed by '%'. An
            // empty id list leaves the criteria unchanged.
            foreach (var hierarchicalId in hierarchicalIdsOfSubStereotypesWithObjectifType)
            {
                nhCriteria = nhCriteria.Add(Restrictions.Not(Restrictions.Like("HierarchicalSuperStereotypeId", $"{hierarchicalId}%")));
            }

            var results = nhCriteria.List<IStereoType>();
            return UnproxyCriteriaResult(session, results);
        }

        public static IList<IStereoType> GetStereoTypeWithAllSubStereoTypes(this IStereoType stereoType, RiaSession session, IElement elementContext, params StereoTypeContextKind[] stereoTypeContextFilter)
        {
            ICriterion queryStereoTypeContextFilter = GetStereoTypeContextFilter(elementContext, stereoTypeContextFilter);
            // The '%' pattern includes this stereotype together with all its descendants.
            ICriterion queryAllSubStereotypes = Restrictions.Like("HierarchicalSuperStereotypeId", stereoType.HierarchicalSuperStereotypeId + "%");

            var queryResults = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType)).Add(queryAllSubStereotypes).Add(queryStereoTypeContextFilter).List<IStereoType>();
            return UnproxyCriteriaResult(session, queryResults);
        }
      
        public static IList<IStereoType> GetStereoTypeWithAllSubStereoTypes(this IStereoType stereoType, RiaSession session)
        {
            // Same hierarchy pattern as the context-filtered overload, but no context restriction,
            // so local stereotypes of every project and organization are returned too.
            ICriterion queryAllSubStereotypes = Restrictions.Like("HierarchicalSuperStereotypeId", stereoType.HierarchicalSuperStereotypeId + "%");

            var queryResults = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType)).Add(queryAllSubStereotypes).List<IStereoType>();
            return UnproxyCriteriaResult(session, queryResults);
        }

        public static IList<IStereoType> GetStereoTypeWithAllSubStereoTypes(this IStereoType stereoType, RiaSession session, HashSet<long> elementContextIds)
        {
            ICriterion queryStereoTypeContextFilter = GetStereoTypeContextFilter(elementContextIds);
            // The context filter built from ids admits every global context kind, plus anything
            // parented by one of the given project or organization ids.
            ICriterion queryAllSubStereotypes = Restrictions.Like("HierarchicalSuperStereotypeId", stereoType.HierarchicalSuperStereotypeId + "%");
            var queryResults = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType)).Add(queryAllSubStereotypes).Add(queryStereoTypeContextFilter).List<IStereoType>();
            return UnproxyCriteriaResult(session, queryResults);
        }

        private static IList<IStereoType> UnproxyCriteriaResult(RiaSession session, IEnumerable<IStereoType> criteriaResult)
        {
            // Replaces NHibernate proxies with the loaded entities so that type checks and casts
            // on the results behave as expected. ToList forces the whole result to be materialized
            // at once.
            return criteriaResult.Select(s => EntityService.UnproxyEntity<IStereoType>(session, s)).ToList();
        }

        /// <summary>
        /// Builds the criterion that decides which stereotypes are visible in a context. For a
        /// project or organization, a stereotype matches if its ContextKind is among the requested
        /// global kinds, or if it is parented by that exact element. Custom kinds, once local kinds
        /// are stripped, replace the default kind set.
        /// </summary>
        public static ICriterion GetStereoTypeContextFilter(IElement contextProjectOrOrganization, params StereoTypeContextKind[] customGlobalStereoTypeContexts)
        {
            ICriterion queryStereoTypeContextFilter = null;

            ICriterion queryStereoTypeContextPart1 = null;
            ICriterion queryStereoTypeContextPart2 = null;
            customGlobalStereoTypeContexts = FilterNotGlobalStereoTypeContext(customGlobalStereoTypeContexts);
            if (contextProjectOrOrganization is Project)
            {
                // An empty custom list, including one that held only local kinds, falls back to
                // the default project kinds.
                var queriedContextKind = customGlobalStereoTypeContexts is { Length: > 0 } ? customGlobalStereoTypeContexts : GlobalStereoTypeContextKind.Project;
                var expression1 = Restrictions.In("ContextKind", queriedContextKind);
                var expression = Restrictions.Eq("ParentAsProject", contextProjectOrOrganization as Project);
                queryStereoTypeContextPart1 = expression1;
                queryStereoTypeContextPart2 = expression;
                queryStereoTypeContextFilter = Restrictions.Or(queryStereoTypeContextPart1, queryStereoTypeContextPart2);
            }
            else if (contextProjectOrOrganization is Organization)
            {
                var queriedContextKind = customGlobalStereoTypeContexts is { Length: > 0 } ? customGlobalStereoTypeContexts : GlobalStereoTypeContextKind.Organization;
                var expression1 = Restrictions.In("ContextKind", queriedContextKind);
                var expression = Restrictions.Eq("ParentAsOrganization", contextProjectOrOrganization as Organization);
                queryStereoTypeContextPart1 = expression1;
                queryStereoTypeContextPart2 = expression;
                queryStereoTypeContextFilter = Restrictions.Or(queryStereoTypeContextPart1, queryStereoTypeContextPart2);
            }

            // only global stereotypes are queried
            else
            {
                var expression1 = Restrictions.In("ContextKind", customGlobalStereoTypeContexts);
                queryStereoTypeContextPart1 = Restrictions.Eq("ParentAsOrganization", null);
                var expression2 = Restrictions.Eq("ParentAsProject", null);
                queryStereoTypeContextPart2 = Restrictions.And(queryStereoTypeContextPart1, expression2);
                queryStereoTypeContextFilter = Restrictions.Or(expression1, queryStereoTypeContextPart2);
            }

            return queryStereoTypeContextFilter;
        }

        /// <summary>
        /// Local kinds are removed because the local part of a filter comes from the parent
        /// columns, not from ContextKind. A null input becomes an empty array, so callers can test
        /// Length without a null check.
        /// </summary>
        private static StereoTypeContextKind[] FilterNotGlobalStereoTypeContext(StereoTypeContextKind[] customGlobalStereoTypeContexts)
        {
            if (customGlobalStereoTypeContexts == null)
            {
                return new StereoTypeContextKind[0];
            }

            return customGlobalStereoTypeContexts.Where(v => v != StereoTypeContextKind.Project && v != StereoTypeContextKind.Organization).ToArray();
        }

        /// <summary>
        /// Both parent columns are compared against the same id set, so a project id that equals
        /// some organization id would also match that organization. Every global kind is admitted
        /// unconditionally.
        /// </summary>
        private static ICriterion GetStereoTypeContextFilter(HashSet<long> elementContextIds)
        {
            var queryStereoTypeContextPart1 = Restrictions.In("ContextKind", GlobalStereoTypeContextKind.All);
            var queryStereoTypeContextPart2 = Restrictions.Or(Restrictions.In("ParentAsProject", elementContextIds.ToArray()), Restrictions.In("ParentAsOrganization", elementContextIds.ToArray()));
            return Restrictions.Or(queryStereoTypeContextPart1, queryStereoTypeContextPart2);
        }

        public static UniqueId GetUniqueId(this IStereoType stereoType, RiaSession session, IElement context)
        {
            // Only projects and organizations own unique ids. Any other context, including null,
            // throws. FirstOrDefault returns null when none exists.
            if (context is Project proj)
            {
                return session.GetNHibernateSession().CreateCriteria(typeof(UniqueId))
                              .Add(Restrictions.Eq("StereoType", stereoType))
                              .Add(Restrictions.Eq("ParentAsProject", proj))
                              .List<UniqueId>().FirstOrDefault();
            }

            if (context is Organization org)
            {
                return session.GetNHibernateSession().CreateCriteria(typeof(UniqueId))
                              .Add(Restrictions.Eq("StereoType", stereoType))
                              .Add(Restrictions.Eq("ParentAsOrganization", org))
                              .List<UniqueId>().FirstOrDefault();
            }

            throw new InvalidOperationException("Context is invalid.");
        }

        public static UniqueIdSettings GetUniqueIdSettings(this IStereoType stereoType, RiaSession session, IElement context)
        {
            if (context is Project proj)
            {
                return session.GetNHibernateSession().CreateCriteria(typeof(UniqueIdSettings))
                              .Add(Restrictions.Eq("StereoType", stereoType))
                              .Add(Restrictions.Eq("ParentAsProject", proj))
                              .List<UniqueIdSettings>().FirstOrDefault();
            }

            if (context is Organization org)
            {
                return session.GetNHibernateSession().CreateCriteria(typeof(UniqueIdSettings))
                              .Add(Restrictions.Eq("StereoType", stereoType))
                              .Add(Restrictions.Eq("ParentAsOrganization", org))
                              .List<UniqueIdSettings>().FirstOrDefault();
            }

            throw new InvalidOperationException("Context is invalid.");
        }

        public static IEnumerable<UniqueIdSettings> GetAllUniqueIdSettingsFromContext(RiaSession session, IElement context)
        {
            // Returns every unique id setting of the context, for all stereotypes.
            if (context is Project proj)
            {
                return session.GetNHibernateSession().CreateCriteria(typeof(UniqueIdSettings))
                              .Add(Restrictions.Eq("ParentAsProject", proj))
                              .List<UniqueIdSettings>();
            }

            if (context is Organization org)
            {
                return session.GetNHibernateSession().CreateCriteria(typeof(UniqueIdSettings))
                              .Add(Restrictions.Eq("ParentAsOrganization", org))
                              .List<UniqueIdSettings>();
            }

            throw new InvalidOperationException("Context is invalid.");
        }

        public static IList<IStereoType> GetParentStereoTypes(this IStereoType contextStereoType, RiaSession session)
        {
            return GetParentStereoTypes(contextStereoType, session, false);
        }

        public static IList<IStereoType> GetParentStereoTypes(this IStereoType contextStereoType, RiaSession session, bool includeContext)
        {
            if (contextStereoType == null)
            {
                throw new ArgumentNullException(nameof(contextStereoType));
            }

            IList<IStereoType> parentStereoTypes = new List<IStereoType>();
            // When requested, the stereotype itself comes first, followed by its ancestors up to
            // the root.
            if (includeContext)
            {
                parentStereoTypes.Add(contextStereoType);
            }

            for (IStereoType parentStereo = contextStereoType.SuperStereotype; parentStereo != null; parentStereo = parentStereo.SuperStereotype)
            {
                parentStereoTypes.Add(parentStereo);
            }

            return parentStereoTypes;
        }

        /// <summary>
        /// Returns a <see cref="IProperty"/> instance which is bound to the passed <see cref="IStereoType"/> instance.
        /// </summary>
        /// <param name="contextStereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="propertyName">Name of <see cref="IProperty"/> to retrieve.</param>
        /// <param name="contextProjectOrOrganization">The <see cref="IElement"/> in which propertyTypes may be
        /// only available.</param>
        /// <returns>A <see cref="IProperty"/> instance.</returns>
        public static IProperty GetProperty(this IStereoType contextStereoType, string propertyName, IElement contextProjectOrOrganization)
        {
            if (contextStereoType == null)
            {
                return null;
            }

            // Returns the default value of the nearest property type with this name. A found
            // property type with a null default still stops the search.
            for (IStereoType curStereoType = contextStereoType; curStereoType != null; curStereoType = curStereoType.SuperStereotype)
            {
                IPropertyType foundPropertyType = GetContextPropertyTypes(curStereoType, contextProjectOrOrganization).FirstOrDefault(t => t.Name == propertyName);
                if (foundPropertyType != null)
                {
                    return foundPropertyType.DefaultValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Retrieves all <see cref="IStereoType"/>s, which may be a source in an artifact relationship of context <see cref="IStereoType"/>.
        /// </summary>
        /// <param name="contextStereoType">The current <see cref="IStereoType"/> instance.</param>
        /// <param name="session">The <see cref="RiaSession"/> instance.</param>
        /// <param name="elementContext">The <see cref="IElement"/> instance.</param>
        /// <returns>Enumeration of <see cref="IStereoType"/>.</returns>
        public static IList<IStereoType> GetArtifactRelationshipsAsSource(this IStereoType contextStereoType, RiaSession session, IElement elementContext)
        {
            // The chain of this stereotype and all its ancestors is converted to numbers, so
            // relationships whose source is any super stereotype also match. Empty entries are
            // dropped and spaces trimmed. For example, "3, 7," becomes [3, 7].
            var stereoTypeIds = contextStereoType.HierarchicalSuperStereotypeId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => Convert.ToInt64(id.Trim())).ToList();
            string queryString = new StringBuilder().
                AppendLine("FROM IStereoType AS aRshp").
                AppendLine("WHERE ((aRshp.ParentAsOrganization IS NULL AND aRshp.ParentAsProject IS NULL) OR").
                AppendLine($"       (aRshp.ParentAsOrganization.Id = '{elementContext.Id}' OR aRshp.ParentAsProject.Id = '{elementContext.Id}')) AND").
                AppendLine("aRshp.RshipSourceStereoType.Id IN (:stereoTypeIds)").
                AppendLine("ORDER BY aRshp.Name").ToString();
            return session.GetNHibernateSession().CreateQuery(queryString).SetParameterList("stereoTypeIds", stereoTypeIds).List<IStereoType>();
        }

        /// <summary>
        /// Retrieves all <see cref="IStereoType"/>s, which may be a target in an artifact relationship of context <see cref="IStereoType"/>.
        /// </summary>
        /// <param name="contextStereoType">The current <see cref="IStereoType"/> instance.</param>
        /// <param name="session">The <see cref="RiaSession"/> instance.</param>
        /// <param name="elementContext">The <see cref="IElement"/> instance.</param>
        /// <returns>Enumeration of <see cref="IStereoType"/>.</returns>
        public static IList<IStereoType> GetArtifactRelationshipsAsTarget(this IStereoType contextStereoType, RiaSession session, IElement elementContext)
        {
            // Same as the source variant, but matches on the target stereotype of the
            // relationship.
            var stereoTypeIds = contextStereoType.HierarchicalSuperStereotypeId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => Convert.ToInt64(id.Trim())).ToList();
            string queryString = new StringBuilder().
                AppendLine("FROM IStereoType AS aRshp").
                AppendLine("WHERE ((aRshp.ParentAsOrganization IS NULL AND aRshp.ParentAsProject IS NULL) OR").
                AppendLine($"       (aRshp.ParentAsOrganization.Id = '{elementContext.Id}' OR aRshp.ParentAsProject.Id = '{elementContext.Id}')) AND").
                AppendLine("aRshp.RshipTargetStereotype.Id IN (:stereoTypeIds)").
                AppendLine("ORDER BY aRshp.Name").ToString();
            return session.GetNHibernateSession().CreateQuery(queryString).SetParameterList("stereoTypeIds", stereoTypeIds).List<IStereoType>();
        }

        /// <summary>
        /// Determines whether the context stereotype is global.
        /// </summary>
        /// <param name="contextStereoType">Contextstereotype <see cref="IStereoType"/></param>
        /// <returns>True if stereotype is global.</returns>
        public static bool IsGlobal(this IStereoType contextStereoType)
        {
            // Global means it has no parent project or organization. ContextKind is not consulted.
            return contextStereoType.ParentAsOrganization == null && contextStereoType.ParentAsProject == null;
        }

        /// <summary>
        /// Checks <paramref name="contextStereoType"/> for availability in given <paramref name="contextElement"/>,
        /// returns all <see cref="IPropertyType"/> objects of specified contextStereoType.
        /// </summary>
        /// <param name="contextStereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="contextElement">The current <see cref="IElement"/> instance in which the <see cref="IStereoType"/>
        /// is used to build the artifacts.</param>
        /// <returns>List of <see cref="IPropertyType"/>.</returns>
        public static IEnumerable<IPropertyType> GetContextPropertyTypes(this IStereoType contextStereoType, IElement contextElement)
        {
            // A global stereotype can carry property types that exist only for a certain project
            // or organization. These are filtered out unless they belong to the given context.
            // Property types without any context are always kept.
            IList<IPropertyType> propertyTypes = null;
            if (IsGlobal(contextStereoType))
            {
                propertyTypes = contextStereoType.PropertyTypes.Where(pt =>
                    pt.ContextOrganization == null && pt.ContextProject == null || pt.ContextProject == contextElement || pt.ContextOrganization == contextElement).ToList();
            }
            else
            {
                // For a local stereotype every property type is returned without context checks,
                // and the stereotype's own list is handed back.
                propertyTypes = contextStereoType.PropertyTypes;
            }

            return propertyTypes;
        }

        public static IPropertyType GetPropertyType(this IStereoType contextStereoType, string propertyName, IElement contextElement)
        {
            IPropertyType foundPropertyType = null;
            // Nearest definition wins, the same as GetPropertyTypeByName but without name
            // validation. A null name simply finds nothing.
            for (IStereoType stereoType = contextStereoType; stereoType != null; stereoType = stereoType.SuperStereotype)
            {
                IPropertyType curPropertyType = GetContextPropertyTypes(stereoType, contextElement).FirstOrDefault(t => t.Name == propertyName);
                if (curPropertyType != null)
                {
                    foundPropertyType = curPropertyType;
                    break;
                }
            }

            return foundPropertyType;
        }

        /// <summary>
        /// Checks <paramref name="contextStereoType"/> for availability in given <paramref name="contextProjectOrOrganizationIds"/>,
        /// returns all <see cref="IPropertyType"/> objects of specified contextStereoType.
        /// </summary>
        /// <param name="contextStereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="contextProjectOrOrganizationIds">The Ids of <see cref="IElement"/> instances in which the <see cref="IStereoType"/>
        /// is used to build the artifacts.</param>
        /// <returns>List of <see cref="IPropertyType"/>.</returns>
        public static IEnumerable<IPropertyType> GetContextPropertyTypes(this IStereoType contextStereoType, HashSet<long> contextProjectOrOrganizationIds)
        {
            IList<IPropertyType> propertyTypes = null;
            // Same rule as the element overload, but matched by id, so one call can accept several
            // projects and organizations. A context object with a null id never matches.
            if (IsGlobal(contextStereoType))
            {
                propertyTypes = contextStereoType.PropertyTypes.Where(pt =>
                    pt.ContextOrganization == null && pt.ContextProject == null ||
                    (pt.ContextProject != null && contextProjectOrOrganizationIds.Contains(pt.ContextProject.Id)) ||
                    (pt.ContextOrganization != null && contextProjectOrOrganizationIds.Contains(pt.ContextOrganization.Id))  ).ToList();
            }
            else
            {
                propertyTypes = contextStereoType.PropertyTypes;
            }

            return propertyTypes;
        }

        /// <summary>
        /// Checks stereotype for availability in given context,
        /// </summary>
        /// <param name="contextStereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="contextProjectOrOrganization">The <see cref="IElement"/> instance in which the <see cref="IStereoType"/>
        /// is used to build the artifacts.</param>
        /// <returns>True if valid otherwise false.</returns>
        public static bool IsValidContextStereoType(this IStereoType contextStereoType, IElement contextProjectOrOrganization)
        {
            // global stereotypes are valid for every context
            if (IsGlobal(contextStereoType))
            {
                return true;
            }

            // local StereoType is valid only in local context!
            return contextStereoType.ParentAsOrganization == contextProjectOrOrganization || contextStereoType.ParentAsProject == contextProjectOrOrganization;
        }

        /// <summary>
        /// Get the instance type of the stereoType, if a ObjectiFType exists.
        /// Also inheritance is used to get the instance type.
        /// </summary>
        /// <param name="stereoType">Current stereotype instance.</param>
        /// <returns>Instance type or null.</returns>
        public static Type GetObjectifTypeType(this IStereoType stereoType)
        {
            if (stereoType == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(stereoType.ObjectiFType))
            {
                return GetObjectifTypeType(stereoType.SuperStereotype);
            }

            // An ObjectiF type name that is not a known entity or wrapper type gives null. The
            // search does not continue to super stereotypes in that case.
            if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(stereoType.ObjectiFType, out Type retType))
            {
                return retType;
            }

            return null;
        }

        /// <summary>
        /// Can be used instead of <see cref="GetObjectifTypeType"/>, to prevent exceptions.
        /// </summary>
        /// <param name="stereoType">Current stereotype instance.</param>
        /// <param name="objectifType">Instance type or null.</param>
        /// <returns>True if succeededs; otherwise false.</returns>
        public static bool TryGetObjectifTypeType(this IStereoType stereoType, out Type objectifType)
        {
            // Only null-checks the result. Exceptions from the lookup itself still propagate.
            objectifType = GetObjectifTypeType(stereoType);
            return objectifType != null;
        }

        /// <summary>
        /// Get all stereotype relationships in which this <see cref="IStereoType"/> is the client.
        /// </summary>
        /// <param name="childStereoType">The child <see cref="IStereoType"/>.</param>
        /// <param name="contextProjectOrOrganization">The specified context.</param>
        /// <returns>List of <see cref="IStereoType"/>.</returns>
        public static List<StereoTypeAggregation> GetAvailableArtifactParentAggregations(this IStereoType childStereoType, IElement contextProjectOrOrganization)
        {
            if (childStereoType == null)
            {
                return new List<StereoTypeAggregation>();
            }

            // A null child gives an empty list. Aggregations are filtered by whether the parent
            // stereotype is usable in the context.
            return childStereoType.ParentElementStereoTypeAggregations.Where(st => st.ParentElementStereoType.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
        }

        /// <summary>
        /// Get all stereotype relationships in which this <see cref="IStereoType"/> is the client.
        /// </summary>
        /// <param name="parentStereoType">The parent <see cref="IStereoType"/>.</param>
        /// <param name="contextProjectOrOrganization">The specified context.</param>
        /// <returns>List of <see cref="IStereoType"/>.</returns>
        public static List<StereoTypeAggregation> GetAvailableArtifactChildAggregations(this IStereoType parentStereoType, IElement contextProjectOrOrganization)
        {
            return parentStereoType.StereoTypeAggregations.Where(st => st.ChildElementStereoType.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
        }

        /// <summary>
        /// Get all parent stereotypes in which this <see cref="IStereoType"/> is the child.
        /// </summary>
        /// <param name="childStereoType">The <see cref="IStereoType"/>.</param>
        /// <param name="contextProjectOrOrganization">The specified context.</param>
        /// <returns>List of <see cref="IStereoType"/>.</returns>
        public static List<IStereoType> GetAvailableArtifactParents(this IStereoType childStereoType, IElement contextProjectOrOrganization)
        {
            // Distinct is applied before the context filter, so a parent reachable through several
            // aggregations appears once.
            return childStereoType.ParentElementStereoTypeAggregations.Select(st => st.ParentElementStereoType).Distinct().Where(st => st.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
        }

        /// <summary>
        /// Get all child stereotypes in which this <see cref="IStereoType"/> is the parent.
        /// </summary>
        /// <param name="parentStereoType">The <see cref="IStereoType"/>.</param>
        /// <param name="contextProjectOrOrganization">The specified context.</param>
        /// <returns>List of <see cref="IStereoType"/>.</returns>
        public static List<IStereoType> GetAvailableArtifactChildren(this IStereoType parentStereoType, IElement contextProjectOrOrganization)
        {
            // Unlike the parent variant, aggregations of every super stereotype are included.
            // Children configured on an ancestor are therefore offered for sub stereotypes too.
            return parentStereoType.WithParents(s => s.SuperStereotype).SelectMany(s => s.StereoTypeAggregations).Select(st => st.ChildElementStereoType).Distinct().Where(st => st.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
        }

        /// <summary>
        /// Get all stereotype relationships in which this <see cref="IStereoType"/> is the client.
        /// </summary>
        /// <param name="clientStereoType">The client <see cref="IStereoType"/>.</param>
        /// <param name="contextProjectOrOrganization">The specified context.</param>
        /// <returns>List of <see cref="IStereoType"/>.</returns>
        public static List<IStereoType> GetAvailableArtifactServers(this IStereoType clientStereoType, IElement contextProjectOrOrganization)
        {
            return clientStereoType.RshipTargetStereoTypes.Where(st => st.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
        }

        /// <summary>
        /// Get all stereotype relationships in which this <see cref="IStereoType"/> is the server.
        /// </summary>
        /// <param name="serverStereoType">The server <see cref="IStereoType"/>.</param>
        /// <param name="contextProjectOrOrganization">The specified context.</param>
        /// <returns>List of <see cref="IStereoType"/>.</returns>
        public static List<IStereoType> GetAvailableArtifactClients(this IStereoType serverStereoType, IElement contextProjectOrOrganization)
        {
            return serverStereoType.RshipSourceStereoTypes.Where(st => st.IsValidContextStereoType(contextProjectOrOrganization)).ToList();
        }

        public static IStereoType GetContextOrGlobalStereoType(this RiaSession session, string contextStereoTypeName, IElement context)
        {
            // Wraps the Try variant and turns any failure, including lookup exceptions, into one
            // generic exception.
            if (!TryGetContextOrGlobalStereoType(session, contextStereoTypeName, context, out var stereoType))
            {
                throw new Exception($"StereoType {contextStereoTypeName} does not exist.");
            }

            return stereoType;
        }

        public static bool TryGetContextOrGlobalStereoType(this RiaSession session, string contextStereoTypeName, IElement context, out IStereoType contextOrGlobalStereoType)
        {
            contextOrGlobalStereoType = null;
            // Project and organization lookups search within that context. Any other context falls
            // back to the unique global stereotype by name. Every exception, including the one for
            // duplicate names, becomes false.
            try
            {
                if (context is Project project)
                {
                    contextOrGlobalStereoType = (project).GetStereoTypeByName(session, contextStereoTypeName);
                }
                else if (context is Organization organization)
                {
                    contextOrGlobalStereoType = (organization).GetStereoTypeByName(session, contextStereoTypeName);
                }
                else
                {
                    contextOrGlobalStereoType = GetGlobalStereoTypeByName(session, contextStereoTypeName);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return contextOrGlobalStereoType != null;
        }

        /// <summary>
        /// Returns the textustabs which belong to stereotype (context only).
        /// </summary>
        /// <param name="contextStereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="contextElement">The <see cref="IElement"/> in which propertyTypes may be
        /// only available.</param>
        /// <returns>Enumeration of <see cref="TextSnippet"/> instances.</returns>
        public static IEnumerable<TextSnippet> GetContextTextSnippets(this IStereoType contextStereoType, IElement contextElement)
        {
            IList<TextSnippet> textSnippets = null;
            if (IsGlobal(contextStereoType))
            {
                // Unlike the property type filter, snippets without any context are not kept for
                // global stereotypes. Only snippets bound to the given element are returned.
                textSnippets = contextStereoType.TextSnippets.Where(ts => ts.ContextProject == contextElement || ts.ContextOrganization == contextElement).ToList();
            }
            else
            {
                textSnippets = contextStereoType.TextSnippets;
            }

            return textSnippets;
        }

        /// <summary>
        /// Returns the textustabs which belong to stereotype (context only).
        /// </summary>
        /// <param name="contextStereoType">A <see cref="IStereoType"/> instance.</param>
        /// <param name="contextProjectOrOrganizationIds">The ids of <see cref="IElement"/> in which propertyTypes may be
        /// only available.</param>
        /// <returns>Enumeration of <see cref="TextSnippet"/> instances.</returns>
        public static IEnumerable<TextSnippet> GetContextTextSnippets(this IStereoType contextStereoType, HashSet<long> contextProjectOrOrganizationIds)
        {
            IList<TextSnippet> textSnippets = null;
            if (IsGlobal(contextStereoType))
            {
                // Same rule as the element overload, matched by ids. Context-free snippets of a
                // global stereotype are excluded here too.
                textSnippets = contextStereoType.TextSnippets
                    .Where(ts => ts.ContextProject != null && contextProjectOrOrganizationIds.Contains(ts.ContextProject.Id) || 
                                 ts.ContextOrganization != null && contextProjectOrOrganizationIds.Contains(ts.ContextOrganization.Id)).ToList();
            }
            else
            {
                textSnippets = contextStereoType.TextSnippets;
            }

            return textSnippets;
        }


        /// <summary>
        /// Walks from this stereotype up through its super stereotypes and returns the first
        /// non-null color found in settings bound to the given project or organization. A settings
        /// entry without a color does not stop the walk, and null is returned once the root has
        /// been checked.
        /// </summary>
        public static long? GetStereoTypeCustomColor(this IStereoType contextStereoType, IElement contextElement)
        {
           long? color = null;
           IStereoType stereoType = contextStereoType;
           while (color == null)
           {
                StereotypeSettings settings = stereoType.StereotypeSettings.FirstOrDefault(s =>
                    (s.Project != null && s.Project == contextElement) || (s.Organization != null && s.Organization == contextElement));
                if (settings != null)
                {
                    if (settings.Color != null)
                    {
                        color = settings.Color;
                        // Setting color ends the while condition, so this continue leaves the loop
                        // instead of moving on to the super stereotype.
                        continue;
                    }
                }

                // The root has no super stereotype, so the loop stops here even though no color
                // was found.
                if (stereoType.SuperStereotype == null)
                {
                   break ;
                }
           
                stereoType = stereoType.SuperStereotype;
           }

           return color;
        }

        /// <summary>
        /// Builds native SQL that counts stereotypes with this name in the scope of the given kind.
        /// The name is escaped by doubling single quotes, and the numeric ids go through
        /// Convert.ToInt64 before being inserted. Passing stereoTypeId excludes that row, so it can
        /// be used when renaming an existing stereotype.
        /// </summary>
        public static string GetStereoTypeCountQuery(string stereoTypeName, StereoTypeContextKind stereoTypeContextKind, string parentProjectOrOrganizationId = null, string stereoTypeId = null)
        {
            if (string.IsNullOrEmpty(stereoTypeName))
            {
                throw new ArgumentNullException(nameof(stereoTypeName));
            }

            var queryString = $"SELECT COUNT(*) FROM [IStereoType] WHERE [Name] = '{stereoTypeName.Replace("'", "''")}'";

            string elementContextColumnName = null;
            long contextKindId = (long)stereoTypeContextKind;
            // Kinds not listed in the switch add no context condition, so the count covers every
            // stereotype with that name.
            switch (stereoTypeContextKind)
            {
                case StereoTypeContextKind.GlobalForOrganization:
                case StereoTypeContextKind.GlobalForProject:
                    elementContextColumnName = stereoTypeContextKind == StereoTypeContextKind.GlobalForOrganization ? "ParentAsOrganizationID" : "ParentAsProjectID";
                    // For the global kinds, a row counts if its ContextKind is in the listed set
                    // or if it has any parent of the matching type.
                    queryString += $" AND ([ContextKind] IN (0,{contextKindId}) OR [{elementContextColumnName}] IS NOT NULL)";
                    break;
                case StereoTypeContextKind.Organization:
                case StereoTypeContextKind.Project:
                    // Local kinds need the parent id. Without it the local part of the filter
                    // cannot be built, so an empty id is rejected.
                    if (string.IsNullOrEmpty(parentProjectOrOrganizationId))
                    {
                        throw new ArgumentNullException(nameof(parentProjectOrOrganizationId));
                    }

                    elementContextColumnName = stereoTypeContextKind == StereoTypeContextKind.Organization ? "ParentAsOrganizationID" : "ParentAsProjectID";
                    // A non-numeric parent id makes Convert.ToInt64 throw a FormatException.
                    queryString += $" AND ( [ContextKind] IN (0,{contextKindId}) OR [{elementContextColumnName}] = {Convert.ToInt64(parentProjectOrOrganizationId)} )";
                    break;
            }

            if (!string.IsNullOrEmpty(stereoTypeId))
            {
                // A non-numeric stereotypeId throws a FormatException here.
                queryString += $" AND [IStereoTypeID] != {Convert.ToInt64(stereoTypeId)}";
            }

            return queryString;
        }

        public static bool IsArtifactRelationship(this IStereoType contextStereoType)
        {
            // nameof-like lookup of the type's short name, not its full name, keeps the check
            // independent of the namespace.
            string artifactTypeName = typeof(ArtifactRelationship).Name;
            if (contextStereoType == null)
            {
                return false;
            }

            // Matching is by name against the CLR type name. Any ancestor, including the
            // stereotype itself, named after the type counts.
            for (IStereoType stereo = contextStereoType; stereo != null; stereo = stereo.SuperStereotype)
            {
                if (stereo.Name == artifactTypeName)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsArtifact(this IStereoType contextStereoType)
        {
            string artifactTypeName = typeof(Artifact).Name;
            if (contextStereoType == null)
            {
                return false;
            }

            for (IStereoType stereo = contextStereoType; stereo != null; stereo = stereo.SuperStereotype)
            {
                if (stereo.Name == artifactTypeName)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsArtifactOrArtifactRelationshipStereoType(this IStereoType contextStereoType, out IStereoType artifactRootStereoType)
        {
            artifactRootStereoType = null;
            if (contextStereoType == null)
            {
                return false;
            }

            string artifactTypeName = typeof(Artifact).Name;
            string artifactRelationshipTypeName = typeof(ArtifactRelationship).Name;
            // The check runs on the parent's name. The stereotype returned is the direct child of
            // Artifact or ArtifactRelationship on the path, not the base stereotype itself. A
            // stereotype whose own name is Artifact, or which has no parent, yields false.
            for (IStereoType stereo = contextStereoType; stereo.SuperStereotype != null; stereo = stereo.SuperStereotype)
            {
                if (stereo.SuperStereotype.Name == artifactTypeName || stereo.SuperStereotype.Name == artifactRelationshipTypeName)
                {
                    artifactRootStereoType = stereo;
                    return true;
                }
            }

            return false;
        }

        public static bool AreCalculatedPropertiesForAllInstancesActivated(this IStereoType contextStereoType)
        {
            if (contextStereoType.CalculatedPropertiesForAllInstancesActivated)
            {
                return true;
            }

            return contextStereoType.SuperStereotype != null && AreCalculatedPropertiesForAllInstancesActivated(contextStereoType.SuperStereotype);
        }

        /// <summary>
        /// Gets the available hierarchical queries for a stereotype via which a hierarchical expansion should be done in charts.
        /// </summary>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="contextElement">The context element.</param>
        /// <returns>A list of <see cref="AvailableHierarchicalQueryForStereotype"/>.</returns>
        public static IList<AvailableHierarchicalQueryForStereotype> GetAvailableHierarchicalQueriesForStereotype(this IStereoType contextStereoType, IElement contextElement)
        {
            if (contextStereoType == null)
            {
                return new List<AvailableHierarchicalQueryForStereotype>();
            }

            // A context that is neither project nor organization has no configuration and yields
            // an empty list.
            return contextStereoType.GetAvailableHierarchicalQueriesForStereotype(contextElement.GetContextElementConfiguration());
        }

        /// <summary>
        /// Gets the available hierarchical queries for a stereotype via which a hierarchical expansion should be done in charts.
        /// </summary>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="contextElementConfiguration">The context element configuration.</param>
        /// <returns>A list of <see cref="AvailableHierarchicalQueryForStereotype"/>.</returns>
        public static IList<AvailableHierarchicalQueryForStereotype> GetAvailableHierarchicalQueriesForStereotype(this IStereoType contextStereoType, ContextElementConfiguration contextElementConfiguration)
        {
            IList<AvailableHierarchicalQueryForStereotype> availableHierarchicalQueries = new List<AvailableHierarchicalQueryForStereotype>();

            if (contextStereoType == null)
            {
                return availableHierarchicalQueries;
            }

            if (contextElementConfiguration == null)
            {
                return availableHierarchicalQueries;
            }

            // filter query for stereotype
            foreach (AvailableHierarchicalQueryForStereotype availableHierarchicalQuery in contextElementConfiguration.AvailableHierarchicalQueriesForStereotypes)
            {
                // Unlike the session-based overloads, this in-memory filter matches only the exact
                // stereotype id. Entries for super stereotypes are not included.
                if (availableHierarchicalQuery.StereoType != null && availableHierarchicalQuery.StereoType.Id == contextStereoType.Id)
                {
                    availableHierarchicalQueries.Add(availableHierarchicalQuery);
                }
            }

            return availableHierarchicalQueries;
        }

        /// <summary>
        /// Gets the available document templates for a stereotype for which a document can be created within artifact editing.
        /// </summary>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="contextElement">The context element.</param>
        /// <returns>A list of <see cref="AvailableDocumentTemplateForStereotype"/>.</returns>
        public static IList<AvailableDocumentTemplateForStereotype> GetAvailableDocumentTemplatesForStereotype(this IStereoType contextStereoType, IElement contextElement)
        {
            if (contextStereoType == null)
            {
                return new List<AvailableDocumentTemplateForStereotype>();
            }

            return contextStereoType.GetAvailableDocumentTemplatesForStereotype(contextElement.GetContextElementConfiguration());
        }

        /// <summary>
        /// Gets the available document templates for a stereotype for which a document can be created within artifact editing.
        /// </summary>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="contextElementConfiguration">The context element configuration.</param>
        /// <returns>A list of <see cref="AvailableDocumentTemplateForStereotype"/>.</returns>
        public static IList<AvailableDocumentTemplateForStereotype> GetAvailableDocumentTemplatesForStereotype(this IStereoType contextStereoType, ContextElementConfiguration contextElementConfiguration)
        {
            IList<AvailableDocumentTemplateForStereotype> availableDocumentTemplates = new List<AvailableDocumentTemplateForStereotype>();

            if (contextStereoType == null)
            {
                return availableDocumentTemplates;
            }

            if (contextElementConfiguration == null)
            {
                return availableDocumentTemplates;
            }

            // filter query for stereotype
            foreach (AvailableDocumentTemplateForStereotype availableDocumentTemplate in contextElementConfiguration.AvailableDocumentTemplatesForStereotypes)
            {
                // Exact id match only. Templates configured on super stereotypes are not inherited
                // by this overload.
                if (availableDocumentTemplate.StereoType != null && availableDocumentTemplate.StereoType.Id == contextStereoType.Id)
                {
                    availableDocumentTemplates.Add(availableDocumentTemplate);
                }
            }

            return availableDocumentTemplates;
        }

        private static ContextElementConfiguration GetContextElementConfiguration(this IElement contextElement)
        {
            switch (contextElement)
            {
                case Project project:
                    return project.ProjectConfiguration;
                case Organization organization:
                    return organization.OrganizationConfiguration;
            }

            return null;
        }

        /// <summary>
        /// Gets the context element configuration. If there is no configration, the configuration gets created.
        /// </summary>
        /// <param name="contextElement">The context element.</param>
        /// <param name="session">The session.</param>
        /// <returns>A <see cref="ContextElementConfiguration"/> instance.</returns>
        public static ContextElementConfiguration GetOrCreateContextElementConfiguration(this IElement contextElement, RiaSession session)
        {
            switch (contextElement)
            {
                case Project project:
                    if (project.ProjectConfiguration == null)
                    {
                        // The configuration links back to its owner before it is saved. The
                        // owner's reference is assigned first so later calls in the same session
                        // see it.
                        project.ProjectConfiguration = new ContextElementConfiguration { Project = project };
                        session.SaveOrUpdate(project.ProjectConfiguration);
                    }

                    return project.ProjectConfiguration;
                case Organization organization:
                    if (organization.OrganizationConfiguration == null)
                    {
                        organization.OrganizationConfiguration = new ContextElementConfiguration { Organization = organization };
                        session.SaveOrUpdate(organization.OrganizationConfiguration);
                    }

                    return organization.OrganizationConfiguration;
            }

            // Contexts other than project or organization get no configuration and nothing is
            // created.
            return null;
        }

        public static StereotypeSettings GetStereoTypeSettings(this IStereoType contextStereoType, IElement contextProjectOrOrganization)
        {
            if (contextStereoType == null)
            {
                return null;
            }

            Project project = contextProjectOrOrganization as Project;
            // A project context never consults organization settings. If the context is neither,
            // null is returned right away.
            Organization organization = project == null ? contextProjectOrOrganization as Organization : null;

            if (project == null && organization == null)
            {
                return null;
            }

            foreach (var s in contextStereoType.StereotypeSettings)
            {
                if (project != null)
                {
                    // Settings are matched by id, not by reference, so a proxied project still
                    // finds its settings.
                    if (s.Project == null || s.Project.Id != project.Id)
                    {
                        continue;
                    }

                    return s;
                }

                if (s.Organization != null && s.Organization.Id == organization.Id)
                {
                    return s;
                }
            }

            return null;
        }

        #region NHibernate

        /// <summary>
        /// Gets the available hierarchical queries for a stereotype via which a hierarchical expansion should be done in charts.
        /// </summary>
        /// <param name="context">The context stereo type.</param>
        /// <param name="session">The session.</param>
        /// <returns>A list of <see cref="AvailableHierarchicalQueryForStereotype"/>.</returns>
        public static IList<AvailableHierarchicalQueryForStereotype> GetAvailableHierarchicalQueriesForStereotype(
            this IStereoType context, RiaSession session)
        {
            return context.GetAvailableHierarchicalQueriesForStereotype(session.GetNHibernateSession());
        }

        /// <summary>
        /// Gets the available hierarchical queries for a stereotype via which a hierarchical expansion should be done in charts.
        /// </summary>
        /// <param name="context">The context stereo type.</param>
        /// <param name="session">The session.</param>
        /// <returns>A list of <see cref="AvailableHierarchicalQueryForStereotype"/>.</returns>
        public static IList<AvailableHierarchicalQueryForStereotype> GetAvailableHierarchicalQueriesForStereotype(
            this IStereoType context, NHibernate.ISession session)
        {
            if (context == null)
            {
                return new List<AvailableHierarchicalQueryForStereotype>();
            }

            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            // Every entry for this exact stereotype, across all configurations. Ancestors are not
            // included.
            return session.CreateCriteria<AvailableHierarchicalQueryForStereotype>()
                .Add(Restrictions.Eq("StereoType", context)).List<AvailableHierarchicalQueryForStereotype>();
        }

        /// <summary>
        /// Gets the available hierarchical queries for a stereotype via which a hierarchical expansion should be done in charts.
        /// </summary>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="contextElement">The context element.</param>
        /// <param name="session">The session.</param>
        /// <param name="queryToFilter">[Optional] filters the queries to a specific one.</param>
        /// <returns>A list of <see cref="AvailableHierarchicalQueryForStereotype"/>.</returns>
        public static IList<AvailableHierarchicalQueryForStereotype> GetAllAvailableHierarchicalQueriesForStereotype(
            this IStereoType contextStereoType, RiaSession session, IElement contextElement, HierarchicalQuery queryToFilter = null)
        {
            if (contextStereoType == null)
            {
                return new List<AvailableHierarchicalQueryForStereotype>();
            }

            return contextStereoType.GetAllAvailableHierarchicalQueriesForStereotype(session.GetNHibernateSession(), contextElement, queryToFilter);
        }

        /// <summary>
        /// Gets the available hierarchical queries for a stereotype via which a hierarchical expansion should be done in charts.
        /// </summary>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="contextElement">The context element.</param>
        /// <param name="session">The session.</param>
        /// <param name="queryToFilter">[Optional] filters the queries to a specific one.</param>
        /// <returns>A list of <see cref="AvailableHierarchicalQueryForStereotype"/>.</returns>
        public static IList<AvailableHierarchicalQueryForStereotype> GetAllAvailableHierarchicalQueriesForStereotype(this IStereoType contextStereoType, NHibernate.ISession session, IElement contextElement, HierarchicalQuery queryToFilter = null)
        {
            if (contextStereoType == null)
            {
                return new List<AvailableHierarchicalQueryForStereotype>();
            }

            return contextStereoType.GetAllAvailableHierarchicalQueriesForStereotype(session, contextElement.GetContextElementConfiguration(), queryToFilter);
        }
        
        /// <summary>
        /// Gets the available hierarchical queries for a stereotype via which a hierarchical expansion should be done in charts.
        /// </summary>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="contextElementConfiguration">The context element.</param>
        /// <param name="session">The session.</param>
        /// <param name="queryToFilter">[Optional] filters the queries to a specific one.</param>
        /// <returns>A list of <see cref="AvailableHierarchicalQueryForStereotype"/>.</returns>
        public static IList<AvailableHierarchicalQueryForStereotype> GetAllAvailableHierarchicalQueriesForStereotype(this IStereoType contextStereoType, RiaSession session, ContextElementConfiguration contextElementConfiguration, HierarchicalQuery queryToFilter = null)
        {
            return contextStereoType.GetAllAvailableHierarchicalQueriesForStereotype(session.GetNHibernateSession(), contextElementConfiguration, queryToFilter);
        }

        /// <summary>
        /// Gets the available hierarchical queries for a stereotype via which a hierarchical expansion should be done in charts.
        /// </summary>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="contextElementConfiguration">The context element configuration.</param>
        /// <param name="session">The session.</param>
        /// <param name="queryToFilter">[Optional] filters the queries to a specific one.</param>
        /// <returns>A list of <see cref="AvailableHierarchicalQueryForStereotype"/>.</returns>
        public static IList<AvailableHierarchicalQueryForStereotype> GetAllAvailableHierarchicalQueriesForStereotype(this IStereoType contextStereoType, NHibernate.ISession session, ContextElementConfiguration contextElementConfiguration, HierarchicalQuery queryToFilter = null)
        {
            IList<AvailableHierarchicalQueryForStereotype> availableHierarchicalQueries = new List<AvailableHierarchicalQueryForStereotype>();

            // Any missing input yields an empty list instead of an exception.
            if (contextStereoType == null || contextElementConfiguration == null || session == null)
            {
                return availableHierarchicalQueries;
            }

            // Ids stay strings here and are passed to the "StereoType.Id" restriction. Entries in
            // a configuration assigned to any ancestor in the chain are found, not only the ones
            // for this exact stereotype.
            var hierarchyIds = contextStereoType.HierarchicalSuperStereotypeId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            var criteria = session.CreateCriteria<AvailableHierarchicalQueryForStereotype>()
                .Add(Restrictions.Eq("ContextElementConfiguration", contextElementConfiguration))
                .Add(Restrictions.In("StereoType.Id", hierarchyIds));

            // further filter query if specified
            if (queryToFilter != null)
            {
                criteria = criteria.Add(Restrictions.Eq("HierarchicalQuery", queryToFilter));
            }

            return criteria.List<AvailableHierarchicalQueryForStereotype>();
        }
        
        /// <summary>
        /// Gets the available document templates for a stereotype for which a document can be created.
        /// </summary>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="contextElement">The context element.</param>
        /// <param name="session">The session.</param>
        /// <param name="documentTemplateToFilter">[Optional] filters the document templates to a specific one.</param>
        /// <returns>A list of <see cref="AvailableDocumentTemplateForStereotype"/>.</returns>
        public static IList<AvailableDocumentTemplateForStereotype> GetAllAvailableDocumentTemplatesForStereotype(
            this IStereoType contextStereoType, RiaSession session, IElement contextElement, DocumentTemplate documentTemplateToFilter = null)
        {
            if (contextStereoType == null)
            {
                return new List<AvailableDocumentTemplateForStereotype>();
            }

            return contextStereoType.GetAllAvailableDocumentTemplatesForStereotype(session.GetNHibernateSession(), contextElement, documentTemplateToFilter);
        }

        /// <summary>
        /// Gets the available document templates for a stereotype for which a document can be created. (The artifact report configurations)
        /// </summary>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="contextElement">The context element.</param>
        /// <param name="session">The session.</param>
        /// <param name="documentTemplateToFilter">[Optional] filters the document templates to a specific one.</param>
        /// <returns>A list of <see cref="AvailableDocumentTemplateForStereotype"/>.</returns>
        public static IList<AvailableDocumentTemplateForStereotype> GetAllAvailableDocumentTemplatesForStereotype(this IStereoType contextStereoType, NHibernate.ISession session, IElement contextElement, DocumentTemplate documentTemplateToFilter = null)
        {
            if (contextStereoType == null)
            {
                return new List<AvailableDocumentTemplateForStereotype>();
            }

            return contextStereoType.GetAllAvailableDocumentTemplatesForStereotype(session, contextElement.GetContextElementConfiguration(), documentTemplateToFilter);
        }

        /// <summary>
        /// Gets the available document templates for a stereotype for which a document can be created. (The artifact report configurations)
        /// </summary>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="contextElementConfiguration">The context element configuration.</param>
        /// <param name="session">The session.</param>
        /// <param name="documentTemplateToFilter">[Optional] filters the document templates to a specific one.</param>
        /// <returns>A list of <see cref="AvailableDocumentTemplateForStereotype"/>.</returns>
        public static IList<AvailableDocumentTemplateForStereotype> GetAllAvailableDocumentTemplatesForStereotype(this IStereoType contextStereoType, RiaSession session, ContextElementConfiguration contextElementConfiguration, DocumentTemplate documentTemplateToFilter = null)
        {
            return contextStereoType.GetAllAvailableDocumentTemplatesForStereotype(session.GetNHibernateSession(), contextElementConfiguration, documentTemplateToFilter);
        }

        /// <summary>
        /// Gets the available document templates for a stereotype for which a document can be created. (The artifact report configurations)
        /// </summary>
        /// <param name="contextStereoType">The context stereo type.</param>
        /// <param name="contextElementConfiguration">The context element configuration.</param>
        /// <param name="session">The session.</param>
        /// <param name="documentTemplateToFilter">[Optional] filters the document templates to a specific one.</param>
        /// <returns>A list of <see cref="AvailableDocumentTemplateForStereotype"/>.</returns>
        public static IList<AvailableDocumentTemplateForStereotype> GetAllAvailableDocumentTemplatesForStereotype(this IStereoType contextStereoType, NHibernate.ISession session, ContextElementConfiguration contextElementConfiguration, DocumentTemplate documentTemplateToFilter = null)
        {
            IList<AvailableDocumentTemplateForStereotype> availableDocumentTemplates = new List<AvailableDocumentTemplateForStereotype>();

            if (contextStereoType == null || contextElementConfiguration == null || session == null)
            {
                return availableDocumentTemplates;
            }

            // Same ancestor-inclusive id chain as for hierarchical queries, so templates assigned
            // to a super stereotype apply to its sub stereotypes.
            var hierarchyIds = contextStereoType.HierarchicalSuperStereotypeId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            var criteria = session.CreateCriteria<AvailableDocumentTemplateForStereotype>()
                .Add(Restrictions.Eq("ContextElementConfiguration", contextElementConfiguration))
                .Add(Restrictions.In("StereoType.Id", hierarchyIds));

            // further filter query if specified
            if (documentTemplateToFilter != null)
            {
                criteria = criteria.Add(Restrictions.Eq("DocumentTemplate", documentTemplateToFilter));
            }

            return criteria.List<AvailableDocumentTemplateForStereotype>();
        }

        #endregion

        /// <summary>
        /// Determines the qualified name of the stereotype with a specified separator.
        /// </summary>
        /// <param name="stereoType">The stereotype.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>The qualified name of the stereotype with separator.</returns>
        public static string GetStereoTypeQualifiedName(this IStereoType stereoType, string separator)
        {
            if (stereoType == null)
            {
                return string.Empty;
            }
            
            // Recurses to the root first so that names read from root to leaf. For example,
            // Artifact then Requirement with "." gives "Artifact.Requirement". A null stereotype
            // gives an empty string, which also ends the recursion.
            var qualifiedName = GetStereoTypeQualifiedName(stereoType.SuperStereotype, separator);
            
            // No separator goes in front of the root name, because the prefix is still empty at
            // that point.
            if (!string.IsNullOrEmpty(qualifiedName))
            {
                qualifiedName += separator;
            }
            
            qualifiedName += stereoType.Name;
            
            return qualifiedName;
        }
    }
}
