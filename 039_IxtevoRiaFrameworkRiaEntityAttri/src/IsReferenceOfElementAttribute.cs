/*
 * Links a reference class to the element type it refers to, and keeps a static cache of those
 * links shared by all callers. Init must run over the candidate types before any lookup: it reads
 * each type's own marker and records reference type to element type.
 * TryGetRelatedReferenceOfElementType then searches that cache backwards, from element type to
 * reference type, and finds nothing until Init has run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class IsReferenceOfElementAttribute : Attribute
    {
        public IsReferenceOfElementAttribute(Type referencedElementType)
        {
            ReferencedElementType = referencedElementType;
        }

        public static IsReferenceOfElementAttribute GetFromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            return (IsReferenceOfElementAttribute)type.GetCustomAttributes(typeof(IsReferenceOfElementAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        /// <summary>
        /// Initialize the reference to element mapping
        /// </summary>
        /// <param name="elementTypes">all elements which should be checked for the IsReferenceOfElementAttribute</param>
        public static void Init(IEnumerable<Type> elementTypes)
        {
            foreach(var elementType in elementTypes)
            {
                var referenceOfElementAttribute = GetFromType(elementType);
                if(referenceOfElementAttribute != null)
                {
                    // TryAdd keeps the first entry for a type, so calling Init again with the same
                    // types changes nothing.
                    _referenceIdElementCache.TryAdd(elementType, referenceOfElementAttribute.ReferencedElementType);
                }
            }
        }

        public static bool TryGetRelatedReferenceOfElementType(Type type, out Type relatedElementOfReferenceType)
        {
            // Scans every entry by value, so cost grows with the cache; when several reference
            // types point to one element, whichever the enumeration meets first wins, and a miss
            // leaves the default Key, null, making the result false.
            relatedElementOfReferenceType = _referenceIdElementCache.FirstOrDefault(kvp => kvp.Value == type).Key;
            return relatedElementOfReferenceType != null;
        }

        public Type ReferencedElementType { get; private set; }

        private static readonly ConcurrentDictionary<Type, Type> _referenceIdElementCache = new ConcurrentDictionary<Type, Type>();
    }
}
