/*
 * Carries what callers need about one property reached by a navigation path: its type name,
 * localization keys, stereotype id, enum values, access restrictions and the reflected member
 * behind it. The constructors differ only in how Localizations is filled and in whether the
 * reflected property is inspected for a related unit. IsUtc is computed on each read from the
 * reflected property's attribute.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos
{
    public class EntityPropertyInfo
    {
        public string NavigationPath { get; private set; }

        public bool IsLargeText { get; set; }

        public string LocalizationKey { get; set; }

        public string TypeAsString { get; set; }

        public bool IsEntityOrWrapperType { get; set; }

        public bool IsUserDefinedProperty { get; set; }

        public IPropertyType UserDefinedPropertyType { get; set; }

        public EntityId StereoTypeId { get; set; }

        public List<LocalizationKeyInfo> Localizations { get; private set; }


        public List<string> EnumValues { get; set; }

        public string SourceArtifactPropertyName { get; set; }

        public bool HasSetter { get; set; }

        public QueryAccessRestrictionKind QueryAccessRestriction { get; set; }

        public QueryAccessRestrictionKind ExtensionAccessRestriction { get; set; }

        public PropertyInfo ContextPropertyInfo { get; set; }

        public MethodInfo ContextExtensionMethodInfo { get; set; }

        public Type RelatedUnitType { get; set; }

        /// <summary>
        /// This is false when no reflected property is set. A property without TimeFormatAttribute
        /// counts as Local, so only an explicit UTC kind gives true.
        /// </summary>
        public bool IsUtc => ContextPropertyInfo != null && GetTimeFormatKind(ContextPropertyInfo) == TimeFormatKind.UTC;

        private TimeFormatKind GetTimeFormatKind(PropertyInfo propertyInfo)
        {
            var attrib = TimeFormatAttribute.GetFromType(propertyInfo);
            return attrib == null ? TimeFormatKind.Local : attrib.TimeFormatKind;
        }

        public string PropertyDescription { get; set; }

        public EntityPropertyInfo(string navigationPath, string typeAsString)
        {
            NavigationPath = navigationPath;
            TypeAsString = typeAsString;

            Localizations = new List<LocalizationKeyInfo>();

            EnumValues = new List<string>();
        }

        public EntityPropertyInfo(string navigationPath, string typeAsString, LocalizationKeyInfo localizationString)
        {
            NavigationPath = navigationPath;
            TypeAsString = typeAsString;

            Localizations = new List<LocalizationKeyInfo>();

            EnumValues = new List<string>();
            // A null localization leaves Localizations empty instead of adding a null entry.
            if(localizationString is null)  
            {
                return;
            }
            Localizations.Add(localizationString);
        }

        public EntityPropertyInfo(string navigationPath, string typeAsString, List<LocalizationKeyInfo> localizationStrings, PropertyInfo contextPropertyInfo)
        {
            NavigationPath = navigationPath;
            TypeAsString = typeAsString;

            Localizations = new List<LocalizationKeyInfo>();

            EnumValues = new List<string>();

            ContextPropertyInfo = contextPropertyInfo;

            // RelatedUnitType stays null unless a property is supplied and it carries the
            // related-unit attribute.
            if (contextPropertyInfo != null && RelatedUnitAttribute.GetFromType(contextPropertyInfo, out var type))
            {
                RelatedUnitType = type;
            }

            if (localizationStrings == null)
            {
                return;
            }
            // The caller's list itself is kept, not copied, so later changes to it show up here. A
            // null list leaves the fresh empty one in place.
            Localizations = localizationStrings;
        }
    }
}
