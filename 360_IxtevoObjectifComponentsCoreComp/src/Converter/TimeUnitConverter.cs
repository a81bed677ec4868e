/*
 * Converts durations held as tick counts into rounded numbers and labelled strings in a chosen
 * time unit, and turns entered numbers back into ticks. Every Convert and ConvertToString overload
 * ends in the private Convert, which parses the ticks, picks the work time per day and rounds.
 * ConvertToString then formats that rounded number. ConvertBack takes the reverse path through
 * TickCalculator.Calculate using the same work time rule. Init makes Day the default unit, which
 * the base class uses when no unit is given.
 */
using System;
using System.Globalization;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter
{
    public class TimeUnitConverter : UnitConverterBase<TimeUnit>
    {
        public override string ConvertToString(RiaSession session, object ticks, TimeUnit unit)
        {
            // Uses the session's current context as the element context, so a Project context can
            // supply its own working time.
            return ConvertToString(session, session.GetContextOrDefault(), ticks, unit);
        }

        public override string ConvertToString(RiaSession session, IElement elementContext, object ticks, TimeUnit unit)
        {
            if (session == null)
            {
                throw new ArgumentException("session");
            }
            // A context that is not a Project arrives as null, which keeps the default work time.
            double value = Convert(session, elementContext as Project, ticks, unit);

            switch (unit)
            {
                case TimeUnit.Tick:
                    // The invariant culture makes the decimal separator always a dot. For example,
                    // an Hour value of 1.456 is rounded by Convert to 1.46 and shown as "1.46
                    // Hours".
                    return string.Format("{0} Ticks", string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value));
                case TimeUnit.Second:
                    return string.Format("{0} Seconds", string.Format(CultureInfo.InvariantCulture, "{0:0}" , value));
                case TimeUnit.Minute:
                    return string.Format("{0} Minutes", string.Format(CultureInfo.InvariantCulture, "{0:0}" , value));
                case TimeUnit.Hour:
                    return string.Format("{0} Hours", string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value));
                case TimeUnit.Day:
                    return string.Format("{0} Days", string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value));
                case TimeUnit.Week:
                    return string.Format("{0} Weeks", string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value));
                case TimeUnit.Month:
                    return string.Format("{0} Month", string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value));
                case TimeUnit.Year:
                    return string.Format("{0} Years", string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value));
                // A unit outside the listed cases produces an empty string rather than an
                // exception.
                default:
                    return string.Empty;
            }
        }

        public override double Convert(RiaSession session, object ticks, TimeUnit unit)
        {
            return Convert(session, session.GetContextOrDefault() as Project, ticks, unit);
        }

        public override double Convert(RiaSession session, IElement elementContext, object ticks, TimeUnit unit)
        {
            return Convert(session, elementContext as Project, ticks, unit);
        }

        private double Convert(RiaSession session, Project contextAsProject, object ticks, TimeUnit unit)
        {
            if (session == null)
            {
                throw new ArgumentException("session");
            }

            long value;
            // Null, or input whose ToString is not a whole number such as "12.5", yields 0 instead
            // of throwing.
            if (ticks == null || !long.TryParse(ticks.ToString(), out value))
            {
                return default(double);
            }
            // Only units ordered above Hour in the enum use a per-day work time, and only a
            // positive DefaultWorkingTimePerDay from the project replaces this default.
            long workTime = 288000000000L;
            if (unit > TimeUnit.Hour)
                if (contextAsProject != null && contextAsProject.DefaultWorkingTimePerDay > 0)
                    workTime = contextAsProject.DefaultWorkingTimePerDay;

            double result = TickCalculator.ConvertTicksInTimeUnit(value, unit, workTime);
            // Tick results keep full precision, Second and Minute are rounded to whole numbers,
            // and all other units are rounded to two decimals, matching the formats in
            // ConvertToString.
            if (unit != TimeUnit.Tick)
            {
                switch (unit)
                {
                    case TimeUnit.Second:
                    case TimeUnit.Minute:
                        result = Math.Round(result, 0);
                        break;

                    default:
                        result = Math.Round(result, 2);
                        break;
                }
            }

            return result;
        }

        public override object ConvertBack(RiaSession session, object value, object unit)
        {
            try
            {
                // A unit argument that is not a TimeUnit, including null, falls back to the
                // default unit set in Init.
                TimeUnit valueUnit = unit is TimeUnit ? (TimeUnit)unit : this.Unit;
                if (value is string && string.IsNullOrEmpty(value as string))
                    value = string.Format(CultureInfo.InvariantCulture, "{0:N2}", 0);
                double checkedValue;
                // Unparseable text, like an empty string, becomes 0 rather than an error.
                if (!double.TryParse(value.ToString(), out checkedValue))
                    checkedValue = 0;
                long workTime = 288000000000L;
                if (valueUnit > TimeUnit.Hour)
                {
                    Project contextAsProject = session.GetContextOrDefault() as Project;
                    if (contextAsProject != null && contextAsProject.DefaultWorkingTimePerDay > 0)
                        workTime = contextAsProject.DefaultWorkingTimePerDay;
                }
                return (double)TickCalculator.Calculate(checkedValue, valueUnit, workTime);
            }
            catch (Exception)
            { // ok

            }
            // Any exception ends here and returns 0, for example a null value whose ToString call
            // fails.
            return 0;
        }

        public override TimeUnit Parse(object unitAsObject)
        {
            // Throws if the text is not a TimeUnit name or number, and on a null argument.
            return (TimeUnit)Enum.Parse(typeof(TimeUnit), unitAsObject.ToString());
        }

        public override void Init(RiaSession session)
        {
            // Set before base.Init so the default unit is Day.
            this.Unit = TimeUnit.Day;
            base.Init(session);
        }
    }
}
