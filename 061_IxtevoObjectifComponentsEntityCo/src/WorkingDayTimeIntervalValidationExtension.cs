/*
 * Validates working day time intervals: a deleted interval is never checked, and an end time
 * before the start time yields a message key. Otherwise an empty string is returned, which means
 * valid.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServiceInterface;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
   public class WorkingDayTimeIntervalValidationExtension : EntityExtensionBase<WorkingDayTimeInterval>
   {
      public override EntityExtensionType GetExtensionType()
      {
         return EntityExtensionType.Validation;
      }

      public override string OnValidate(ISession session, WorkingDayTimeInterval entity)
      {
         var validationmessage = "";

         if (entity.IsEntityDeleted)
         {
            return validationmessage;
         }

         // Only a strictly earlier end fails, so equal start and end times, such as 09:00 to
         // 09:00, pass validation.
         if (entity.EndTime < entity.StartTime)
         {
            validationmessage = string.Format("_MESSAGE_|WorkingDayTimeIntervalExtension_EndBeforeStartTime");
         }

         return validationmessage;
      }

   }
}
