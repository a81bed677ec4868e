/*
 * Builds, once per process, a static map from entity and entity wrapper full type names to
 * EntityTypeInfo. Each info merges reflected public properties, NHibernate mapping metadata and
 * getter-style extension methods. The static constructor opens a RiaSession and reads the factory
 * metadata of every known non-revision entity into _nhPropertiesByEntityName. It then registers
 * entity types, and only afterwards wrapper types, because each wrapper is resolved through the
 * already registered info of its wrapped entity. Callers read the filled map through
 * TryGetEntityTypeInfo and GetEntityTypeInfos.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Engine;
using NHibernate.Persister.Entity;
using NHibernate.Type;
using SessionInfo = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using log4net;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices
{
    public static class EntityTypeCache
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(EntityTypeCache));
        /// <summary>
        /// Keyed by Type.FullName of either an entity or a wrapper; a wrapper is added under its
        /// own name after its wrapped entity.
        /// </summary>
        private static readonly ConcurrentDictionary<string, EntityTypeInfo> _entityTypeInfoByFullTypeName = new ConcurrentDictionary<string, EntityTypeInfo>();
        /// <summary>
        /// For each entity full name, holds the NHibernate property metadata keyed by mapped
        /// property name; it is filled for all filtered entity types before any EntityTypeInfo is
        /// built.
        /// </summary>
        private static readonly ConcurrentDictionary<string, IDictionary<string, MetadataProperty>>
            _nhPropertiesByEntityName = new ConcurrentDictionary<string, IDictionary<string, MetadataProperty>>();
        private const char ColumnOpeningBracket = '[';
        private const char ColumnClosingBracket = ']';
        /// <summary>
        /// Strips a trailing ID from a foreign-key column name so it matches the mapped property
        /// name, e.g. ParentID becomes Parent.
        /// </summary>
        private const string ForeignKeyColumnSuffixRegexPattern = @"(ID)$";

        static EntityTypeCache()
        {
            try
            {
                // Failures are logged and swallowed, so after an exception the maps stay empty or
                // partly filled and lookups return false.
                Init();
            }
            catch (Exception ex)
            {
                // do not rethrow exception, because this cache is lazy initialized,
                // so it's better to have the app up and running without this cache
                // and/or expose the error in some other way
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Calling it runs the static constructor if that has not run yet, so callers can pay the
        /// initialization cost at a moment they choose.
        /// </summary>
        public static void ForceInitialize()
        {
            // just calling an empty method to initialize the static class
        }

        private static void Init()
        {
            Stopwatch sw = Stopwatch.StartNew();
            // The session serves only to reach the NHibernate session factory and is disposed once
            // the metadata has been read.
            using (RiaSession session = new RiaSession(new Ixtevo.RiaFramework.RiaViewData.SessionInfo()))
            {
                InternalInit(session);
            }

            sw.Stop();
        }

        private static void InternalInit(RiaSession session)
        {
            ISessionFactoryImplementor sessionFactory = session.GetNHibernateSession().SessionFactory as ISessionFactoryImplementor;

            // Holds extension methods grouped by the full name of the type they extend; the same
            // map is used for entities and wrappers.
            IDictionary<string, List<MethodInfo>> knownExtensions = EntityService.GetKnownEntityWrapperExtensions();

            // Entities must go first, because ProcessKnownEntityWrapperTypes skips any wrapper
            // whose wrapped entity is not yet in _entityTypeInfoByFullTypeName.
            ProcessKnownEntityTypes(sessionFactory, knownExtensions);
            ProcessKnownEntityWrapperTypes(sessionFactory, knownExtensions);
        }

        private static void ProcessKnownEntityTypes(ISessionFactoryImplementor sessionFactoryImplementor,
            IDictionary<string, List<MethodInfo>> knownExtensions)
        {
            // Shared across all entity types of this run and keyed by declaring type and property
            // name, so a property inherited from a common base class gets one
            // EntityTypePropertyInfo that every subclass reuses.
            IDictionary<string, EntityTypePropertyInfo> propertiesByDeclaringType = new Dictionary<string, EntityTypePropertyInfo>();
            IList<Type> knownEntityTypes = GetFilteredKnownEntityTypes();

            // this will store the properties/strong-typed tables of all the entities in _nhPropertiesByEntityName
            InitNHibernateEntities(sessionFactoryImplementor, knownEntityTypes);

            foreach (Type knownEntityType in knownEntityTypes)
            {
                EntityTypeInfo entityTypeInfo;
                // An entity is registered only if its info can be built and its metadata entry
                // exists; that entry exists for every filtered type, even as an empty dictionary
                // when there is no AbstractEntityPersister.
                if (EntityTypeInfo.TryInitEntityTypeInfo(knownEntityType, out entityTypeInfo) &&
                    _nhPropertiesByEntityName.TryGetValue(knownEntityType.FullName, out IDictionary<string, MetadataProperty> nhPropertiesOfEntity))
                {
                    _entityTypeInfoByFullTypeName[knownEntityType.FullName] = entityTypeInfo;
                    // Real properties are added before extension methods, so a later extension
                    // getter whose derived name matches a real property is skipped.
                    ProcessEntityProperties(knownEntityType, entityTypeInfo, propertiesByDeclaringType);
                    ProcessExtensionMethods(knownEntityType, entityTypeInfo, knownExtensions, nhPropertiesOfEntity);
                }
            }
        }

        private static IList<Type> GetFilteredKnownEntityTypes()
        {
            // Types for which RevisionedEntityTypeAttribute.GetFromType returns non-null are
            // dropped, so revision entities get neither NHibernate metadata nor an EntityTypeInfo.
            return EntityService.GetKnownEntityTypes()
                .Where(t => RevisionedEntityTypeAttribute.GetFromType(t) == null) // Do NOT process revision entities
                .ToList();
        }

        private static void InitNHibernateEntities(ISessionFactoryImplementor sessionFactoryImplementor, IList<Type> filteredEntityTypes)
        {
            foreach (Type entityType in filteredEntityTypes)
            {
                _nhPropertiesByEntityName[entityType.FullName] = GetNHibernateEntityPropertyInfos(sessionFactoryImplementor, entityType);
            }

            // This pass runs only after every entity's metadata is stored, because a collection's
            // nullability is read from the entity on the other side of the association, which may
            // come later in the list.
            foreach (var entityAndProperties in _nhPropertiesByEntityName)
            {
                foreach (var property in entityAndProperties.Value)
                {
                    if (property.Value.CollectionType != null)
                    {
                        UpdateCollectionColumnNullability(property.Value, sessionFactoryImplementor);
                    }
                }
            }
        }

        private static void ProcessKnownEntityWrapperTypes(NHibernate.ISessionFactory factory,
            IDictionary<string, List<MethodInfo>> knownExtensions)
        {
            foreach (Type knownEntityOrWrapperType in EntityService.GetKnownEntityWrapperTypes())
            {
                // Wrapper revisions are skipped, matching the exclusion of revision entities
                // above.
                if (typeof(AbstractDomainEntityWrapperRevision).IsAssignableFrom(knownEntityOrWrapperType))
                {
                    // skip (AbstractDomainEntityWrapperRevision)
                    continue;
                }

                var attr = RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute.GetFromType(knownEntityOrWrapperType);
                // A wrapper without the attribute, or without a wrapped entity type, cannot be
                // tied to NHibernate metadata and is skipped.
                if (attr?.EntityType == null)
                {
                    continue;
                }

                EntityTypeInfo knownEntityTypeInfo;
                IDictionary<string, MetadataProperty> nhPropertiesOfEntity;
                // Both lookups use the wrapped entity's full name, so a wrapper of a filtered-out
                // or uninitialized entity is skipped.
                if (!_entityTypeInfoByFullTypeName.TryGetValue(attr.EntityType.FullName, out knownEntityTypeInfo) ||
                    !_nhPropertiesByEntityName.TryGetValue(attr.EntityType.FullName, out nhPropertiesOfEntity))
                {
                    continue;
                }

                EntityTypeInfo wrapperTypeInfo;
                if (!EntityTypeInfo.TryInitEntityWrapperTypeInfo(knownEntityOrWrapperType, knownEntityTypeInfo.ContextEntityOrWrapperType, out wrapperTypeInfo))
                {
                    continue;
                }

                _entityTypeInfoByFullTypeName[knownEntityOrWrapperType.FullName] = wrapperTypeInfo;
                // Unlike entity properties, wrapper properties are not shared between types and
                // get NHibernate metadata only through a Subsets attribute.
                ProcessWrapperProperties(knownEntityOrWrapperType, wrapperTypeInfo, nhPropertiesOfEntity);
                // Extension methods are added to the wrapper's info, and the wrapper's context
                // types decide which extensions are found.
                ProcessExtensionMethods(knownEntityOrWrapperType, wrapperTypeInfo, knownExtensions, nhPropertiesOfEntity);
            }
        }

        private static void ProcessEntityProperties(Type knownEntityType, EntityTypeInfo entityTypeInfo,
            IDictionary<string, EntityTypePropertyInfo> propertiesByDeclaringType)
        {
            _nhPropertiesByEntityName.TryGetValue(knownEntityType.FullName, out IDictionary<string, MetadataProperty> nhPropertiesOfEntity);

            foreach (PropertyInfo propertyInfo in knownEntityType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Keying by declaring type rather than by knownEntityType is what makes reuse
                // possible: for B : A, a property Name declared on A gets the key A|Name on both A
                // and B. A reused instance keeps the metadata it received when it was first
                // created.
                string properyInfoKey = $"{propertyInfo.DeclaringType.FullName}|{propertyInfo.Name}";
                EntityTypePropertyInfo entityTypePropertyInfo;
                if (propertiesByDeclaringType.TryGetValue(properyInfoKey, out entityTypePropertyInfo))
                {
                    entityTypeInfo.AddProperty(entityTypePropertyInfo);
                }
                else if (EntityTypePropertyInfo.TryInit(propertyInfo, out entityTypePropertyInfo))
                {
                    // A property with a Subsets attribute takes its NHibernate metadata from the
                    // property it names rather than from its own name.
                    string propertyName = entityTypePropertyInfo.HasSubsetsAttribute
                        ? entityTypePropertyInfo.SubsetsPropertyName
                        : entityTypePropertyInfo.Name;

                    // nhPropertiesOfEntity is null only if the lookup above failed; a property
                    // with no mapped counterpart is added without metadata.
                    if (nhPropertiesOfEntity != null && nhPropertiesOfEntity.TryGetValue(propertyName, out MetadataProperty metadataProperty))
                    {
                        SetPropertyMetaInformation(entityTypePropertyInfo, metadataProperty);
                    }

                    entityTypeInfo.AddProperty(entityTypePropertyInfo);
                    propertiesByDeclaringType[properyInfoKey] = entityTypePropertyInfo;
                }
            }
        }

        private static void ProcessWrapperProperties(Type knownEntityOrWrapperType, EntityTypeInfo entityTypeInfo, IDictionary<string, MetadataProperty> nhPropertiesOfEntity)
        {
            foreach (PropertyInfo propertyInfo in knownEntityOrWrapperType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                EntityTypePropertyInfo entityTypePropertyInfo;
                if (!EntityTypePropertyInfo.TryInit(propertyInfo, out entityTypePropertyInfo))
                {
                    continue;
                }

                MetadataProperty metadataProperty;
                // Metadata comes only through SubsetsPropertyName, so a wrapper property whose own
                // name matches a mapped property gets none.
                if (entityTypePropertyInfo.HasSubsetsAttribute && nhPropertiesOfEntity.TryGetValue(entityTypePropertyInfo.SubsetsPropertyName, out metadataProperty))
                {
                    SetPropertyMetaInformation(entityTypePropertyInfo, metadataProperty);
                }

                entityTypeInfo.AddProperty(entityTypePropertyInfo);
            }
        }

        public static bool TryGetEntityTypeInfo(string entityOrWrapperFullName, out EntityTypeInfo entityTypeInfo)
        {
            // Accepts an entity or a wrapper full name; it returns false for revision types, for
            // unknown types, and for anything missed when initialization failed.
            return _entityTypeInfoByFullTypeName.TryGetValue(entityOrWrapperFullName, out entityTypeInfo);
        }

        public static IList<EntityTypeInfo> GetEntityTypeInfos()
        {
            // Returns a new list, so later changes to the map do not show up in it.
            return _entityTypeInfoByFullTypeName.Values.ToList();
        }

        private static IDictionary<string, MetadataProperty> GetNHibernateEntityPropertyInfos(
            ISessionFactoryImplementor sessionFactoryImplementor,
            Type entityType
            )
        {
            IDictionary<string, MetadataProperty> results = new Dictionary<string, MetadataProperty>();
            // A type without class metadata, or with a persister of another kind, gets an empty
            // dictionary rather than being left out.
            if (!(sessionFactoryImplementor.GetClassMetadata(entityType) is AbstractEntityPersister persister))
            {
                return results;
            }

            NHibernate.Type.IType[] types = persister.PropertyTypes;
            string[] names = persister.PropertyNames;
            // PropertyTypes, PropertyNames and PropertyNullability are parallel arrays, so index i
            // describes one mapped property.
            bool[] nullabilities = persister.PropertyNullability;

            for (int i = 0; i < names.Length; ++i)
            {
                string propName = names[i];
                results[propName] = new MetadataProperty(propName, nullabilities[i], types[i]);
            }

            return results;
        }

        private static void UpdateCollectionColumnNullability(MetadataProperty property, ISessionFactoryImplementor sessionFactoryImplementor)
        {
            // This is the name of the entity that holds the collection's rows, and it is used as
            // the key into _nhPropertiesByEntityName.
            string referencingEntityType = property.CollectionType.GetAssociatedEntityName(sessionFactoryImplementor);

            if (!_nhPropertiesByEntityName.TryGetValue(referencingEntityType, out var nhPropertiesOfEntity))
            {
                //Reference in an UnknownEntityType which is not in the known types list.
                return;
            }

            string[] foreignKeys = property.CollectionType.GetReferencedColumns(sessionFactoryImplementor);
            // Composite or missing keys leave the collection's nullability as NHibernate reported
            // it.
            if (foreignKeys.Length != 1)
            {
                return;
            }

            // The collection counts as nullable exactly when the foreign-key property on the
            // referencing entity is nullable.
            property.IsNullable = IsColumnNullable(referencingEntityType, foreignKeys[0]);
        }

        private static bool IsColumnNullable(string entityType, string propertyForeignKey)
        {
            if (!_nhPropertiesByEntityName.TryGetValue(entityType, out var nhPropertiesOfEntity))
            {
                return false;
            }

            // Example: column [OwnerID] is trimmed to OwnerID, then the regex removes the trailing
            // ID to give Owner, which is looked up as a mapped property name. A column not ending
            // in ID is looked up unchanged.
            var propertyName = propertyForeignKey.Trim(ColumnOpeningBracket, ColumnClosingBracket);
            propertyName = Regex.Replace(propertyName, ForeignKeyColumnSuffixRegexPattern, string.Empty);

            // A property that is not found counts as not nullable.
            return nhPropertiesOfEntity.TryGetValue(propertyName, out var property) && property.IsNullable;
        }

        private static void ProcessExtensionMethods(Type knownEntityOrWrapperType, EntityTypeInfo entityTypeInfo,
            IDictionary<string, List<MethodInfo>> knownExtensions, IDictionary<string, MetadataProperty> nhPropertiesOfEntity)
        {
            // Each context type name is looked up separately, so an entity collects the extensions
            // defined for itself and for each of its base classes.
            foreach (string knownExtensionContextType in GetValidExtensionContextTypes(knownEntityOrWrapperType))
            {
                List<MethodInfo> extensionMethods;
                if (!knownExtensions.TryGetValue(knownExtensionContextType, out extensionMethods) ||
                    extensionMethods.Count == 0)
                {
                    continue;
                }

                CollectWrapperOrEntityExtensions(entityTypeInfo, extensionMethods, nhPropertiesOfEntity);
            }
        }

        private static void CollectWrapperOrEntityExtensions(EntityTypeInfo entityTypeInfo, List<MethodInfo> methodInfos, IDictionary<string, MetadataProperty> nhPropertiesOfEntity)
        {
            foreach (MethodInfo getterMethodInfo in methodInfos)
            {
                // Only methods whose names start with Get become properties; the rest of the name,
                // trimmed, is the property name, e.g. GetOwnerName gives OwnerName.
                if (!getterMethodInfo.Name.StartsWith("Get"))
                {
                    // skip methods that may be only ExpandItem..whatever
                    continue;
                }

                string propertyName = getterMethodInfo.Name.Substring("Get".Length).Trim();
                EntityTypePropertyInfo entityTypePropertyInfo;
                // If several context types define the same getter, the first one processed wins,
                // because later ones find the property already present.
                if (entityTypeInfo.TryGetPropertyInfo(propertyName, out _))
                {
                    // skip already added property, as it corresponds to an actual entity field
                }
                else if (EntityTypePropertyInfo.TryInit(
                    getterMethodInfo,
                    entityTypeInfo.ContextEntityOrWrapperName,
                    propertyName,
                    out entityTypePropertyInfo))
                {
                    if (entityTypePropertyInfo.HasSubsetsAttribute &&
                        nhPropertiesOfEntity.TryGetValue(entityTypePropertyInfo.SubsetsPropertyName, out MetadataProperty metadataProperty))
                    {
                        SetPropertyMetaInformation(entityTypePropertyInfo, metadataProperty);
                    }

                    entityTypeInfo.AddProperty(entityTypePropertyInfo);
                }
            }
        }

        // for wrappers, only the wrapper type itself is a valid extension context,
        // while for entities their base types are valid as well
        private static HashSet<string> GetValidExtensionContextTypes(Type contextType)
        {
            HashSet<string> validTypes = new HashSet<string>();
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                validTypes.Add(contextType.FullName);
                return validTypes;
            }

            validTypes.Add(contextType.FullName);
            // For C : B : A the set is C, B and A; object and interfaces are not included.
            for (Type baseType = contextType.BaseType; baseType != null && baseType != typeof(object); baseType = baseType.BaseType)
            {
                validTypes.Add(baseType.FullName);
            }

            return validTypes;
        }


        private static void SetPropertyMetaInformation(EntityTypePropertyInfo propertyInfo,
            MetadataProperty nhProperty)
        {
            // A null metadata entry leaves the property's flags unchanged.
            if (nhProperty == null)
            {
                return;
            }

            propertyInfo.IsNullableProperty = nhProperty.IsNullable;
            propertyInfo.IsMappingPersistentCollection = nhProperty.IsCollection;
        }
    }
}
