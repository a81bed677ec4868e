/*
 * Tells whether an access right entry applies to everyone, meaning it names no project group, no
 * project user and no user.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class ElementHierarchyAccessExtension
    {
        public static bool IsAllUsersRight(this ElementHierarchyAccess contextRight)
        {
            if (contextRight == null)
            {
                // A null entry never counts as an all-users right.
                return false;
            }
            return contextRight.ProjectGroup == null && contextRight.ProjectUser == null && contextRight.User == null;
        }
    }
}
