/*
 * Gives command classes an optional numeric position. GetPosition reads it from an
 * IViewModelCommand instance's runtime type and caches the value per type full name, so reflection
 * runs once per command type.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class CommandPositionAttribute : Attribute
    {
        public long Position { get; protected set; }
        /// <summary>
        /// Both constructors store a long. An int argument widens without loss, and the long
        /// overload accepts positions beyond the int range.
        /// </summary>
        public CommandPositionAttribute(int position)
        {
            Position = position;
        }

        public CommandPositionAttribute(long commandPosition)
        {
            Position = commandPosition;
        }

        private readonly static ConcurrentDictionary<string, long> _cmdPositionCache = new ConcurrentDictionary<string, long>();
        public static long GetPosition(object o)
        {
            long position = Int64.MaxValue;
            if (o == null)
            {
                throw new ArgumentNullException("Object is null.");
            }
            if(!(o is IViewModelCommand))
            {
                throw new ArgumentException("Object is not a ViewModelCommand.");
            }

            string typeName = o.GetType().FullName;
            if (!_cmdPositionCache.TryGetValue(typeName, out position))
            {
                // Inherited attributes count here (inherit true). Because AllowMultiple is false,
                // a derived class's attribute takes precedence over its base's.
                CommandPositionAttribute cmdPosAttr = (CommandPositionAttribute)o.GetType().GetCustomAttributes(typeof(CommandPositionAttribute), true).FirstOrDefault();
                if (cmdPosAttr != null)
                {
                    position = cmdPosAttr.Position;
                }
                _cmdPositionCache.TryAdd(typeName, position);
            }
            return position;
        }
    }
}
