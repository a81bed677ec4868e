/*
 * Describes a query column backed by a built-in property of the table's context type. It stores
 * the SQL select fragment, column alias and read-only flag given by the caller. It resolves the
 * reflected PropertyInfo, either from the context type itself or, for domain entity wrapper types,
 * from the entity type named by the wrapper's attribute. The property kind, large text format and
 * UTC flag are then all derived from that PropertyInfo. Setting RelatedUnitType after construction
 * changes the reported kind.
 */
using System;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos
{
    internal class BuildInPropertyInfo : QueryPropertyInfo
    {
        internal BuildInPropertyInfo(TableInfo tableInfo, QueryProperty queryProperty,
            string selectFragment, string columnAlias, bool isReadOnly)
            : base(tableInfo, queryProperty)
        {
            ColumnAlias = columnAlias;
            SelectFragment = selectFragment;
            IsReadOnly = isReadOnly;
            // Wrapper types are looked up through the entity type given by
            // DomainEntityWrapperAttribute. A wrapper type without that attribute is rejected with
            // a pipe-separated message key, followed by the type and property names.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(tableInfo.ContextType))
            {
                var attribute = DomainEntityWrapperAttribute.GetFromType(tableInfo.ContextType);
                if (attribute == null)
                {
                    throw new Exception(
                        string.Format(
                            "_MESSAGE_|QueryServices_Exceptions_RevisionPropertiesAreNotSupported|{0}|{1}",
                            tableInfo.ContextType.FullName, queryProperty.Name));
                }

                PropertyInfo = attribute.EntityType.GetProperty(queryProperty.Name);
            }
            else
            {
                PropertyInfo = tableInfo.ContextType.GetProperty(queryProperty.Name);
            }

            // Init reads PropertyInfo.PropertyType, so it can only run after one of the branches
            // above has assigned PropertyInfo.
            Init();
        }

        private void Init()
        {
            if (PropertyInfo.PropertyType.IsEnum)
            {
                EnumValues = EnumUtils.EnumToDictionary(PropertyInfo.PropertyType);
            }
        }

        internal PropertyInfo PropertyInfo { get; private set; }
        internal string ColumnAlias { get; private set; }
        internal string SelectFragment { get; private set; }
        internal bool IsReadOnly { get; private set; }

        internal override PropertyTypeKind PropertyTypeKind
        {
            get
            {
                // A unit association takes priority over the reflected type. For example, a double
                // property with RelatedUnitType set reports NumberWithUnit, whatever
                // PropertyTypeKindUtils would return for double.
                if (RelatedUnitType != null)
                {
                    return PropertyTypeKind.NumberWithUnit;
                }

                return PropertyTypeKindUtils.GetPropertyTypeKind(PropertyInfo);
            }
        }

        internal override LargeTextFormat LargeTextFormat => GetLargeTextFormat(PropertyInfo);
        /// <summary>
        /// True only when the time format read from the property's attributes is UTC; any other
        /// format gives false.
        /// </summary>
        internal override bool IsUtc => GetTimeFormatKind(PropertyInfo) == TimeFormatKind.UTC;
        internal Type RelatedUnitType { get; set; }
    }
}
