namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
   using System;
   using System.Text;
   using Ixtevo.RiaFramework.RiaEntityAttributes;
   using Ixtevo.RiaFramework.RiaServices;

   /// <summary>
   /// Extension class providing extension methods.
   /// </summary>
   public static class IStereoTypeRevisionAdditionalExtension
   {
      /// <summary>
      /// Get the string hierarchy of stereotypes including parent stereotypes, separated by '|'.
      /// </summary>
      /// <param name="stereoTypeRevision"></param>
      /// <param name="session"></param>
      /// <returns>String hierarchy of stereotypes separated by '|'.</returns>
      public static string GetStereoTypeHierarchy(this IStereoTypeRevision stereoTypeRevision, RiaSession session)
      {
         if (stereoTypeRevision == null)
         {
            throw new ArgumentNullException("stereoTypeRevision");
         }
         // The chain runs from the type itself up to its root. For example, Task under Item under
         // Base gives "Task|Item|Base".
         StringBuilder sb = new StringBuilder(stereoTypeRevision.Name);

         // A cycle in the super stereotype chain would keep this loop running. The session
         // parameter is never used.
         for (IStereoTypeRevision superStereoType = stereoTypeRevision.SuperStereotype; superStereoType != null; superStereoType = superStereoType.SuperStereotype)
         {
            sb.Append("|");
            sb.Append(superStereoType.Name);
         }
         return sb.ToString();
      }
   }
}
