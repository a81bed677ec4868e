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
        CopySameOwnerAndMove = CopySameOwner | Move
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

        public static AllowedCopyMoveActionAttribute GetFromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            return (AllowedCopyMoveActionAttribute)type.GetCustomAttributes(typeof(AllowedCopyMoveActionAttribute), inherit: false)
                                                               .FirstOrDefault();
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
    }
}
