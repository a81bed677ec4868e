using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions
{
   /// <summary>
   /// Extends Type with propetierties and methonds useful in JSON to Entity conversion.
   /// </summary>
   public static class TypeExtensions
   {
      /// <summary>
      /// True only when the CLR type is a generic enumerable, the JSON value is enumerable and the
      /// schema declares an array. A JSON string also implements IEnumerable, so the schema check
      /// is what rules it out.
      /// </summary>
      public static bool AreAllEnumerable(this Type type, object jsonValue, JsonSchemaProperty schemaProperty)
      {
         if (!type.IsTypeEnumerable() || !(jsonValue is IEnumerable))
         {
            return false;
         }

         return schemaProperty.IsOfType(JsonSchemaSimpleTypes.Array);
      }

      public static bool AreAllObject(this Type type, object jsonValue, JsonSchemaProperty schemaProperty)
      {
         // Every type is assignable to object, so in practice this checks only that the JSON value
         // is a JObject and the schema declares an object.
         if (!type.IsTypeObject() || !(jsonValue is JObject))
         {
            return false;
         }

         return schemaProperty.IsOfType(JsonSchemaSimpleTypes.Object);
      }

      /// <summary>
      /// IsEnumerable - determines whether the propertyInfo type is a collection or not
      /// </summary>
      /// <param name="type"></param>
      /// <returns></returns>
      public static bool IsTypeEnumerable(this Type type)
      {
         if (!type.IsGenericEnumerable())
         {
            // Covers concrete collections such as List<T>, which are not IEnumerable<> themselves
            // but implement it.
            return type.GetInterfaces().Any(t => t.IsGenericEnumerable());
         }

         return true;
      }

      public static bool IsTypeObject(this Type type)
      {
         return typeof(object).IsAssignableFrom(type);
      }

      /// <summary>
      /// Gets the entity type of the item type of enumerable.
      /// Resolves the type of the collection's item by the property passed: the type given by a
      /// Subsets-attribute is preferred, otherwise the item type of the generic IEnumerable is used.
      /// </summary>
      /// <param name="enumerableType">Property type for which we need to detect the item type</param>
      /// <param name="propertyOwner">Entity</param>
      /// <param name="propertyName">Property which is being deserialized</param>
      public static Type GetItemTypeOfEnumerable(this Type enumerableType, object propertyOwner, string propertyName)
      {
         // An element type given by a Subsets attribute takes priority over the generic argument
         // of the collection.
         if (propertyOwner.TryGetEntityOrWrapperTypeFromSubsetsAttribute(propertyName, out var entityOrWrapperType))
         {
            return entityOrWrapperType;
         }

         var result = typeof(object);

         if (enumerableType.IsGenericEnumerable())
         {
            result = enumerableType.GetGenericArguments()[0];
         }
         else
         {
            // should only be interfaces of IEnumerable-Variations, but could be any interface. We handle this case 
            // with IsGenericEnumerable() within the foreach-conditions
            foreach (var interfaceType in enumerableType.GetInterfaces())
            {
               if (interfaceType.IsGenericEnumerable())
               {
                  result = interfaceType.GetGenericArguments()[0];
               }
            }
         }

         return result;
      }

      public static bool IsGenericEnumerable(this Type typeToCheck)
      {
         return typeToCheck.IsGenericType && typeToCheck.GetGenericTypeDefinition() == typeof(IEnumerable<>);
      }

      /// <summary>
      /// Gets the owner property names.
      /// </summary>
      /// <param name="contextType">Type of the context.</param>
      /// <returns></returns>
      public static IList<string> GetOwnerPropertyNames(this Type contextType)
      {
         var result = new List<string>();
         if (contextType == null)
         {
            return result;
         }

         foreach (var propertyInfo in contextType.GetProperties())
         {
            var subsetsAttribute = SubsetsAttribute.GetFromType(propertyInfo);
            // Collects properties that subset "Owner". For wrappers, the wrapped entity type's
            // owner properties are appended, so the list can contain names from both types.
            if (subsetsAttribute?.PropertyName == "Owner")
            {
               result.Add(propertyInfo.Name);
            }
         }

         // get owner properties on the element
         if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
         {
            var wrapperAttribute = DomainEntityWrapperAttribute.GetFromType(contextType);
            if (wrapperAttribute != null)
            {
               result.AddRange(GetOwnerPropertyNames(wrapperAttribute.EntityType));
            }
         }

         return result;
      }

      public static Type GetTopMostBaseClass(this Type type)
      {
         // Stops below object, so a class that derives directly from object returns itself.
         while (type.BaseType != null && type.BaseType != typeof(object))
         {
            type = type.BaseType;
         }

         return type;
      }
   }
}
