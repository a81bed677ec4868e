/*
 * Describes one member of an entity type for the metamodel: either a property, or a method whose
 * return type is a single-argument generic. TryInit inspects the member's type and decides whether
 * it is a collection, a reference to an entity or wrapper, or a simple value. For references and
 * collections it then reads any SubsetsAttribute to fill the Subsets fields. The resulting
 * IsReferenceProperty and IsCollectionProperty flags are what EntityTypeInfo.AddProperty uses to
 * file the member.
 */
using System;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.Enums;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.Extensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices
{
    public class EntityTypePropertyInfo
    {
        private EntityTypePropertyInfo(PropertyInfo propertyInfo)
        {
            ContextPropertyOrMethod = propertyInfo;
            ContextProperty = propertyInfo;

            // The key is the declaring type's full name, a bar, and the property name, e.g.
            // "Ns.Requirement|Owner". An inherited property is keyed by the class that declares
            // it, not by the subtype.
            MetamodelLocalizationKey = propertyInfo.DeclaringType.FullName + "|" + propertyInfo.Name;
            Name = propertyInfo.Name;

            SubsetsPropertyKind = SubsetsPropertyKind.None;
            SubsetsPropertyName = null;
            SubsetsSubTypeName = null;
        }

        /// <summary>
        /// The key here is built from the passed contextTypeFullName and methodName, not from the
        /// method's own declaring type or name, so the caller controls both parts.
        /// </summary>
        private EntityTypePropertyInfo(MethodInfo methodInfo, string contextTypeFullName, string methodName)
        {
            ContextPropertyOrMethod = methodInfo;
            ContextMethod = methodInfo;

            MetamodelLocalizationKey = contextTypeFullName + "|" + methodName;
            Name = methodName;

            SubsetsPropertyKind = SubsetsPropertyKind.None;
            SubsetsPropertyName = null;
            SubsetsSubTypeName = null;
        }

        public MemberInfo ContextPropertyOrMethod { get; }
        public PropertyInfo ContextProperty { get; }
        public MethodInfo ContextMethod { get; }

        /// <summary>
        /// For a collection this is the element type, not the collection type. It is set only by
        /// InitTypeInfo.
        /// </summary>
        public Type ContextType { get; private set; }

        public bool HasSubsetsAttribute => SubsetsPropertyKind != SubsetsPropertyKind.None;

        /// <summary>
        /// These flags have public setters. Within this class, only IsCollectionProperty and
        /// IsReferenceProperty are set, by InitTypeInfo's helpers.
        /// </summary>
        public bool IsCollectionProperty { get; set; }

        public bool IsMappingPersistentCollection { get; set; }

        public bool IsNullableProperty { get; set; }

        public bool IsReferenceProperty { get; set; }

        public string MetamodelLocalizationKey { get; }

        public string Name { get; }

        public SubsetsPropertyKind SubsetsPropertyKind { get; private set; }

        public string SubsetsPropertyName { get; private set; }

        public string SubsetsSubTypeName { get; private set; }

        public bool SubsetsClientElement => SubsetsPropertyKind == SubsetsPropertyKind.ClientElement;

        public bool SubsetsClients => SubsetsPropertyKind == SubsetsPropertyKind.Clients;

        public bool SubsetsServerElement => SubsetsPropertyKind == SubsetsPropertyKind.ServerElement;

        public bool SubsetsServers => SubsetsPropertyKind == SubsetsPropertyKind.Servers;

        public bool SubsetsOwnedElements => SubsetsPropertyKind.SubsetsOwnedElements();

        public bool SubsetsOwner => SubsetsPropertyKind.SubsetsOwner();

        /// <summary>
        /// A single-argument generic property is accepted only when its argument is an entity or
        /// wrapper. Dictionary&lt;string, X&gt; fails on the argument count, and int? fails because
        /// int is neither. Non-generic properties are always accepted.
        /// </summary>
        public static bool TryInit(PropertyInfo propertyInfo,out EntityTypePropertyInfo entityTypePropertyInfo)
        {
            entityTypePropertyInfo = null;
            var type = propertyInfo.PropertyType;
            var isGeneric = type.IsGenericType;
            if (isGeneric)
            {
                var genericArguments = type.GetGenericArguments();
                if (genericArguments.Length != 1)
                {
                    return false;
                }
                type = genericArguments[0];
                if (!IsTypeEntityOrWrapper(type))
                {
                    return false;
                }
            }
            entityTypePropertyInfo = new EntityTypePropertyInfo(propertyInfo);
            InitTypeInfo(entityTypePropertyInfo, type, isGeneric, propertyInfo);
            return true;
        }

        /// <summary>
        /// Unlike the property overload, this one does not check the generic argument for being an
        /// entity, so any single-argument generic return type makes a collection member.
        /// </summary>
        public static bool TryInit(MethodInfo methodInfo, string contextEntityOrWrapperName, string normalizedMethodName, out EntityTypePropertyInfo entityTypePropertyInfo)
        {
            entityTypePropertyInfo = null;
            var type = methodInfo.ReturnType;
            if (!type.IsGenericType)
            {
                return false;
            }
            var genericArguments = type.GetGenericArguments();
            if (genericArguments.Length != 1)
            {
                return false;
            }
            entityTypePropertyInfo = new EntityTypePropertyInfo(methodInfo, contextEntityOrWrapperName, normalizedMethodName);
            InitTypeInfo(entityTypePropertyInfo, genericArguments[0], true, methodInfo);
            return true;
        }

        /// <summary>
        /// A generic member is a collection; otherwise an entity or wrapper type makes a reference.
        /// Anything else gets neither flag, is treated as simple, and gets no Subsets data.
        /// </summary>
        private static void InitTypeInfo(EntityTypePropertyInfo entityTypePropertyInfo, Type contextType, bool isGeneric, MemberInfo memberInfo)
        {
            entityTypePropertyInfo.ContextType = contextType;
            if (isGeneric)
            {
                InitCollectionSpecificInfo(entityTypePropertyInfo, memberInfo);
            }
            else if (IsTypeEntityOrWrapper(contextType))
            {
                InitReferenceSpecificInfo(entityTypePropertyInfo, memberInfo);
            }
        }

        private static void InitReferenceSpecificInfo(EntityTypePropertyInfo entityTypePropertyInfo, MemberInfo memberInfo)
        {
            entityTypePropertyInfo.IsReferenceProperty = true;
            ResolveSubsetsAttribute(entityTypePropertyInfo, memberInfo);
        }
        
        private static void InitCollectionSpecificInfo(EntityTypePropertyInfo entityTypePropertyInfo, MemberInfo memberInfo)
        {
            entityTypePropertyInfo.IsCollectionProperty = true;
            ResolveSubsetsAttribute(entityTypePropertyInfo, memberInfo);
        }

        /// <summary>
        /// With no SubsetsAttribute the kind stays None and both names stay null, so
        /// HasSubsetsAttribute is false.
        /// </summary>
        private static void ResolveSubsetsAttribute(EntityTypePropertyInfo entityTypePropertyInfo, MemberInfo memberInfo)
        {
            var attr = memberInfo.GetCustomAttribute<SubsetsAttribute>();
            if (attr == null)
            {
                return;
            }
            entityTypePropertyInfo.SubsetsPropertyKind = attr.PropertyName.ToSubsetsPropertyKind();
            entityTypePropertyInfo.SubsetsPropertyName = attr.PropertyName;
            entityTypePropertyInfo.SubsetsSubTypeName = attr.SubTypeName;
        }

        /// <summary>
        /// ILifecycle is NHibernate's classic lifecycle interface, so any type implementing it
        /// counts here alongside wrappers.
        /// </summary>
        private static bool IsTypeEntityOrWrapper(Type type)
        {
            return typeof(IDomainEntityWrapper).IsAssignableFrom(type) || typeof(ILifecycle).IsAssignableFrom(type);
        }
    }
}
