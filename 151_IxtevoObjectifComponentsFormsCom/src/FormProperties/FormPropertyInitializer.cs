/*
 * Fills a FormPropertyViewData for one form property from whichever object describes it: an
 * IPropertyType, a reflected MethodInfo or PropertyInfo, a PropertyInfoWrapper, a calculated query
 * property, a MatchingRelationship or a QueryPropertyViewData. InitFormProperty resets the
 * relationship target map and hands the source to exactly one initializer chosen by its runtime
 * type. Each initializer sets the name, read-only flag, type string and localization key. Several
 * also record relationship target types and fetch enum metadata through GetEnumProperty, which
 * runs a one-property query against the session. The private extension helpers keep
 * IsCollectionProperty in step with the type string and keep the target map free of duplicate
 * keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using QueryPropertyViewData = Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.QueryPropertyViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormProperties
{
    public static class FormPropertyInitializer
    {
        /// <summary>
        /// The target map is replaced before dispatch because every TryToAddRelationshipTargetType
        /// call reads and adds to it without a null check. A null source matches none of the type
        /// patterns, so it reaches the default branch and throws, just like an unsupported type.
        /// </summary>
        public static void InitFormProperty(RiaSession session, EntityComponent.Entities.IElement elementContext, object sourceEntity, FormsViewDatas.FormPropertyViewData resultViewData)
        {
            resultViewData.RelationshipTargetTypes = new Dictionary<string, string>();

            switch (sourceEntity)
            {
                case EntityComponent.Entities.IPropertyType propertyType:
                    InitPropertyForPropertyType(session, elementContext, propertyType, resultViewData);
                    break;
                case MethodInfo methodPropertyType:
                    InitPropertyForMethodInfo(session, elementContext, methodPropertyType, resultViewData);
                    break;
                case PropertyInfo propertyPropertyType:
                    InitPropertyForPropertyInfo(session, elementContext, propertyPropertyType, resultViewData);
                    break;
                case PropertyInfoWrapper propertyPropertyTypeWrapper:
                    InitPropertyForPropertyInfoWrapper(session, elementContext, propertyPropertyTypeWrapper, resultViewData);
                    break;
                case ICalculatedQueryProperty calculatedQueryProperty:
                    InitPropertyForCalculatedQueryProperty(session, elementContext, calculatedQueryProperty, resultViewData);
                    break;
                case MatchingRelationship matchingRelationship:
                    InitPropertyForMatchingRelationship(session, elementContext, matchingRelationship, resultViewData);
                    break;
                case QueryPropertyViewData queryPropertyViewData:
                    InitPropertyForQueryPropertyViewData(session, elementContext, queryPropertyViewData, resultViewData);
                    break;
                default:
                    throw new Exception("PropertyType - type is not supported.");
            }
        }

        /// <summary>
        /// The name and type string are copied unchanged. The localization key joins the declaring
        /// type and the property name with a pipe only when both are non-blank; for example "A.B"
        /// and "Name" give "A.B|Name". When the declaring type is blank, the key is the name alone.
        /// </summary>
        private static void InitPropertyForQueryPropertyViewData(RiaSession session, EntityComponent.Entities.IElement elementContext, QueryPropertyViewData queryPropertyViewData, FormsViewDatas.FormPropertyViewData resultViewData)
        {
            resultViewData.PropertyName = queryPropertyViewData.PropertyName;
            resultViewData.IsReadOnly = false; // Calculated Properties are read only by default, but these are calculated at the client side.
            resultViewData.PropertyType = queryPropertyViewData.PropertyType;
            if (!string.IsNullOrWhiteSpace(queryPropertyViewData.DeclaringTypeFullName) && !string.IsNullOrWhiteSpace(queryPropertyViewData.PropertyName))
            {
                resultViewData.LocalizationKey = queryPropertyViewData.DeclaringTypeFullName + "|" + queryPropertyViewData.PropertyName;
            }
            else
            {
                resultViewData.LocalizationKey = queryPropertyViewData.PropertyName;
            }
        }

        /// <summary>
        /// A relationship is always shown as a collection. The type string is assigned directly
        /// here rather than through SetPropertyType, which is why IsCollectionProperty is set
        /// explicitly on the next line.
        /// </summary>
        private static void InitPropertyForMatchingRelationship(RiaSession session, EntityComponent.Entities.IElement elementContext, MatchingRelationship relationship, FormsViewDatas.FormPropertyViewData resultViewData)
        {
            resultViewData.PropertyName = relationship.Name;
            resultViewData.IsReadOnly = relationship.IsReadOnly;
            resultViewData.PropertyType = "Collection";
            resultViewData.IsCollectionProperty = true;
            resultViewData.ContextIsSource = relationship.IsSource;
            resultViewData.LocalizationKey = relationship.LocalizationKey;
            resultViewData.IsArtifactRelationship = relationship.IsArtifactRelationship;
            resultViewData.CanRelationshipBeSourceOrTarget = relationship.CanBeSourceOrTarget;
            resultViewData.IsOrderedRelationship = relationship.IsOrderedRelationship;

            // Null target entries are skipped. If a target type name repeats, the stereotype name
            // from its first occurrence is kept.
            resultViewData.TryToRelationshipTargetTypes(relationship);

            // Either field stays null when the relationship has no type or no stereotype.
            resultViewData.RelationshipType = relationship.RelationshipType?.FullName;
            resultViewData.RelationshipStereoType = relationship.RelationshipStereoType?.Name;
        }

        /// <summary>
        /// The result is always read-only. The localization key is built from the full name of the
        /// context type plus the property name, and the type string is the full name of the
        /// calculated result type.
        /// </summary>
        private static void InitPropertyForCalculatedQueryProperty(RiaSession session, EntityComponent.Entities.IElement elementContext, ICalculatedQueryProperty calculatedQueryProperty, FormsViewDatas.FormPropertyViewData resultViewData)
        {
            resultViewData.PropertyName = calculatedQueryProperty.PropertyName;
            resultViewData.IsReadOnly = true; // Calculated Properties are read only by default, but these are calculated at the client side.
            resultViewData.LocalizationKey = calculatedQueryProperty.ContextType.FullName.ToLocalizationKey(calculatedQueryProperty.PropertyName);
            resultViewData.PropertyType = calculatedQueryProperty.PropertyType.FullName;
        }

        /// <summary>
        /// The entity type starts as the declared property type. Only the first attribute found, in
        /// the order Subsets, DomainElementProperty, InverseDomainElementProperty, may replace it
        /// with the type resolved from its SubTypeName. So a property carrying both Subsets and
        /// InverseDomainElementProperty takes its type from Subsets alone.
        /// </summary>
        private static void InitPropertyForPropertyInfo(RiaSession session, EntityComponent.Entities.IElement elementContext, PropertyInfo propertyInfo, FormsViewDatas.FormPropertyViewData resultViewData)
        {
            var subsetsAttribute = propertyInfo.GetCustomAttributes(typeof(SubsetsAttribute), false).FirstOrDefault() as SubsetsAttribute;

            var entityType = propertyInfo.PropertyType;
            if (subsetsAttribute != null)
            {
                if (!string.IsNullOrEmpty(subsetsAttribute.SubTypeName))
                {
                    entityType = TypeHelper.GetElementType(subsetsAttribute.SubTypeName);
                }
            }
            else if (propertyInfo.GetCustomAttributes(typeof(DomainElementPropertyAttribute), false).FirstOrDefault() is DomainElementPropertyAttribute domainElementPropertyAttribute)
            {
                // A DomainElementProperty attribute changes the type only when it has both a
                // ReferenceType and a non-empty SubTypeName.
                if (domainElementPropertyAttribute.ReferenceType != null && !string.IsNullOrEmpty(domainElementPropertyAttribute.SubTypeName))
                {
                    entityType = TypeHelper.GetElementType(domainElementPropertyAttribute.SubTypeName);
                }
            }
            else if (propertyInfo.GetCustomAttributes(typeof(InverseDomainElementPropertyAttribute), false).FirstOrDefault() is InverseDomainElementPropertyAttribute inverseDomainElementPropertyAttribute)
            {
                if (!string.IsNullOrEmpty(inverseDomainElementPropertyAttribute.SubTypeName))
                {
                    entityType = TypeHelper.GetElementType(inverseDomainElementPropertyAttribute.SubTypeName);
                }
            }

            resultViewData.PropertyName = propertyInfo.Name;
            // Besides the helper's own check, every property reflected from the IStereoType or
            // IState types is forced to read-only.
            resultViewData.IsReadOnly = (MemberInfoHelper.IsReadOnlyProperty(propertyInfo) || propertyInfo.ReflectedType == typeof(EntityComponent.Entities.IStereoType) || propertyInfo.ReflectedType == typeof(EntityComponent.Entities.IState));
            // SetPropertyType also sets the collection flag, so an enumerable of entities becomes
            // "Collection" with IsCollectionProperty true.
            resultViewData.SetPropertyType(GetTypeAsString(entityType));

            // This check runs after the type string has been set, so it overrides it. It is tested
            // on its own, independent of which attribute chose the entity type above.
            if (propertyInfo.GetCustomAttributes(typeof(InverseDomainElementPropertyAttribute), false).Length > 0)
            {
                // The entity type of the provided property info is the "related entity type" as seen from the "parent" entity, so the type must be changed to a Collection.
                resultViewData.SetPropertyType("Collection");

                // Since we set IsCollectionProperty to "Collection" (as per above), we now need to assume that the object itslef is not the source, hence this must be false.
                resultViewData.ContextIsSource = false;
            }

            // Only entity types, meaning domain wrappers or NHibernate ILifecycle types, get a
            // target map entry and an enum lookup. When no global stereotype is found, the map
            // value is null and GetEnumProperty returns null.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(entityType) || typeof(ILifecycle).IsAssignableFrom(entityType))
            {
                var stereoType = session.TryGetGlobalStereoTypeByType(entityType);
                resultViewData.TryToAddRelationshipTargetType(entityType, stereoType);
                resultViewData.EnumProperty = GetEnumProperty(session, elementContext, resultViewData.PropertyName, stereoType);
            }

            // The attribute values are parsed by enum member name. If a value does not parse, the
            // format field keeps whatever value it already had.
            var fromType = ByteArrayFormatAttribute.GetFromType(propertyInfo);
            if (fromType != null && Enum.TryParse(fromType.Type, out ByteArrayFormat format))
            {
                resultViewData.ByteArrayFormat = format;
            }

            var largeTextFormat = LargeTextFormatAttribute.GetFromType(propertyInfo);
            if (largeTextFormat != null && Enum.TryParse(largeTextFormat.Format, out LargeTextFormat textFormat))
            {
                resultViewData.LargeTextFormat = textFormat;
            }

            resultViewData.LocalizationKey = propertyInfo.ToLocalizationKey();
        }

        /// <summary>
        /// Unlike the PropertyInfo path, this path adds no relationship target types and reads no
        /// domain attributes. The name, read-only flag and key come from the wrapped PropertyInfo,
        /// while the type string can come from the wrapping type.
        /// </summary>
        private static void InitPropertyForPropertyInfoWrapper(RiaSession session, EntityComponent.Entities.IElement elementContext, PropertyInfoWrapper propertyInfo, FormsViewDatas.FormPropertyViewData resultViewData)
        {
            resultViewData.PropertyName = propertyInfo.PropertyInfo.Name;
            resultViewData.IsReadOnly = MemberInfoHelper.IsReadOnlyProperty(propertyInfo.PropertyInfo);
            resultViewData.LocalizationKey = propertyInfo.PropertyInfo.ToLocalizationKey();

            string typeName;
            if (propertyInfo.WrappingType != null)
            {
                // For Artifact and ArtifactRelationship wrappers, the stereotype name stands in
                // for the CLR type whenever a stereotype is known. For example, a stereotype named
                // "Req" gives PropertyType "Req" with IsCollectionProperty false. The enum lookup
                // uses that stereotype and returns null when there is none.
                if (propertyInfo.WrappingType == typeof(EntityComponent.Entities.Artifact) || propertyInfo.WrappingType == typeof(EntityComponent.Entities.ArtifactRelationship))
                {
                    typeName = propertyInfo.WrappingTypeStereoType != null ? propertyInfo.WrappingTypeStereoType.Name : GetTypeAsString(propertyInfo.WrappingType);
                    resultViewData.EnumProperty = GetEnumProperty(session, elementContext, resultViewData.PropertyName, propertyInfo.WrappingTypeStereoType);
                }
                else
                {
                    typeName = GetTypeAsString(propertyInfo.WrappingType);
                }
            }
            else
            {
                // Without a wrapping type, the declared property type is mapped to a string as
                // usual.
                typeName = GetTypeAsString(propertyInfo.PropertyInfo.PropertyType);
            }

            resultViewData.SetPropertyType(typeName);

            var byteFormat = ByteArrayFormatAttribute.GetFromType(propertyInfo.PropertyInfo);
            if (byteFormat != null && Enum.TryParse(byteFormat.Type, out ByteArrayFormat format))
            {
                resultViewData.ByteArrayFormat = format;
            }

            var lobFormat = LargeTextFormatAttribute.GetFromType(propertyInfo.PropertyInfo);
            if (lobFormat != null && Enum.TryParse(lobFormat.Format, out LargeTextFormat textFormat))
            {
                resultViewData.LargeTextFormat = textFormat;
            }
        }

        /// <summary>
        /// Model-defined properties are never read-only. The type string is the enum member name of
        /// the property's Type, for example PTT_STRINGPROPERTY.
        /// </summary>
        private static void InitPropertyForPropertyType(RiaSession session, EntityComponent.Entities.IElement elementContext, EntityComponent.Entities.IPropertyType propertyType, FormsViewDatas.FormPropertyViewData resultViewData)
        {
            resultViewData.PropertyName = propertyType.Name;
            resultViewData.IsReadOnly = false;
            resultViewData.PropertyType = propertyType.Type.ToString();
            resultViewData.ByteArrayFormat = propertyType.ByteArrayFormat;
            // The large-text format is kept only for string properties; every other type gets
            // Undefined, whatever the model holds.
            resultViewData.LargeTextFormat = resultViewData.PropertyType == PropertyTypeType.PTT_STRINGPROPERTY.ToString() ? propertyType.LargeTextFormat : LargeTextFormat.Undefined;
            resultViewData.PropertyDescription = propertyType.Description;

            // An inverse reference counts as a collection only when it points back at an
            // element-reference property that has an owner. The owner's stereotype then becomes
            // the target. IsCollectionProperty is set directly because PropertyType holds the enum
            // name here, not "Collection".
            if (propertyType.Type == PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY && propertyType.PropertyType != null)
            {
                if (propertyType.PropertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && propertyType.PropertyType.Parent != null)
                {
                    resultViewData.IsCollectionProperty = true;
                    resultViewData.TryToAddRelationshipTargetType(
                        propertyType.PropertyType.Parent.GetObjectifType(),
                        propertyType.PropertyType.Parent);
                }
            }
            else if (propertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && propertyType.AcceptedStereoType != null)
            {
                resultViewData.TryToAddRelationshipTargetType(
                    propertyType.AcceptedStereoType.GetObjectifType(),
                    propertyType.AcceptedStereoType);
            }

            // The owning stereotype is the query context. When it is null, GetEnumProperty returns
            // null.
            resultViewData.EnumProperty = GetEnumProperty(session, elementContext, resultViewData.PropertyName, propertyType.Parent);
        }

        /// <summary>
        /// The method's return type is never consulted. A type exists only when an
        /// InverseDomainElementProperty attribute names a subtype, and otherwise resultType stays
        /// null.
        /// </summary>
        private static void InitPropertyForMethodInfo(RiaSession session, EntityComponent.Entities.IElement elementContext, MethodInfo methodInfo, FormsViewDatas.FormPropertyViewData resultViewData)
        {
            Type resultType = null;
            if (methodInfo.GetCustomAttributes(typeof(InverseDomainElementPropertyAttribute), false).FirstOrDefault() is InverseDomainElementPropertyAttribute inverse)
            {
                if (!string.IsNullOrEmpty(inverse.SubTypeName))
                {
                    resultType = TypeHelper.GetElementType(inverse.SubTypeName);
                }
            }

            resultViewData.PropertyName = methodInfo.Name;
            resultViewData.IsReadOnly = MemberInfoHelper.IsReadOnlyProperty(methodInfo) || methodInfo.ReflectedType == typeof(EntityComponent.Entities.IStereoType) || methodInfo.ReflectedType == typeof(EntityComponent.Entities.IState);
            // With a null resultType, the type string becomes null and IsCollectionProperty false,
            // unless the inverse check below turns it into "Collection".
            resultViewData.SetPropertyType(GetTypeAsString(resultType));

            if (methodInfo.GetCustomAttributes(typeof(InverseDomainElementPropertyAttribute), false).Length > 0)
            {
                // The entity type of the provided property info is the "related entity type" as seen from the "parent" entity, so the type must be changed to a Collection.
                resultViewData.SetPropertyType("Collection");

                // Since we set IsCollectionProperty to "Collection" (as per above), we now need to assume that the object itslef is not the source, hence this must be false.
                resultViewData.ContextIsSource = false;
            }

            // The null guard keeps methods without a resolved type away from the stereotype lookup
            // and the enum query.
            if (resultType != null && (typeof(IDomainEntityWrapper).IsAssignableFrom(resultType) || typeof(ILifecycle).IsAssignableFrom(resultType)))
            {
                var stereoType = session.TryGetGlobalStereoTypeByType(resultType);
                resultViewData.TryToAddRelationshipTargetType(resultType, stereoType);
                resultViewData.EnumProperty = GetEnumProperty(session, elementContext, resultViewData.PropertyName, stereoType);
            }

            resultViewData.LocalizationKey = methodInfo.ToLocalizationKey();
        }

        /// <summary>
        /// Returns null without querying when the session, the property name or the context
        /// stereotype is missing. Otherwise it asks for a single property in the stereotype's
        /// context, identified by its entity id. It returns the first enum property in the result,
        /// or null when the result lists none.
        /// </summary>
        internal static QueryEnumPropertyViewData GetEnumProperty(RiaSession session, EntityComponent.Entities.IElement elementContext, string propertyName, EntityComponent.Entities.IStereoType contextStereoType)
        {
            if (session == null || string.IsNullOrEmpty(propertyName) || contextStereoType == null)
            {
                return null;
            }

            var queryPropertyViewData = new RequestedPropertiesViewData
            {
                ContextStereoTypeId = EntityService.GetEntityId(session, contextStereoType),
                RequestedProperties = new RiaFramework.RiaViewData.ViewDataCollection<RequestedPropertyViewData>(),
                RequestedDataExtensions = new RiaFramework.RiaViewData.ViewDataCollection<RequestedDataExtensionData>()
            };

            queryPropertyViewData.RequestedProperties.Add(new RequestedPropertyViewData { PropertyName = propertyName });

            // A new QueryPropertiesService is built for each call, bound to the given session and
            // element context.
            return new QueryPropertiesService(session, elementContext).QueryInit(
                    null,
                    queryPropertyViewData,
                    null,
                    false).EnumProperties.Items.FirstOrDefault();
        }

        /// <summary>
        /// The order of the checks decides the result. A generic enumerable with one entity type
        /// argument gives "Collection", and an entity gives its full name. Enums give "Enum",
        /// Nullable&lt;T&gt; gives its full name, and anything else gives the short name. Strings
        /// and arrays are enumerable but have no generic arguments, so an entity array gives a name
        /// such as "Foo[]", not "Collection". A nullable enum is not assignable to Enum, so it
        /// falls through to the Nullable branch.
        /// </summary>
        private static string GetTypeAsString(Type type)
        {
            if (type == null)
            {
                return null;
            }

            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                Type[] types = type.GetGenericArguments();
                if (types.Length == 1)
                {
                    if (typeof(ILifecycle).IsAssignableFrom(types[0]) || typeof(IDomainEntityWrapper).IsAssignableFrom(types[0]))
                    {
                        return "Collection";
                    }
                }
            }

            if (typeof(IDomainEntityWrapper).IsAssignableFrom(type) || typeof(ILifecycle).IsAssignableFrom(type))
            {
                return type.FullName;
            }

            if (typeof(Enum).IsAssignableFrom(type))
            {
                return "Enum";
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                return type.FullName;
            }

            return type.Name;
        }

        /// <summary>
        /// Keeps the flag tied to the exact string, so any type string other than "Collection",
        /// including null, clears IsCollectionProperty.
        /// </summary>
        private static void SetPropertyType(this FormsViewDatas.FormPropertyViewData resultViewData, string type)
        {
            resultViewData.PropertyType = type;
            resultViewData.IsCollectionProperty = type == "Collection";
        }

        private static void TryToRelationshipTargetTypes(this FormsViewDatas.FormPropertyViewData resultViewData, MatchingRelationship relationship)
        {
            if (relationship.RelationshipTargetTypes == null)
            {
                return;
            }

            foreach (var targetType in relationship.RelationshipTargetTypes)
            {
                if (targetType != null)
                {
                    resultViewData.TryToAddRelationshipTargetType(targetType.TargetType, targetType.TargetStereoType);
                }
            }
        }

        /// <summary>
        /// A null type is ignored, and entries are keyed by the type's full name.
        /// </summary>
        private static void TryToAddRelationshipTargetType(this FormsViewDatas.FormPropertyViewData resultViewData, Type targetType, EntityComponent.Entities.IStereoType targetTypeStereoType)
        {
            if (targetType == null)
            {
                return;
            }

            resultViewData.TryToAddRelationshipTargetType(
                targetType.FullName,
                targetTypeStereoType);
        }

        /// <summary>
        /// Blank names are skipped, and so are keys already present, which means the first
        /// stereotype recorded for a type wins. The stored value is the stereotype name, or null
        /// when there is no stereotype.
        /// </summary>
        private static void TryToAddRelationshipTargetType(this FormsViewDatas.FormPropertyViewData resultViewData, string targetTypeFullName, EntityComponent.Entities.IStereoType targetTypeStereoType)
        {
            if (string.IsNullOrWhiteSpace(targetTypeFullName))
            {
                return;
            }

            if (resultViewData.RelationshipTargetTypes.ContainsKey(targetTypeFullName))
            {
                return;
            }

            resultViewData.RelationshipTargetTypes.Add(
                targetTypeFullName,
                targetTypeStereoType != null ? targetTypeStereoType.Name : null);
        }
    }
}
