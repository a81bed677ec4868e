/*
 * Validates a calendar's available working time, held as a tick count, before it is saved. An
 * empty string means the calendar is valid or deleted. Otherwise the result is one message key:
 * negative values are rejected first, then values longer than a day.
 */
using System;

using NHibernate;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public class CalendarValidationExtension : EntityExtensionBase<Calendar>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validate;
    }

    public override string OnValidate(ISession session, Calendar calendar)
    {
      string messageOutput = "";

      if (!calendar.IsEntityDeleted)
      {
        var availableWorkingTime = TimeSpan.FromTicks(calendar.AvailableWorkingTime);

        // The raw tick count is tested directly, so any negative value is caught here and never
        // reaches the 24-hour comparison. Exactly 24 hours (864,000,000,000 ticks at 100 ns each)
        // passes, because the next test is strictly greater.
        if (calendar.AvailableWorkingTime < 0)
        {
          messageOutput = string.Format("_MESSAGE_|CalendarValidationExtension_AvailableWorkingTimeIsNegative");
        }
        else if (availableWorkingTime > TimeSpan.FromHours(24))
        {
          messageOutput = string.Format("_MESSAGE_|CalendarValidationExtension_AvailableWorkingTimeIsGreaterThan24Hours");
        }
      }

      return messageOutput;
    }
  }
}
