/*
 * Describes a query column for a property of a domain entity context type. It maps the CLR
 * property type onto one of several typed value columns, such as ValueAsBool or ValueAsString. One
 * constructor looks up the QueryProperty's name on the context type and fails if it is absent. The
 * other takes an already reflected PropertyInfo and carries no QueryProperty, so the base reports
 * the transient id as its uuid. Both constructors finish in Init, which picks ValueColumnName and
 * throws for property types it cannot map.
 */
using System;
using System.Reflection;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos
{
    /// <summary>
    /// This class holds information for a DomainEntity (CoreService) properties for sql queries.
    /// </summary>
    internal class DomainEntityPropertyInfo : QueryPropertyInfo
    {
        internal DomainEntityPropertyInfo(TableInfo tableInfo, QueryProperty queryProperty, bool isReadOnly)
            : base(tableInfo, queryProperty)
        {
            IsReadOnly = isReadOnly;
            // Type.GetProperty(string) matches public properties by exact, case-sensitive name. A
            // null result is turned into the message-keyed exception below.
            PropertyInfo = tableInfo.ContextType.GetProperty(queryProperty.Name);
            if (PropertyInfo == null)
            {
                throw new Exception(string.Format(
                    "_MESSAGE_|QueryServices_Exceptions_PropertyNotFoundOnType|{0}|{1}",
                    queryProperty.Name, tableInfo.ContextType.FullName));
            }

            Init();
        }

        /// <summary>
        /// No QueryProperty is passed to the base here, so QueryProperty stays null and
        /// QueryPropertyUuid falls back to TransientPropertyId.
        /// </summary>
        internal DomainEntityPropertyInfo(TableInfo tableInfo, PropertyInfo propertyInfo, bool isReadOnly)
            : base(tableInfo, propertyInfo.Name)
        {
            PropertyInfo = propertyInfo;
            IsReadOnly = isReadOnly;
            Init();
        }

        private void Init()
        {
            var propertyType = PropertyInfo.PropertyType;
            // The checks run in order and the first match wins. Each branch accepts only the exact
            // type or its nullable form. For example, bool? goes to ValueAsBool, and a long? goes
            // to ValueAsLong.
            if (typeof(bool).IsAssignableFrom(propertyType) ||
                typeof(bool?).IsAssignableFrom(propertyType))
            {
                ValueColumnName = "ValueAsBool";
            }
            else if (typeof(long).IsAssignableFrom(propertyType) ||
                     typeof(long?).IsAssignableFrom(propertyType))
            {
                ValueColumnName = "ValueAsLong";
            }
            else if (typeof(double).IsAssignableFrom(propertyType) ||
                     typeof(double?).IsAssignableFrom(propertyType))
            {
                ValueColumnName = "ValueAsDouble";
            }
            else if (typeof(string).IsAssignableFrom(propertyType))
            {
                // LargeTextFormat reads the already assigned PropertyInfo. Only RTF strings on
                // entity types named IDomainElement or IDomainDependency use ValueAsRtf. RTF
                // strings on any other entity type, and every non-RTF string, use ValueAsString.
                if (LargeTextFormat == LargeTextFormat.RTF &&
                    (TableInfo.ContextEntityType.Name == "IDomainElement" ||
                     TableInfo.ContextEntityType.Name == "IDomainDependency"))
                {
                    ValueColumnName = "ValueAsRtf";
                }
                else
                {
                    ValueColumnName = "ValueAsString";
                }
            }
            else if (typeof(byte[]).IsAssignableFrom(propertyType) && IsImageByteArrayFormat(PropertyInfo))
            {
                ValueColumnName = "ValueAsByteArray";
            }
            else if (typeof(DateTime).IsAssignableFrom(propertyType) ||
                     typeof(DateTime?).IsAssignableFrom(propertyType))
            {
                ValueColumnName = "ValueAsDateTime";
            }
            else
            {
                // The message key is followed by the unsupported type name and the property name,
                // separated by pipes.
                throw new Exception(string.Format(
                    "_MESSAGE_|QueryServices_Exceptions_PropertyTypeNotSupportedInGrid|{0}|{1}",
                    propertyType.Name, PropertyInfo.Name));
            }

            if (PropertyInfo.PropertyType.IsEnum)
            {
                EnumValues = EnumUtils.EnumToDictionary(PropertyInfo.PropertyType);
            }
        }

        internal bool IsReadOnly { get; private set; }
        internal PropertyInfo PropertyInfo { get; private set; }
        /// <summary>
        /// Unlike the other properties, this setter is internal, so code outside this class can
        /// replace the column chosen by Init.
        /// </summary>
        internal string ValueColumnName { get; set; }

        internal override PropertyTypeKind PropertyTypeKind
        {
            get
            {
                // As for built-in properties, a set RelatedUnitType overrides the kind derived
                // from the reflected type.
                if (RelatedUnitType != null)
                {
                    return PropertyTypeKind.NumberWithUnit;
                }

                return PropertyTypeKindUtils.GetPropertyTypeKind(PropertyInfo);
            }
        }

        internal override LargeTextFormat LargeTextFormat => GetLargeTextFormat(PropertyInfo);
        internal Type RelatedUnitType { get; set; }
    }
}
