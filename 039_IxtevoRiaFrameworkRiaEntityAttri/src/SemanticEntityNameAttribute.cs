/*
 * Gives a class a non-empty semantic name and reads it back by reflection; the constructor throws
 * ArgumentException on null or empty text.
 */
using System;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class SemanticEntityNameAttribute : Attribute
    {
        public SemanticEntityNameAttribute(string semanticEntityName)
        {
            if(string.IsNullOrEmpty(semanticEntityName))
            {
                throw new ArgumentException(nameof(semanticEntityName));
            }
            SemanticEntityName = semanticEntityName;
        }

        public static SemanticEntityNameAttribute GetFromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // Returns null for an unmarked class; with inherit false, a derived class needs its
            // own marker to have a name.
            return (SemanticEntityNameAttribute)type.GetCustomAttributes(typeof(SemanticEntityNameAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public string SemanticEntityName { get; private set; }
    }
}
