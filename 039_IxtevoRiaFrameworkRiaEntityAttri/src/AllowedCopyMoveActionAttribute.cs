using System;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [Flags]
    public enum CopyMoveAction
    {
        None = 0,
        /// <summary>
        /// These are bit flags that combine with |. For example, CopyAndMove is 1|4 = 5, and
        /// CopySameOwnerAndMove is 2|4 = 6.
        /// </summary>
        Copy = 1 << 0,
        CopySameOwner = 1 << 1,
        Move = 1 << 2,
        CopyAndMove = Copy | Move,
        CopySameOwnerAndMove = CopySameOwner | Move,
        /// <summary>
        /// The element may be pasted as a link to it rather than as a copy. The clipboard has no
        /// link paste, so no check tests this flag yet.
        /// </summary>
        Link = 1 << 3,
        /// <summary>
        /// The copy or move may go into another model. The clipboard refuses elements from another
        /// context for every type, so no check tests this flag yet.
        /// </summary>
        CrossModel = 1 << 4,
        /// <summary>
        /// The element may be cloned into another package. No check tests this flag yet.
        /// </summary>
        Clone = 1 << 5,
        /// <summary>
        /// Only what differs from an earlier copy is copied over it. No check tests this flag yet.
        /// </summary>
        DifferenceCopy = 1 << 6
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class AllowedCopyMoveActionAttribute : Attribute
    {
        /// <summary>
        /// CanBeTarget defaults to true with this overload.
        /// </summary>
        public AllowedCopyMoveActionAttribute(CopyMoveAction allowedCopyMoveAction) : this(allowedCopyMoveAction, true)
        {
            CopyMoveAction = allowedCopyMoveAction;
        }

        public AllowedCopyMoveActionAttribute(CopyMoveAction allowedCopyMoveAction, bool canBeTarget)
        {
            CopyMoveAction = allowedCopyMoveAction;
            CanBeTarget = canBeTarget;
        }

        /// <summary>
        /// With inHierarchy the marker also holds for the unmarked subclasses of the type.
        /// </summary>
        public AllowedCopyMoveActionAttribute(CopyMoveAction allowedCopyMoveAction, bool canBeTarget = true, bool inHierarchy = false)
            : this(allowedCopyMoveAction, canBeTarget)
        {
            InHierarchy = inHierarchy;
        }

        public static AllowedCopyMoveActionAttribute GetFromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            for (var markedType = type; markedType != null; markedType = markedType.BaseType)
            {
                var attribute = (AllowedCopyMoveActionAttribute)markedType.GetCustomAttributes(typeof(AllowedCopyMoveActionAttribute), inherit: false)
                                                                   .FirstOrDefault();
                if (attribute != null)
                {
                    return markedType == type || attribute.InHierarchy ? attribute : null;
                }
            }
            return null;
        }

        /// <summary>
        /// An unmarked type gets None, which means no copy or move is allowed.
        /// </summary>
        public static CopyMoveAction GetAllowedCopyMoveActionFromType(Type type)
        {
            var allowedCopyMoveActionAttribute = GetFromType(type);
            if(allowedCopyMoveActionAttribute != null)
            {
                return allowedCopyMoveActionAttribute.CopyMoveAction;
            }
            return CopyMoveAction.None;
        }

        /// <summary>
        /// An unmarked type cannot be a target, even though the one-argument marker defaults to
        /// true.
        /// </summary>
        public static bool GetCanBeTargetFromType(Type type)
        {
            var allowedCopyMoveActionAttribute = GetFromType(type);
            return allowedCopyMoveActionAttribute != null && allowedCopyMoveActionAttribute.CanBeTarget;
        }

        public CopyMoveAction CopyMoveAction { get; private set; }

        public bool CanBeTarget { get; private set; }

        public bool InHierarchy { get; private set; }
    }
}
