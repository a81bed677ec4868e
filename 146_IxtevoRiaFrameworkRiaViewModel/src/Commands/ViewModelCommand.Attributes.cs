#region Usings

using System;
using System.Collections.Concurrent;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;

#endregion

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    /// <summary>
    /// Attribute to be used to describe a command's context menu behavior.
    /// If this attribute is not set, only one instance of multiple instances of the command's type for a specific view model are shown in a context menu. 
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class GenericCommandContextMenuBehaviorAttribute : Attribute
    {
        /// <summary>
        /// Check if the object allows multiple instances of the same type as context menu actions for a specific view model.
        /// </summary>
        /// <param name="o">Command to check</param>
        public static bool AllowsMultipleInstancesForSameType(Object o)
        {
            // Null and non-command arguments throw instead of returning false.
            if (o == null)
            {
                throw new ArgumentNullException("o");
            }
            if (!(o is IViewModelCommand))
            {
                throw new ArgumentException("Object is not a ViewModelCommand.");
            }
            // The lookup includes inherited attributes, so a subclass of a marked command also
            // allows multiple instances.
            GenericCommandContextMenuBehaviorAttribute attr = o.GetType()
                .GetCustomAttributes(typeof (GenericCommandContextMenuBehaviorAttribute), true)
                .FirstOrDefault() as GenericCommandContextMenuBehaviorAttribute;
            // The attribute has no settings; being present is the whole rule.
            return attr != null;
        }
    }

    /// <summary>
    /// Attribute to be used to describe the minimum required access right for a command.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class CommandRequiredAccessRightAttribute : Attribute
    {
        /// <summary>
        /// Create a command required access right attribute instance
        /// </summary>
        public CommandRequiredAccessRightAttribute()
            : this(AccessKind.None)
        {
        }

        /// <summary>
        /// Create a command required access right attribute instance
        /// </summary>
        public CommandRequiredAccessRightAttribute(AccessKind commandRequiredAccessRight)
        {
            RequiredAccessKind = commandRequiredAccessRight;
        }

        /// <summary>
        /// Create a command required access right attribute instance requiring both access kinds
        /// </summary>
        public CommandRequiredAccessRightAttribute(AccessKind requiredAccessKind, AccessKind furtherRequiredAccessKind)
            : this(requiredAccessKind | furtherRequiredAccessKind)
        {
        }

        /// <summary>
        /// The cache is keyed by full type name, so two types with the same full name in different
        /// assemblies share one entry.
        /// </summary>
        private static readonly
            ConcurrentDictionary<string, AccessKind>
            _cmdRequiredAccessKindCache = new ConcurrentDictionary<string, AccessKind>();

        /// <summary>
        /// Required access kind for the command, no access right is required by default
        /// </summary>
        public AccessKind RequiredAccessKind { get; protected set; }

        /// <summary>
        /// The required access kind, as a named attribute argument.
        /// </summary>
        public AccessKind Kind { get { return RequiredAccessKind; } set { RequiredAccessKind = value; } }

        /// <summary>
        /// Get required access kind for given ViewModelCommand.
        /// </summary>
        public static AccessKind GetRequiredAccessKind(Object o)
        {
            if (o == null)
            {
                throw new ArgumentNullException("Object is null.");
            }
            if (!(o is IViewModelCommand))
            {
                throw new ArgumentException("Object is not a ViewModelCommand.");
            }
            return GetRequiredAccessKindByType(o.GetType());
        }

        /// <summary>
        /// Get required access kind for given ViewModelCommand type.
        /// The result is cached per type.
        /// </summary>
        public static AccessKind GetRequiredAccessKindByType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("Type is null.");
            }
            if (!typeof (IViewModelCommand).IsAssignableFrom(type))
            {
                throw new ArgumentException("Type is not a ViewModelCommand.");
            }

            var typeFullName = type.FullName;
            AccessKind cachedAccessKind;
            // Concurrent first calls may both scan the attributes; TryAdd keeps the first value,
            // and both compute the same result.
            if (!_cmdRequiredAccessKindCache.TryGetValue(typeFullName, out cachedAccessKind))
            {
                //The CommandRequiredAccessRightAttribute For the RiaVMCommand specific
                var commandRequiredAccessRightAttribute =
                    type.GetCustomAttributes(typeof (CommandRequiredAccessRightAttribute), true).FirstOrDefault() as
                        CommandRequiredAccessRightAttribute;
                // A command without the attribute, including inherited ones, requires
                // AccessKind.None.
                var requiredAccessKind = commandRequiredAccessRightAttribute == null
                    ? AccessKind.None
                    : commandRequiredAccessRightAttribute.RequiredAccessKind;
                _cmdRequiredAccessKindCache.TryAdd(typeFullName, requiredAccessKind);
                return requiredAccessKind;
            }
            return cachedAccessKind;
        }
    }

    /// <summary>
    /// Attribute to be used to describe if a command type is session context independent or not
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class IsSessionContextIndependentAttribute : Attribute
    {
        /// <summary>
        /// Gets a value indicating whether the given type has been marked as session context independent
        /// </summary>
        /// <param name="type">Type to check</param>
        public static bool IsAttributeDefined(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            bool value;
            // Cached by full type name; unlike the access right lookup, this one does not check
            // whether the type is a command.
            if (!_attributeIsDefinedCache.TryGetValue(type.FullName, out value))
            {
                // Attribute.IsDefined also looks at base classes, and since the attribute is
                // inheritable by default, subclasses of a marked type count as marked.
                value = IsDefined(type, typeof (IsSessionContextIndependentAttribute));
                _attributeIsDefinedCache.TryAdd(type.FullName, value);
            }

            return value;
        }

        private static readonly ConcurrentDictionary<string, bool> _attributeIsDefinedCache = new ConcurrentDictionary<string, bool>();
    }
}
