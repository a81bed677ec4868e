/*
 * Ties a class to an entity type given as a non-null Type, so EntityType is never null on a
 * constructed marker, and reads that tie back from the class.
 */
using System;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class RevisionedEntityTypeAttribute : Attribute
    {
        public RevisionedEntityTypeAttribute(Type entityType)
        {
            if (entityType == null)
            {
                throw new ArgumentNullException(nameof(entityType));
            }
            EntityType = entityType;
        }

        public static RevisionedEntityTypeAttribute GetFromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // Null when the class has no marker; a subclass does not pick up its base class's
            // marker.
            return (RevisionedEntityTypeAttribute)type.GetCustomAttributes(typeof(RevisionedEntityTypeAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public Type EntityType { get; private set; }
    }
}
