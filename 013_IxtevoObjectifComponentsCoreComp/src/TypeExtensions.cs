using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon
{
    /// <summary>
    /// The <see cref="TypeExtensions"/> class is a collection of useful, convenient extensions to the <see cref="Type"/> instance.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Checks if the <see cref="Type"/> instance is a generics list type.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to be checked</param>
        /// <returns>Returns a boolean indicating the checking result.</returns>
        public static bool IsGenericList(this Type type)
        {
            // The open definitions of the type and of its interfaces are compared with IList<>,
            // so this is true for IList<T> itself and for types such as List<T>.
            return IsOrImplementsGeneric(type, typeof(IList<>));
        }

        /// <summary>
        /// Checks if the <see cref="Type"/> instance is a generics IEnumerable type.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to be checked</param>
        /// <returns>Returns a boolean indicating the checking result.</returns>
        public static bool IsGenericEnumerable(this Type type)
        {
            // The same open-definition comparison applies here, so IEnumerable<T> itself and
            // generic types implementing it give true.
            return IsOrImplementsGeneric(type, typeof(IEnumerable<>));
        }

        private static bool IsOrImplementsGeneric(Type type, Type openDefinition)
        {
            return (type != null && type.IsGenericType && (type.GetGenericTypeDefinition() == openDefinition || type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == openDefinition)));
        }

        /// <summary>
        /// Checks if the <see cref="Type"/> instance is a generics IReadOnlyCollection type.
        /// This extension is used to pass the ReadOnlyCollection of objects down to root lib,
        /// because ReadOnlyCollection is not derived from IReadOnlyCollection type.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to be checked</param>
        /// <returns>Returns a boolean indicating the checking result.</returns>
        public static bool IsGenericReadOnlyCollection(this Type type)
        {
            // This matches ReadOnlyCollection<T> itself, because the open definition is compared
            // directly.
            return (type != null && type.IsGenericType && typeof(ReadOnlyCollection<>).IsAssignableFrom(type.GetGenericTypeDefinition()));
        }

        /// <summary>
        /// Checks if the <see cref="Type"/> instance is a derived type of TBaseType.
        /// </summary>
        /// <typeparam name="TBaseType">The base type to compare</typeparam>
        /// <param name="contextType">The derived type instance to be compared with</param>
        /// <returns>Returns a boolean indicating the checking result.</returns>
        public static bool IsDerivedTypeOf<TBaseType>(this Type contextType)
        {
            // Returns true when the type is TBaseType itself, and false for a null type.
            return (contextType != null && typeof(TBaseType).IsAssignableFrom(contextType));
        }

        /// <summary>
        /// Checks if the <see cref="Type"/> instance is a base type of TDerivedType.
        /// </summary>
        /// <typeparam name="TDerivedType">The derived type to compare</typeparam>
        /// <param name="contextType">The base type instance to be compared with</param>
        /// <returns>Returns a boolean indicating the checking result.</returns>
        public static bool IsBaseTypeOf<TDerivedType>(this Type contextType)
        {
            return (contextType != null && contextType.IsAssignableFrom(typeof(TDerivedType)));
        }

        /// <summary>
        /// Checks if the <see cref="Type"/> instance is a collection type with a single generic argument.
        /// </summary>
        /// <param name="genericType">The type that represents the collection's argument type.</param>
        /// <returns>Returns a boolean indicating the checking result.</returns>
        public static bool TryGetGenericCollectionType(this Type type, out Type genericType)
        {
            genericType = null;
            // This throws on a null type, unlike the Is helpers above. Any single-argument generic
            // type matches, including Nullable<T>.
            if(!type.IsGenericType)
            {
                return false;
            }

            var genericTypeArguments = type.GetGenericArguments();
            if(genericTypeArguments.Length != 1)
            {
                return false;
            }

            genericType = genericTypeArguments[0];
            return true;
        }

        /// <summary>
        /// Checks if the <see cref="Type"/> instance is a collection type with a single generic argument.
        /// This extension checks for a derived type argument check that will be returned in genericType as out variable
        /// </summary>
        /// <typeparam name="TCollectionItemType">The expected generic collection type</typeparam>
        /// <param name="genericType">The type that represents the collection's argument type.</param>
        /// <returns>Returns a boolean indicating the checking result.</returns>
        public static bool TryGetGenericCollectionTypeAs<TCollectionItemType>(this Type collectionType, out Type collectionItemType)
        {
            collectionItemType = null;
            if (!collectionType.IsGenericType)
            {
                return false;
            }

            var genericTypeArguments = collectionType.GetGenericArguments();
            if (genericTypeArguments.Length != 1)
            {
                return false;
            }

            collectionItemType = genericTypeArguments[0];
            // collectionItemType is set even when the result is false, so callers can see the
            // argument that was rejected.
            return collectionItemType.IsDerivedTypeOf<TCollectionItemType>();
        }

        public static bool TryGetGenericCollectionTypeAs<TExpectedType1, TExpectedType2>(this Type collectionType, out Type collectionItemType)
        {
            collectionItemType = null;
            if (!collectionType.IsGenericType)
            {
                return false;
            }

            var genericTypeArguments = collectionType.GetGenericArguments();
            if (genericTypeArguments.Length != 1)
            {
                return false;
            }

            collectionItemType = genericTypeArguments[0];
            // The argument is accepted if it derives from either expected type. It is returned
            // even on false.
            return collectionItemType.IsDerivedTypeOf<TExpectedType1>() || collectionItemType.IsDerivedTypeOf<TExpectedType2>();
        }
    }
}
