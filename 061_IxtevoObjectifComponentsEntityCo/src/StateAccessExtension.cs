using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
   /// <summary>
   /// Extension class for state right entity
   /// </summary>
   public static class StateAccessExtension
   {
      /// <summary>
      /// Checks if right entry is set for all user
      /// </summary>
      /// <param name="contextRight">The context right to be checked</param>
      /// <returns>True if the right are all users rights</returns>
      public static bool IsAllUsersRight(this StateAccess contextRight)
      {
         if (contextRight == null)
         {
            return false;
         }

         return contextRight.ProjectGroup == null && contextRight.ProjectUser == null;
      }
   }
}
