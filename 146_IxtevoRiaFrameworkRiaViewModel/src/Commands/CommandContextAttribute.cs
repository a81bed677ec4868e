/*
 * Lets a command class declare, with one attribute per context, the view model types it applies
 * to, each named by a type-name string. GetFromType reads these attributes from a type and caches
 * them by the type's full name, so later lookups skip reflection.
 */
using System;

using System.Collections.Concurrent;
using System.Collections.Generic;

using System.Linq;


namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class CommandContextAttribute : Attribute
    {
        public string ContextTypeId { get; private set; }
        public CommandContextAttribute(string viewModelType)
        {
            if (string.IsNullOrEmpty(viewModelType))
            {
                throw new ArgumentException();
            }
            ContextTypeId = viewModelType;
        }

        /// <summary>
        /// The type's FullName is used, so a null type becomes a null string and the main
        /// constructor throws ArgumentException.
        /// </summary>
        public CommandContextAttribute(Type contextType) : this(contextType?.FullName) { }

        private static readonly ConcurrentDictionary<string, IEnumerable<CommandContextAttribute>> _commandContextAttributeCache = new ConcurrentDictionary<string, IEnumerable<CommandContextAttribute>>();
        public static IEnumerable<CommandContextAttribute> GetFromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            IEnumerable<CommandContextAttribute> commandContextIds;
            if(!_commandContextAttributeCache.TryGetValue(type.FullName, out commandContextIds))
            {
                // Only attributes declared on the type itself are read (inherit false). Concurrent
                // first calls may both reflect, and TryAdd keeps the entry that was stored first.
                commandContextIds = type.GetCustomAttributes(typeof(CommandContextAttribute), false).Cast<CommandContextAttribute>();

                _commandContextAttributeCache.TryAdd(type.FullName, commandContextIds);
            }

            return commandContextIds;
        }
    }
}
