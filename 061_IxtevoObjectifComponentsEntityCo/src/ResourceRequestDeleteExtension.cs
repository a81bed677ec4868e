/*
 * Rejects deleting a resource request while activity resources still reference it. OnDelete builds
 * a pipe-separated message key holding the pool name, the number of activity resources and up to
 * five activity names, then throws a ValidationException.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServiceInterface;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
   public class ResourceRequestDeleteExtension : EntityExtensionBase<ResourceRequest>
   {
      public override EntityExtensionType GetExtensionType()
      {
         return EntityExtensionType.DeleteEntity;
      }

      public override void OnDelete(ISession session, ResourceRequest resourceRequest)
      {
         StringBuilder message = new StringBuilder();
         // The activity resources are copied into a list so they can be counted and read by index.
         List<ActivityResource> activityResources = resourceRequest.ActivityResources.ToList<ActivityResource>();

         // Throw an Exception if there are ActivityResources for this ResourceRequest
         if (activityResources != null && activityResources.Count > 0)
         {
            // A request without a resource pool reports an empty pool name rather than failing.
            string resourcePoolName = resourceRequest.ResourcePool != null ? resourceRequest.ResourcePool.Name : string.Empty;

            StringBuilder activityNames = new StringBuilder();

            for (int index = 0; index < activityResources.Count; index++)
            {
               if (index > 0)
               {
                  activityNames.Append(", ");
               }

               // Takes only the first elements, if there are to many activityresources
               if (index == 5)
               {
                  // At index 5 the separator has already been added. Seven resources therefore
                  // give "A1, A2, A3, A4, A5, ..." while the count part of the message still reads
                  // 7.
                  activityNames.Append("...");
                  break;
               }

               ActivityResource activityResource = activityResources[index];
               activityNames.Append(activityResource.Activity.Name);
            }

            message.AppendFormat("_MESSAGE_|Entity_ResourceRequestDeleteExtension_Validation_ActivityResourcesExists|{0}|{1}|{2}", resourcePoolName, activityResources.Count, activityNames.ToString());

         }

         if (message.Length > 0)
         {
            // The message is only non-empty when activity resources exist; otherwise the method
            // returns normally and nothing is thrown.
            throw new ValidationException("ValidationFailure", message.ToString());
         }

      }
   }

}
