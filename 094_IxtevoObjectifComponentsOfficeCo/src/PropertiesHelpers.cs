/*
 * Builds dictionaries of WordPropertyInfo entries from reflection or property metadata, keyed by a
 * property key, each holding a type label and an ordered list of LocalizationKeyInfo records.
 * Persistent keys pair a type's full name and a property name as "TypeFullName|PropertyName". The
 * byte-array helpers first check the image or icon format and then route through the general
 * AddPublicGetter overloads with the label "Image". In each localization list, navigation hops
 * come before the context property. Every add uses Dictionary.Add, so a repeated key throws
 * instead of overwriting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreServices
{
    /// <summary>
    /// delegate for defining properties for the collection
    /// </summary>
    /// <param name="entityType">the context type of the collection</param>
    /// <param name="propertyInfo">the runtime property of the entity</param>
    /// <returns>true if the property should be added otherwiser false</returns>
    public delegate bool PropertyPredicate(System.Type entityType, PropertyInfo propertyInfo);

    /// <summary>
    /// Immutable holder of a query id, display name and position, all set once in the constructor
    /// and exposed read-only.
    /// </summary>
    internal class QueryInstancePropertyInfo
    {
        #region Constructors

        public QueryInstancePropertyInfo(long queryId, string displayName, long position)
        {
            QueryId = queryId;
            DisplayName = displayName;
            Position = position;
        }

        #endregion Constructors

        #region Properties

        public long QueryId { get; }

        public string DisplayName { get; }

        public long Position { get; }

        #endregion Properties
    }

    /// <summary>
    /// Carries what AddPublicCollection needs: PropertyName builds the persistent localization key,
    /// PropertyKey becomes the dictionary key, and the stereo type's name, if any, goes into the
    /// localization record.
    /// </summary>
    internal class EntityPropertyInfo
    {
        #region Constructors

        public EntityPropertyInfo(string propertyKey, string propertyName, IStereoType stereoTypeName)
        {
            PropertyKey = propertyKey;
            PropertyName = propertyName;
            StereoType = stereoTypeName;
        }

        #endregion Constructors

        #region Properties

        public string PropertyKey { get; private set; }

        public string PropertyName { get; private set; }

        public IStereoType StereoType { get; private set; }

        #endregion Properties
    }

    /// <summary>
    /// Class to define the navigation property to be added 
    /// before the list of public getters or collections
    /// eg Tasks.Assignee, Tasks.Activity
    /// </summary>
    public class NavigationPropertyInfo
    {
        #region Constructors

        /// <summary>
        /// The stereo type may be null; every reader goes through StereoType?.Name, so a missing
        /// stereo type becomes a null name rather than an exception.
        /// </summary>
        public NavigationPropertyInfo(
            PropertyInfo navigationProperty,
            IStereoType stereoTypeName,
            string propertyKey,
            string propertyName)
        {
            NavigationProperty = navigationProperty;
            PropertyKey = propertyKey;
            PropertyName = propertyName;
            StereoType = stereoTypeName;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Read without a null check by the AddPublicGetter and AddPublicNavigationGetter
        /// overloads, so it must be set whenever an instance is passed to them.
        /// </summary>
        public PropertyInfo NavigationProperty { get; private set; }

        public string PropertyKey { get; private set; }

        public string PropertyName { get; private set; }

        public IStereoType StereoType { get; private set; }

        #endregion Properties
    }

    internal static class PropertyHelper
    {
        #region Methods

        /// <summary>
        /// danger - will not work with javascript persistent properties (mapped)
        /// </summary>
        public static string GetPersistentPropertyKey(this PropertyInfo propertyInfo)
        {
            // Uses DeclaringType, so an inherited property keys on the base type that declares it;
            // a property Name declared on Sample.Task gives "Sample.Task|Name". Unlike the
            // type-based overload, the name is not trimmed.
            return $"{propertyInfo.DeclaringType.FullName}|{propertyInfo.Name}";
        }

        public static string GetPersistentPropertyKey(this System.Type declaringType, string propertyName)
        {
            // Only the property name is trimmed: type Sample.Task with " Name " gives
            // "Sample.Task|Name", the same key the PropertyInfo overload yields for that property.
            return $"{declaringType.FullName}|{propertyName.Trim()}";
        }

        public static bool IsImageOrIconByteArray(this PropertyInfo propertyInfo)
        {
            // A property without the attribute yields null here and so counts as not an image; the
            // format comparison below is exact and case-sensitive.
            var byteArrayFormatAttribute = ByteArrayFormatAttribute.GetFromType(propertyInfo);

            return byteArrayFormatAttribute != null &&
                   (byteArrayFormatAttribute.Type == "Image" || byteArrayFormatAttribute.Type == "Icon");
        }

        #endregion Methods
    }

    internal static class PublicCollectionExtensions
    {
        #region Methods

        public static void AddPublicCollection(
            this Dictionary<string, WordPropertyInfo> publicCollections,
            System.Type declaringType,
            EntityPropertyInfo entityPropertyInfo,
            string genericTypeFullName)
        {
            // The localization key is built from the declaring type and PropertyName, while the
            // dictionary key below is PropertyKey, so the two can differ.
            var localizationKeyInfo = new LocalizationKeyInfo(
                declaringType.GetPersistentPropertyKey(entityPropertyInfo.PropertyName),
                entityPropertyInfo.PropertyName,
                entityPropertyInfo.StereoType?.Name);
            var publicGetterViewData = new WordPropertyInfo(
                entityPropertyInfo.PropertyKey,
                genericTypeFullName,
                localizationKeyInfo);

            // Throws if a collection with the same PropertyKey was already added.
            publicCollections.Add(entityPropertyInfo.PropertyKey, publicGetterViewData);
        }

        #endregion Methods
    }

    public static class PublicGetterExtensions
    {
        #region Methods

        /// <summary>
        /// Works from IPropertyType metadata rather than reflection; since no PropertyInfo is
        /// passed on, the entry's localization record carries only the name, with a null key, plus
        /// the navigation record when one is given.
        /// </summary>
        public static void AddBytePublicGetter(
            this Dictionary<string, WordPropertyInfo> publicGetters,
            IPropertyType propertyType,
            string propertyTypeName,
            NavigationPropertyInfo navigationPropertyInfo)
        {
            // Any property type other than a byte array is ignored and nothing is added.
            if (propertyType.Type != PropertyTypeType.PTT_BYTEARRAYPROPERTY)
            {
                return;
            }

            if (propertyType.ByteArrayFormat == ByteArrayFormat.Image
                || propertyType.ByteArrayFormat == ByteArrayFormat.Icon)
            {
                publicGetters.InternalAddBytePublicGetter(
                    propertyType.Name,
                    propertyTypeName,
                    null,
                    navigationPropertyInfo);
            }
        }

        public static void AddBytePublicGetter(
            this Dictionary<string, WordPropertyInfo> publicGetters,
            PropertyInfo contextPropertyInfo,
            NavigationPropertyInfo navigationPropertyInfo = null)
        {
            // The bare property name serves as both name and dictionary key, so two such
            // properties with the same name from different types collide on Add.
            publicGetters.AddBytePublicGetter(
                contextPropertyInfo.Name,
                contextPropertyInfo.Name,
                contextPropertyInfo,
                navigationPropertyInfo);
        }

        public static void AddBytePublicGetter(
            this Dictionary<string, WordPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            PropertyInfo contextPropertyInfo,
            NavigationPropertyInfo navigationPropertyInfo)
        {
            // Byte arrays not marked as image or icon, and all other properties, are skipped
            // silently.
            if (contextPropertyInfo.IsImageOrIconByteArray())
            {
                publicGetters.InternalAddBytePublicGetter(
                    propertyName,
                    propertyKey,
                    contextPropertyInfo,
                    navigationPropertyInfo);
            }
        }

        /// <summary>
        /// Same filter as AddBytePublicGetter, but for a chain of navigation hops rather than a
        /// single one.
        /// </summary>
        public static void AddBytePublicNavigationGetter(
            this Dictionary<string, WordPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            PropertyInfo contextPropertyInfo,
            IList<NavigationPropertyInfo> navigationPropertyInfos)
        {
            if (contextPropertyInfo.IsImageOrIconByteArray())
            {
                publicGetters.InternalAddBytePublicNavigationGetter(
                    propertyName,
                    propertyKey,
                    contextPropertyInfo,
                    navigationPropertyInfos);
            }
        }

        private static void InternalAddBytePublicGetter(
            this Dictionary<string, WordPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            PropertyInfo contextPropertyInfo,
            NavigationPropertyInfo navigationPropertyInfo)
        {
            // "Image" becomes the entry's type label; no stereo type suffix is added on this path.
            publicGetters.AddPublicGetter(
                propertyName,
                propertyKey,
                "Image",
                contextPropertyInfo,
                navigationPropertyInfo);
        }

        private static void InternalAddBytePublicNavigationGetter(
            this Dictionary<string, WordPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            PropertyInfo contextPropertyInfo,
            IList<NavigationPropertyInfo> navigationPropertyInfos)
        {
            publicGetters.AddPublicNavigationGetter(
                propertyName,
                propertyKey,
                "Image",
                contextPropertyInfo,
                navigationPropertyInfos);
        }

        public static void AddPublicGetter(
            this Dictionary<string, WordPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            string propertyValue,
            PropertyInfo contextPropertyInfo = null,
            NavigationPropertyInfo navigationPropertyInfo = null)
        {
            // Passes a null stereo type, so the label stays exactly propertyValue with no "/"
            // suffix.
            publicGetters.AddPublicGetter(
                propertyName,
                propertyKey,
                propertyValue,
                contextPropertyInfo,
                null,
                navigationPropertyInfo);
        }

        public static void AddPublicNavigationGetter(
            this Dictionary<string, WordPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            string propertyValue,
            PropertyInfo contextPropertyInfo,
            IList<NavigationPropertyInfo> navigationPropertyInfos)
        {
            publicGetters.AddPublicNavigationGetter(
                propertyName,
                propertyKey,
                propertyValue,
                contextPropertyInfo,
                null,
                navigationPropertyInfos);
        }

        /// <summary>
        /// The localization list is ordered: the navigation record first, if present, then either
        /// the context property record or a name-only record.
        /// </summary>
        public static void AddPublicGetter(
            this Dictionary<string, WordPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            string propertyValue,
            PropertyInfo contextPropertyInfo,
            IStereoType contextStereoType,
            NavigationPropertyInfo navigationPropertyInfo = null)
        {
            var localizationKeyInfos = new List<LocalizationKeyInfo>();

            // add navigation info
            if (navigationPropertyInfo != null)
            {
                localizationKeyInfos.Add(new LocalizationKeyInfo(
                    navigationPropertyInfo.NavigationProperty.GetPersistentPropertyKey(),
                    navigationPropertyInfo.PropertyName,
                    navigationPropertyInfo.StereoType?.Name));
            }

            if (contextPropertyInfo != null)
            {
                // with navigation it has to be the context property name
                var contextPropertyName = navigationPropertyInfo != null
                                              ? contextPropertyInfo.Name
                                              : propertyKey;

                // A null stereo type leaves the record's type name null.
                var contextTypeName = contextStereoType?.Name;

                localizationKeyInfos.Add(new LocalizationKeyInfo(
                    contextPropertyInfo.DeclaringType.GetPersistentPropertyKey(contextPropertyInfo.Name),
                    contextPropertyName,
                    contextTypeName));
            }
            else
            {
                // just add the name / used for properties that don't map directy to a model but fetched with proxies
                localizationKeyInfos.Add(new LocalizationKeyInfo(null, propertyName, null));
            }

            // The label gets the stereo type appended: propertyValue "String" with stereo type
            // name "Email" gives "String/Email"; without a stereo type it stays "String".
            var propertyTypeNameWithStereoType = propertyValue;

            if (contextStereoType != null)
            {
                propertyTypeNameWithStereoType += "/" + contextStereoType.Name;
            }

            var publicGetterViewData = new WordPropertyInfo(
                propertyKey,
                propertyTypeNameWithStereoType,
                localizationKeyInfos);

            // A key already present makes Add throw, so callers must not add the same property
            // twice.
            publicGetters.Add(propertyKey, publicGetterViewData);
        }

        /// <summary>
        /// Variant for calculated query properties: the persistent key comes from the calculated
        /// property's ContextType and PropertyName instead of a PropertyInfo.
        /// </summary>
        public static void AddPublicGetter(
            this Dictionary<string, WordPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            string propertyValue,
            ICalculatedQueryProperty calculatedQueryProperty,
            IStereoType contextStereoType = null,
            NavigationPropertyInfo navigationPropertyInfo = null)
        {
            // A null calculated property adds nothing, so the dictionary is left unchanged.
            if (calculatedQueryProperty == null)
            {
                return;
            }

            var localizationKeyInfos = new List<LocalizationKeyInfo>();

            // add navigation info
            if (navigationPropertyInfo != null)
            {
                localizationKeyInfos.Add(new LocalizationKeyInfo(
                    navigationPropertyInfo.NavigationProperty.GetPersistentPropertyKey(),
                    navigationPropertyInfo.PropertyName,
                    navigationPropertyInfo.StereoType?.Name));
            }

            // with navigation it has to be the context property name
            var contextPropertyName = navigationPropertyInfo != null
                                          ? calculatedQueryProperty.PropertyName
                                          : propertyKey;

            var contextTypeName = contextStereoType?.Name;

            localizationKeyInfos.Add(new LocalizationKeyInfo(
                calculatedQueryProperty.ContextType.GetPersistentPropertyKey(calculatedQueryProperty.PropertyName),
                contextPropertyName,
                contextTypeName));

            // Unlike the PropertyInfo overload, the stereo type is not appended to the label here;
            // it only reaches the localization record.
            var publicGetterViewData = new WordPropertyInfo(propertyKey, propertyValue, localizationKeyInfos);

            publicGetters.Add(propertyKey, publicGetterViewData);
        }

        public static void AddPublicNavigationGetter(
            this Dictionary<string, WordPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            string propertyValue,
            PropertyInfo contextPropertyInfo,
            IStereoType contextStereoType,
            IList<NavigationPropertyInfo> navigationPropertyInfos)
        {
            // Adds one localization record per hop in list order, so the records follow the path
            // from the root navigation to the context property.
            var localizationKeyInfos = new List<LocalizationKeyInfo>();

            // add navigation info
            if (navigationPropertyInfos != null)
            {
                // Each hop's NavigationProperty is read without a check, so every list element
                // must have it set.
                foreach (var info in navigationPropertyInfos)
                {
                    localizationKeyInfos.Add(new LocalizationKeyInfo(
                        info.NavigationProperty.GetPersistentPropertyKey(),
                        info.PropertyName,
                        info.StereoType?.Name));
                }
            }

            if (contextPropertyInfo != null)
            {
                // with navigation it has to be the context property name
                var contextPropertyName = navigationPropertyInfos != null && navigationPropertyInfos.Any()
                                              ? contextPropertyInfo.Name
                                              : propertyKey;

                var contextTypeName = contextStereoType?.Name;

                localizationKeyInfos.Add(new LocalizationKeyInfo(
                    contextPropertyInfo.DeclaringType.GetPersistentPropertyKey(contextPropertyInfo.Name),
                    contextPropertyName,
                    contextTypeName));
            }
            else
            {
                // just add the name / used for properties that don't map directy to a model but fetched with proxies
                localizationKeyInfos.Add(new LocalizationKeyInfo(null, propertyName, null));
            }

            // The label is propertyValue as given; even a non-null contextStereoType is not
            // appended here.
            var publicGetterViewData = new WordPropertyInfo(propertyKey, propertyValue, localizationKeyInfos);

            publicGetters.Add(propertyKey, publicGetterViewData);
        }

        #endregion Methods
    }

    public static class DocumentReferenceExtension
    {
        #region Methods

        /// <summary>
        /// Exact full-name match against the chart and KPI wrapper types; a null or any other name
        /// returns false.
        /// </summary>
        public static bool IsDashBoardItem(string subTypeName)
        {
            return subTypeName == typeof(ReportingComponent.ReportingEntityWrapper.DashBoardChart).FullName
                   || subTypeName == typeof(ReportingComponent.ReportingEntityWrapper.DashBoardKPI).FullName;
        }

        /// <summary>
        /// Only the chart type matches; a KPI name returns false even though IsDashBoardItem
        /// accepts it.
        /// </summary>
        public static bool IsDashBoardImageItem(this string subTypeName)
        {
            return subTypeName == typeof(ReportingComponent.ReportingEntityWrapper.DashBoardChart).FullName;
        }

        /// <summary>
        /// true if the element is a dashboard item / chart or kpi
        /// </summary>
        public static bool IsDashBoardItem(this IElement element)
        {
            // A null element or one that is not an IDomainElement returns false before its
            // SubtypeName is read.
            return element != null
                   && element is IDomainElement domainElement
                   && IsDashBoardItem(domainElement.SubtypeName);
        }

        #endregion Methods
    }
}
