/*
 * Validates working days: deleted entities are skipped, and an end date earlier than the start
 * date returns a message key. An empty string means the day is valid.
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
   public class WorkingDayValidationExtension : EntityExtensionBase<WorkingDay>
   {
      public override EntityExtensionType GetExtensionType()
      {
         return EntityExtensionType.Validation;
      }

      public override string OnValidate(ISession session, WorkingDay entity)
      {
         var validationmessage = "";

         if (entity.IsEntityDeleted)
         {
            return validationmessage;
         }

         // The comparison is strict, so a day whose start and end dates are equal passes
         // validation.
         if (entity.EndDate < entity.StartDate)
         {
            validationmessage = string.Format("_MESSAGE_|WorkingDayValidationExtension_EndBeforeStartDate");
         }

         return validationmessage;
      }

   }
}
