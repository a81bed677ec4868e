/*
 * Describes query columns for revision tables and calculated properties, together with the table
 * they come from. A table info holds NHibernate class metadata, an alias, the wrapper and entity
 * context types, and the alias and field names of well-known columns. Each property info pairs a
 * property name with its table. It finds the CLR property by reflection and from it derives the
 * type kind, large-text format, UTC flag and enum values. Built-in state variants also build a
 * select fragment and column alias for the Position property from the table's NHibernate
 * persister. Domain-entity revision properties map their CLR type to a typed value column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using NHibernate.Persister.Entity;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos {
    /// <summary>
    /// Generic base that keeps the property name and its table info; the virtual members return
    /// neutral defaults (Unknown, Undefined, false) until a subclass overrides them.
    /// </summary>
    abstract class QueryPropertyInfoBase<TTableInfoType> where TTableInfoType : TableInfoBase {
        /// <summary>
        /// A new random value is made for each instance, so two infos built for the same property
        /// still get different ids.
        /// </summary>
        protected readonly Guid TransientPropertyId = Guid.NewGuid();
        readonly string _propertyName;
        readonly TTableInfoType _tableInfo;

        protected QueryPropertyInfoBase(TTableInfoType tableInfo, string propertyName) {
            _tableInfo = tableInfo;
            _propertyName = propertyName;
        }

        internal string PropertyName { get { return _propertyName; } }
        internal TTableInfoType TableInfo { get { return _tableInfo; } }

        internal virtual PropertyTypeKind PropertyTypeKind { get { return PropertyTypeKind.Unknown; } }
        internal virtual LargeTextFormat LargeTextFormat { get { return LargeTextFormat.Undefined; } }
        internal virtual bool IsUtc { get { return false; } }
        /// <summary>
        /// Stays null unless a subclass fills it; keys are the numeric enum values and values are
        /// their names.
        /// </summary>
        internal Dictionary<long, string> EnumValues { get; set; }

        abstract internal Guid QueryPropertyUuid { get; }

        /// <summary>
        /// Returns Undefined when the attribute is missing or when its Format string does not parse
        /// as a LargeTextFormat name; for example "RTF" gives LargeTextFormat.RTF. Enum.TryParse is
        /// case-sensitive here and also accepts numeric strings.
        /// </summary>
        internal LargeTextFormat GetLargeTextFormat(PropertyInfo propertyInfo) {
            var formatAttribute = LargeTextFormatAttribute.GetFromType(propertyInfo);

            return formatAttribute == null ? LargeTextFormat.Undefined : (Enum.TryParse(formatAttribute.Format, out LargeTextFormat format) ? format : LargeTextFormat.Undefined);
        }
        /// <summary>
        /// True only when the attribute is present and its Type string exactly matches the name of
        /// ByteArrayFormat.Image; string equality is ordinal and case-sensitive.
        /// </summary>
        internal static bool IsImageByteArrayFormat(PropertyInfo propertyInfo) {
            var formatAttribute = ByteArrayFormatAttribute.GetFromType(propertyInfo);

            return formatAttribute != null && formatAttribute.Type == ByteArrayFormat.Image.ToString();
        }

        /// <summary>
        /// Properties without a TimeFormat attribute are treated as local time.
        /// </summary>
        internal TimeFormatKind GetTimeFormatKind(PropertyInfo propertyInfo) {
            TimeFormatAttribute timeFormatAttribute = TimeFormatAttribute.GetFromType(propertyInfo);

            return timeFormatAttribute == null ? TimeFormatKind.Local : timeFormatAttribute.TimeFormatKind;
        }
    }

    /// <summary>
    /// Describes one mapped table that takes part in a query. Apart from the guid and the metadata,
    /// every alias and field name is a plain settable string that whoever builds the query fills
    /// in.
    /// </summary>
    abstract class TableInfoBase {
        readonly Guid _guid;
        internal Guid Guid { get { return _guid; } }

        /// <summary>
        /// May be null, because the constructor's tableAlias defaults to null.
        /// </summary>
        internal String Alias { get; set; }

        //wrapper context
        internal Type ContextType { get; set; }
        //context entity type
        internal Type ContextEntityType { get; set; }

        internal NHibernate.Metadata.IClassMetadata MetaData { get; set; }

        internal string IdentifierAlias { get; set; }        
        internal string IdentifierField { get; set; }
        /// <summary>
        /// Read live from the NHibernate metadata; it is an empty string while MetaData is null.
        /// </summary>
        internal string IdentifierPropertyName { get { return MetaData != null ? MetaData.IdentifierPropertyName : String.Empty; } }

        internal string VersionAlias { get; set; }         
        internal string VersionField { get; set; }
        internal string VersionPropertyName { get; set; }

        internal string EntityTypeNameAlias { get; set; }
        internal string EntityTypeNameField { get; set; }
        internal string EntityTypeNamePropertyName { get; set; }

        internal string OwnerIdAlias { get; set; }
        internal string OwnerIdField { get; set; }

        internal string ElementTableAlias { get; set; }

        internal string ElementIdAlias { get; set; }
        internal string ElementIdField { get; set; }
        
        internal string HierarchicalOwnerIdAlias { get; set; }
        internal string HierarchicalOwnerIdField { get; set; }
        internal string HierarchicalOwnerIdPropertyName { get; set; }
        
        internal string StereoTypeIdAlias { get; set; }
        internal string StereoTypeIdField { get; set; }

        internal string CurrentStateIdAlias { get; set; }
        internal string CurrentStateIdField { get; set; }

        internal string CustomColorAlias { get; set; }
        internal string CustomColorField { get; set; }

        internal string ProjectKindAlias { get; set; }
        internal string ProjectKindField { get; set; }

        internal string UuidAlias { get; set; }
        internal string UuidField { get; set; }

        /// <summary>
        /// Casts MetaData directly, so the position logic in the state subclasses needs metadata
        /// that really is an AbstractEntityPersister, or the cast throws InvalidCastException.
        /// </summary>
        internal AbstractEntityPersister EntityPersister { get { return (AbstractEntityPersister)MetaData; } }

        internal TableInfoBase(Guid guid, NHibernate.Metadata.IClassMetadata metaData, Type contextType, Type contextEntityType, string tableAlias = null) {
            _guid = guid;
            MetaData = metaData;
            ContextType = contextType;
            ContextEntityType = contextEntityType;
            Alias = tableAlias;
        }
    }

    /// <summary>
    /// Adds the stereotype revision that gives context to the revision table.
    /// </summary>
    class RevisionTableInfo : TableInfoBase {
        internal IStereoTypeRevision ContexStereoType { get; set; }

        internal RevisionTableInfo(Guid guid, NHibernate.Metadata.IClassMetadata metaData, Type contextType, Type contextEntityType, IStereoTypeRevision contexStereoType, string tableAlias = null)
            : base(guid, metaData, contextType, contextEntityType, tableAlias) {
            ContexStereoType = contexStereoType;
        }
    }

    /// <summary>
    /// Base for revision properties; QueryProperty is null when the info was built from a bare
    /// property name.
    /// </summary>
    abstract class RevisionQueryPropertyInfo : QueryPropertyInfoBase<RevisionTableInfo> {
        readonly QueryPropertyRevision _queryProperty;
        internal QueryPropertyRevision QueryProperty { get { return _queryProperty; } }

        protected RevisionQueryPropertyInfo(RevisionTableInfo tableInfo, QueryPropertyRevision queryProperty)
            : base(tableInfo, queryProperty.Name) {
            _queryProperty = queryProperty;
        }

        protected RevisionQueryPropertyInfo(RevisionTableInfo tableInfo, string propertyName)
            : base(tableInfo, propertyName) {
            _queryProperty = null;
        }
        /// <summary>
        /// Guid.Empty marks infos that have no backing QueryPropertyRevision.
        /// </summary>
        internal override Guid QueryPropertyUuid { get { return _queryProperty == null ? Guid.Empty : _queryProperty.Uuid; } }
    }
    
    /// <summary>
    /// Built-in revision column whose SQL select fragment and column alias are supplied by the
    /// caller.
    /// </summary>
    class RevisionBuildInPropertyInfo : RevisionQueryPropertyInfo {
        internal RevisionBuildInPropertyInfo(RevisionTableInfo tableInfo, QueryPropertyRevision queryProperty, string selectFragment, string columnAlias, bool isReadOnly)
            : base(tableInfo, queryProperty) {
            ColumnAlias = columnAlias;
            SelectFragment = selectFragment;
            IsReadOnly = isReadOnly;

            // For wrapper contexts the property is looked up on the entity type named by the
            // wrapper's revision attribute, not on the wrapper. A wrapper without that attribute
            // throws, with a message built as "_MESSAGE_|key|type|property".
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(tableInfo.ContextType)) {
                DomainEntityWrapperRevisionAttribute domainEntityWrapperRevisionAttribute = DomainEntityWrapperRevisionAttribute.GetFromType(tableInfo.ContextType);
                if (domainEntityWrapperRevisionAttribute == null) {
                    throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_RevisionPropertiesAreNotSupported|{0}|{1}", tableInfo.ContextType.FullName, queryProperty.Name));
                }
                PropertyInfo = domainEntityWrapperRevisionAttribute.EntityType.GetProperty(queryProperty.Name);
            }
            else {
                PropertyInfo = tableInfo.ContextType.GetProperty(queryProperty.Name);
            }

            // Must run after PropertyInfo is assigned, because Init reads its type.
            Init();
        }


        /// <summary>
        /// Only a property whose type is itself an enum gets EnumValues; a nullable enum's type is
        /// Nullable&lt;T&gt;, whose IsEnum is false.
        /// </summary>
        void Init() {
            if (PropertyInfo.PropertyType.IsEnum) {
                EnumValues = EnumUtils.EnumToDictionary(PropertyInfo.PropertyType);
            }
        }

        internal PropertyInfo PropertyInfo { get; private set; }
        internal string ColumnAlias { get; private set; }
        internal string SelectFragment { get; private set; }
        internal bool IsReadOnly { get; private set; }

        /// <summary>
        /// A related unit type forces Number whatever the CLR type is; otherwise the kind is
        /// derived from the reflected property.
        /// </summary>
        internal override PropertyTypeKind PropertyTypeKind {
            get {
                if (RelatedUnitType != null) { return PropertyTypeKind.Number; }

                return PropertyTypeKindUtils.GetPropertyTypeKind(PropertyInfo);
            }
        }
        /// <summary>
        /// Recomputed from the attribute on every access instead of being cached.
        /// </summary>
        internal override LargeTextFormat LargeTextFormat { get { return GetLargeTextFormat(PropertyInfo); } }
        internal override bool IsUtc { get { return GetTimeFormatKind(PropertyInfo) == TimeFormatKind.UTC; } }
        /// <summary>
        /// Set after construction, so PropertyTypeKind can change from one read to the next.
        /// </summary>
        internal Type RelatedUnitType { get; set; }
    }

    /// <summary>
    /// Built-in state column that also carries the state's Position, so results can be ordered by
    /// position.
    /// </summary>
    class RevisionBuildInStatePropertyInfo : RevisionBuildInPropertyInfo {
        private const string POSITION_PROPERTY_NAME = "Position";

        internal RevisionBuildInStatePropertyInfo(RevisionTableInfo tableInfo, RevisionTableInfo contextElementTableInfo, QueryPropertyRevision queryProperty, string selectFragment, string columnAlias, bool isReadOnly)
            : base(tableInfo, queryProperty, selectFragment, columnAlias, isReadOnly) {
            // The persister gives the number of the table that holds Position, its first column
            // name and that table's alias, joined as "alias.column". When Position sits on a
            // joined subclass table, that alias can differ from the root alias.
            int positionTableNumber = TableInfo.EntityPersister.GetSubclassPropertyTableNumber(POSITION_PROPERTY_NAME);
            // FirstOrDefault yields null when no column is mapped, and string.Format renders null
            // as an empty string.
            string positionColumnName = TableInfo.EntityPersister.TryGetPropertyColumnNames(POSITION_PROPERTY_NAME).FirstOrDefault();
            string positionTableAlias = TableInfo.EntityPersister.GenerateTableAlias(TableInfo.Alias, positionTableNumber);
            PositionSelectFragment = string.Format("{0}.{1}", positionTableAlias, positionColumnName);
            // The column alias is computed against the root table alias, which is how NHibernate
            // aliases subclass columns.
            PositionColumnAlias = TableInfo.EntityPersister.GetSubclassPropertyColumnAliases(POSITION_PROPERTY_NAME, TableInfo.Alias).FirstOrDefault();
            ContextElementTableInfo = contextElementTableInfo;
        }

        internal string PositionSelectFragment { get; private set; }
        internal string PositionColumnAlias { get; private set; }
        internal RevisionTableInfo ContextElementTableInfo { get; private set; }

        /// <summary>
        /// Always StateWithPosition, which replaces the base class's RelatedUnitType check.
        /// </summary>
        internal override PropertyTypeKind PropertyTypeKind { get { return PropertyTypeKind.StateWithPosition; } }
    }

    /// <summary>
    /// Calculated revision property. The enum values, read-only flag and UTC flag are copied once
    /// at construction, while PropertyTypeKind is read from the calculated property on each access.
    /// </summary>
    class RevisionCalculatedPropertyInfo : RevisionQueryPropertyInfo
    {
        public RevisionCalculatedPropertyInfo(RevisionTableInfo tableInfo, QueryPropertyRevision queryProperty, ICalculatedQueryProperty calculatedQueryProperty)
            : base(tableInfo, queryProperty)
        {
            CalculatedQueryProperty = calculatedQueryProperty;
            EnumValues = calculatedQueryProperty.EnumValues;
            IsReadOnly = calculatedQueryProperty.IsReadonly;
            IsUtcTime = calculatedQueryProperty.IsUtcTime;
        }

        /// <summary>
        /// With no QueryPropertyRevision, QueryPropertyUuid reports Guid.Empty.
        /// </summary>
        public RevisionCalculatedPropertyInfo(RevisionTableInfo tableInfo, ICalculatedQueryProperty calculatedQueryProperty)
            : base(tableInfo, calculatedQueryProperty.PropertyName)
        {
            CalculatedQueryProperty = calculatedQueryProperty;
            EnumValues = calculatedQueryProperty.EnumValues;
            IsReadOnly = calculatedQueryProperty.IsReadonly;
            IsUtcTime = calculatedQueryProperty.IsUtcTime;
        }

        public ICalculatedQueryProperty CalculatedQueryProperty { get; private set; }

        internal bool IsReadOnly { get; private set; }
        internal bool IsUtcTime { get; private set; }
        internal override bool IsUtc { get { return IsUtcTime; } }

        internal override PropertyTypeKind PropertyTypeKind
        {
            get
            {
                return CalculatedQueryProperty.PropertyTypeKind;
            }
        }
    }

    /// <summary>
    /// Revision property of a domain entity whose values are kept in a typed value column chosen by
    /// Init.
    /// </summary>
    class RevisionDomainEntityPropertyInfo : RevisionQueryPropertyInfo {
        internal RevisionDomainEntityPropertyInfo(RevisionTableInfo tableInfo, QueryPropertyRevision queryProperty, bool isReadOnly)
            : base(tableInfo, queryProperty) {
            IsReadOnly = isReadOnly;

            // Unlike the built-in variant, there is no redirection for wrappers: the property must
            // exist on ContextType itself, or a PropertyNotFoundOnType message is thrown.
            PropertyInfo = tableInfo.ContextType.GetProperty(queryProperty.Name);

            if (PropertyInfo == null) {
                throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_PropertyNotFoundOnType|{0}|{1}", queryProperty.Name, tableInfo.ContextType.FullName));
            }

            Init();
        }

        /// <summary>
        /// Takes an already resolved PropertyInfo, so no lookup can fail here; QueryProperty stays
        /// null.
        /// </summary>
        internal RevisionDomainEntityPropertyInfo(RevisionTableInfo tableInfo, PropertyInfo propertyInfo, bool isReadOnly)
            : base(tableInfo, propertyInfo.Name) {
            PropertyInfo = propertyInfo;
            IsReadOnly = isReadOnly;

            Init();
        }

        /// <summary>
        /// Picks the value column from the CLR type, checked in order: bool, long, double, string,
        /// image byte array, DateTime; any other type throws.
        /// </summary>
        private void Init() {
            var propertyType = PropertyInfo.PropertyType;
            // typeof(T?).IsAssignableFrom(typeof(T)) is true, so both the plain and the nullable
            // form match. Narrower types do not: an int property matches none of the checks and
            // throws.
            if (typeof(bool).IsAssignableFrom(propertyType) || typeof(bool?).IsAssignableFrom(propertyType))
            {
                ValueColumnName = "ValueAsBool";
            }
            else if (typeof(long).IsAssignableFrom(propertyType) || typeof(long?).IsAssignableFrom(propertyType))
            {
                ValueColumnName = "ValueAsLong";
            }
            else if (typeof(double).IsAssignableFrom(propertyType) || typeof(double?).IsAssignableFrom(propertyType))
            {
                ValueColumnName = "ValueAsDouble";
            }
            else if (typeof(string).IsAssignableFrom(propertyType))
            {
                // LargeTextFormat is the override below, read from the property's attribute. RTF
                // text uses the RTF column only for the two context entity types named below;
                // every other context falls back to the string column.
                if (LargeTextFormat == LargeTextFormat.RTF)
                { //check for large text colums
                    // The match is on the context entity type's simple name, so the namespace is
                    // ignored.
                    switch (TableInfo.ContextEntityType.Name)
                    {
                        case "IDomainElement":
                        case "IDomainDependency":
                            ValueColumnName = "ValueAsRtf";
                            break;
                        default:
                            ValueColumnName = "ValueAsString";
                            break;
                    }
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
            else if (typeof(DateTime).IsAssignableFrom(propertyType) || typeof(DateTime?).IsAssignableFrom(propertyType))
            {
                ValueColumnName = "ValueAsDateTime";
            }
            else
            {
                // The message carries the type name and then the property name, in the same
                // "_MESSAGE_|key|arg|arg" shape as the other errors.
                throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_PropertyTypeNotSupportedInGrid|{0}|{1}", propertyType.Name, PropertyInfo.Name));
            }

            if (PropertyInfo.PropertyType.IsEnum) {
                EnumValues = EnumUtils.EnumToDictionary(PropertyInfo.PropertyType);
            }
        }

        internal bool IsReadOnly { get; private set; }
        internal PropertyInfo PropertyInfo { get; private set; }
        /// <summary>
        /// Still settable after Init, so a caller can override the chosen column.
        /// </summary>
        internal string ValueColumnName { get; set; }

        /// <summary>
        /// Same rule as the built-in revision property: a related unit type reports Number.
        /// </summary>
        internal override PropertyTypeKind PropertyTypeKind {
            get {
                if (RelatedUnitType != null) { return PropertyTypeKind.Number; }

                return PropertyTypeKindUtils.GetPropertyTypeKind(PropertyInfo);
            }
        }
        internal override LargeTextFormat LargeTextFormat { get { return GetLargeTextFormat(PropertyInfo); } }
        internal Type RelatedUnitType { get; set; }
    }

    /// <summary>
    /// Non-revision counterpart of the calculated revision property. It also copies
    /// IsRevisionContext and RelatedUnitType, but RelatedUnitType does not change PropertyTypeKind
    /// here, since the kind always comes from the calculated property.
    /// </summary>
    class CalculatedPropertyInfo : QueryPropertyInfo
    {
        public CalculatedPropertyInfo(TableInfo tableInfo, QueryProperty queryProperty, ICalculatedQueryProperty calculatedQueryProperty)
            : base(tableInfo, queryProperty)
        {
            CalculatedQueryProperty = calculatedQueryProperty;
            EnumValues = calculatedQueryProperty.EnumValues;
            IsReadOnly = calculatedQueryProperty.IsReadonly;
            IsRevisionContext = calculatedQueryProperty.IsRevisionContext;
            IsUtcTime = calculatedQueryProperty.IsUtcTime;
            RelatedUnitType = calculatedQueryProperty.RelatedUnitType;
        }

        /// <summary>
        /// Takes its name from the calculated property, because no QueryProperty is given.
        /// </summary>
        public CalculatedPropertyInfo(TableInfo tableInfo, ICalculatedQueryProperty calculatedQueryProperty)
            : base(tableInfo, calculatedQueryProperty.PropertyName)
        {
            CalculatedQueryProperty = calculatedQueryProperty;
            EnumValues = calculatedQueryProperty.EnumValues;
            IsReadOnly = calculatedQueryProperty.IsReadonly;
            IsRevisionContext = calculatedQueryProperty.IsRevisionContext;
            IsUtcTime = calculatedQueryProperty.IsUtcTime;
            RelatedUnitType = calculatedQueryProperty.RelatedUnitType;
        }

        public ICalculatedQueryProperty CalculatedQueryProperty { get; private set; }

        internal bool IsReadOnly { get; private set; }
        internal bool IsRevisionContext { get; private set; }
        internal bool IsUtcTime { get; private set; }
        /// <summary>
        /// Reports the flag copied at construction, not a value read from an attribute.
        /// </summary>
        internal override bool IsUtc { get { return IsUtcTime; } }

        internal override PropertyTypeKind PropertyTypeKind
        {
            get
            {
                return CalculatedQueryProperty.PropertyTypeKind;
            }
        }

        internal Type RelatedUnitType { get; set; }
    }


    /// <summary>
    /// Non-revision version of the state column, with the same Position fragment and alias
    /// derivation on a TableInfo.
    /// </summary>
    class BuildInStatePropertyInfo : BuildInPropertyInfo {
        private const string POSITION_PROPERTY_NAME = "Position";
        internal BuildInStatePropertyInfo(TableInfo tableInfo, TableInfo contextElementTableInfo, QueryProperty queryProperty, string selectFragment, string columnAlias, bool isReadOnly)
            : base(tableInfo, queryProperty, selectFragment, columnAlias, isReadOnly) {
            // Runs after the base constructor has set TableInfo, which the persister calls need.
            int positionTableNumber = TableInfo.EntityPersister.GetSubclassPropertyTableNumber(POSITION_PROPERTY_NAME);
            string positionColumnName = TableInfo.EntityPersister.TryGetPropertyColumnNames(POSITION_PROPERTY_NAME).FirstOrDefault();
            string positionTableAlias = TableInfo.EntityPersister.GenerateTableAlias(TableInfo.Alias, positionTableNumber);
            PositionSelectFragment = string.Format("{0}.{1}", positionTableAlias, positionColumnName);
            PositionColumnAlias = TableInfo.EntityPersister.GetSubclassPropertyColumnAliases(POSITION_PROPERTY_NAME, TableInfo.Alias).FirstOrDefault();
            ContextElementTableInfo = contextElementTableInfo;
        }

        internal string PositionSelectFragment { get; private set; }
        internal string PositionColumnAlias { get; private set; }
        internal TableInfo ContextElementTableInfo { get; private set; }

        /// <summary>
        /// Always StateWithPosition, so the position fragment is included whenever this column is
        /// used.
        /// </summary>
        internal override PropertyTypeKind PropertyTypeKind { get { return PropertyTypeKind.StateWithPosition; } }
    }
}
