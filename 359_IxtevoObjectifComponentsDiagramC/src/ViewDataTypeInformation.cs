using System;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices
{
    /// <summary>
    /// Contains entity types and the full names of the viewdata types matching them.
    /// </summary>
    public class ViewDataTypeInformation
    {
        /// <summary>
        /// A list of pairs is used instead of a dictionary, so the same entity type may be added
        /// more than once and lookups scan the whole list. With n entries, each check costs O(n).
        /// </summary>
        private readonly List<KeyValuePair<Type, string>> _entries = new List<KeyValuePair<Type, string>>();

        /// <summary>
        /// Adds an viewdata type FullName matching the type.
        /// </summary>
        /// <param name="type">The entity type.</param>
        /// <param name="viewDataTypeFullName">The full viewdata type name.</param>
        public void Add(Type type, string viewDataTypeFullName)
        {
            // Neither duplicates nor null values are rejected here.
            _entries.Add(new KeyValuePair<Type, string>(type, viewDataTypeFullName));
        }

        /// <summary>
        ///Gets the viewdata type FullName for the given type from the collection.
        /// </summary>
        /// <param name="type">The type to get the FullName for.</param>
        public string this[Type type]
        {
            get
            {
                // Throws InvalidOperationException when the type was never added, so callers check
                // ContainsEntityType first. If a type was added twice, the first name added wins.
                return _entries.First(e => e.Key == type).Value;
            }
        }

        /// <summary>
        /// Indicates whether the given entity type is contained in the collection.
        /// </summary>
        /// <param name="type">The entity type to check existance for.</param>
        public bool ContainsEntityType(Type type)
        {
            // Types are compared by exact identity. A derived or interface type does not count as
            // contained.
            return _entries.Any(e => e.Key == type);
        }

        /// <summary>
        /// Indicates whether the given viewdata type is contained in the collection.
        /// </summary>
        /// <param name="viewDataFullTypeName">The viewdata fulltype name to check existance for.</param>
        public bool ContainsViewDataType(string viewDataFullTypeName)
        {
            // Uses ordinal, case sensitive string equality on the full type name.
            return _entries.Any(e => e.Value == viewDataFullTypeName);
        }
    }
}
