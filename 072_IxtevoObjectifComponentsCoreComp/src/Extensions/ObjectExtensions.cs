/*
 * Reflection helpers that other extension services call on entity objects and entity wrappers.
 * They read a property's Subsets attribute to find the entity or wrapper type its items should
 * have, and compare entities while unwrapping wrappers. They also match an entity's id against a
 * JSON object, look up cached property metadata with a fallback from a wrapper to its wrapped
 * entity type, and reject objects that are neither ILifecycle nor IDomainEntityWrapper.
 * ExtensionEntityHandler calls AssertEntityType before it enters any entity scope.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Models;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Newtonsoft.Json.Linq;
using NHibernate;
using NHibernate.Classic;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions
{
   internal static class ObjectExtensions
   {
      /// <summary>
      /// Looks only at a public property of the runtime type. If the property is missing, has no
      /// Subsets attribute or has an empty SubTypeName, the method returns false with a null type.
      /// Otherwise EntityService resolves the full type name, and its answer is returned as is.
      /// </summary>
      public static bool TryGetEntityOrWrapperTypeFromSubsetsAttribute(this object propertyOwner, string propertyName, 
       out Type entityOrWrapperType)
      {
         var property = propertyOwner.GetType().GetProperty(propertyName);
         if (property != null)
         {
            if (Attribute.GetCustomAttribute(property, typeof(SubsetsAttribute)) is SubsetsAttribute subsetsAttribute &&
             !string.IsNullOrEmpty(subsetsAttribute.SubTypeName))
            {
               return EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(subsetsAttribute.SubTypeName, 
                out entityOrWrapperType);
            }
         }

         entityOrWrapperType = null;

         return false;
      }

      /// <summary>
      /// Extension method that compares one entity with another to determine whether both entities are the same
      /// based on the type implementations.
      /// </summary>
      public static bool IsEqual(this object contextItem, object itemToCompare)
      {
         // Wrapped instances are compared only when both sides are wrappers; a wrapper compared
         // with a plain entity falls through to the wrapper's own Equals.
         var value = contextItem as IDomainEntityWrapper;
         if (value != null)
         {
            var valueToCompare = itemToCompare as IDomainEntityWrapper;
            if (valueToCompare != null)
            {
               return value.GetInstance().Equals(valueToCompare.GetInstance());
            }
         }

         return contextItem.Equals(itemToCompare);
      }

      /// <summary>
      /// Tries "id" before "identifier", mapped to the properties "Id" and "Identifier". The first
      /// name found both on the type and as a JSON key decides the result, even when the values
      /// differ. Boxed Equals compares types as well as values, so the property value and the
      /// converted JSON token must share a runtime type to match.
      /// </summary>
      public static bool IsIdEqual(this object contextItem, JObject jsonItem)
      {
         foreach (var idName in new string[] { "id", "identifier" })
         {
            var idProperty = contextItem.GetType().GetProperty(idName.ConvertCamelCaseToPascalCase());
            if (idProperty != null && jsonItem.ToObject<Dictionary<string, object>>().ContainsKey(idName))
            {
               return idProperty.GetValue(contextItem, null).Equals(jsonItem[idName].ToObject(typeof(object)));
            }
         }

         return false;
      }

      /// <summary>
      /// Determines whether this instance is base on Artifact class or not.
      /// Proper condition should not include EntityComponent.
      /// </summary>
      /// <param name="entityFromJson">The instance.</param>
      /// <returns>
      ///   <c>true</c> if [is artifact] [the specified instance]; otherwise, <c>false</c>.
      /// </returns>
      public static bool IsArtifact(this object entityFromJson)
      {
         return entityFromJson is Artifact || entityFromJson is ArtifactRelationship;
      }

      public static EntityTypePropertyInfo ResolveEntityTypePropertyInfo(this object instance, JsonSchemaProperty schemaProperty)
      {
         if (schemaProperty == null)
         {
            throw new ArgumentNullException(nameof(schemaProperty));
         }

         // The schema may name the entity property differently from the JSON property; in that
         // case SourceArtifactPropertyName takes precedence over Name.
         var propertyName = schemaProperty.SourceArtifactPropertyName ?? schemaProperty.Name;

         return ResolveEntityTypePropertyInfo(instance, propertyName);
      }

      /// <summary>
      /// Returns null rather than throwing when the runtime type is not in EntityTypeCache or no
      /// property matches. For a wrapper type (WrappedEntityType set), a property missing on the
      /// wrapper is looked up again on the wrapped entity type's cached info.
      /// </summary>
      public static EntityTypePropertyInfo ResolveEntityTypePropertyInfo(this object instance, string propertyName)
      {
         if (instance == null)
         {
            throw new ArgumentNullException(nameof(instance));
         }

         if (!EntityTypeCache.TryGetEntityTypeInfo(instance.GetType().FullName, out var entityTypeInfo))
         {
            return null;
         }

         if (entityTypeInfo.TryGetPropertyInfo(propertyName, out var entityTypePropertyInfo))
         {
            return entityTypePropertyInfo;
         }

         if (entityTypeInfo.WrappedEntityType == null)
         {
            return null;
         }

         if (!EntityTypeCache.TryGetEntityTypeInfo(entityTypeInfo.WrappedEntityTypeFullName, out var wrappedEntityTypeInfo))
         {
            return null;
         }

         if (!wrappedEntityTypeInfo.TryGetPropertyInfo(propertyName, out entityTypePropertyInfo))
         {
            return null;
         }

         return entityTypePropertyInfo;
      }

      public static void AssertEntityType(this object entity)
      {
         // Only ILifecycle entities and wrappers are accepted; anything else throws
         // ArgumentException.
         if (entity is ILifecycle || entity is IDomainEntityWrapper)
         {
            return;
         }

         throw new ArgumentException("Entity must be instance of ILifecycle or IDomainEntityWrapper.", nameof(entity));
      }
   }
}
