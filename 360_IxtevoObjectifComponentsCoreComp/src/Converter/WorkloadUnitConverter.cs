/*
 * Converts workload amounts stored as tick counts to and from man-hours through man-years, with
 * man-days as the default unit. Every path hands TickCalculator the same fixed ticks-per-day
 * value, so the session and element context do not change any result. Forward conversion rounds to
 * two decimals, and formatting appends the unit name. ConvertBack turns a number back into ticks
 * and yields 0 on empty, unparsable or failing input.
 */
using System;
using System.Globalization;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter
{
    public class WorkloadUnitConverter : UnitConverterBase<WorkloadUnit>
    {
        public override string ConvertToString(RiaSession session, object ticks, WorkloadUnit unit)
        {
            return ConvertToString(session, session.GetContextOrDefault(), ticks, unit);
        }

        public override string ConvertToString(RiaSession session, IElement elementContext, object ticks, WorkloadUnit unit)
        {
            if (session == null)
                throw new ArgumentException(nameof(session));

            // Conversion runs before the switch, so an unlisted unit still converts but returns an
            // empty string; for example, a value of 1.5 in ManDays gives "1.50 ManDays".
            var value = Convert(session, ticks, unit);
            switch (unit)
            {
                case WorkloadUnit.ManHours:
                    return $"{string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value)} ManHours";
                case WorkloadUnit.ManDays:
                    return $"{string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value)} ManDays";
                case WorkloadUnit.ManWeeks:
                    return $"{string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value)} ManWeeks";
                case WorkloadUnit.ManMonths:
                    return $"{string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value)} ManMonths";
                case WorkloadUnit.ManYears:
                    return $"{string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value)} ManYears";
                default:
                    return string.Empty;
            }
        }

        public override double Convert(RiaSession session, object ticks, WorkloadUnit unit)
        {
            return Convert(ticks, unit, 288000000000L);
        }

        public override double Convert(RiaSession session, IElement elementContext, object ticks, WorkloadUnit unit)
        {
            return Convert(ticks, unit, 288000000000L);
        }

        public static double Convert(object ticks, WorkloadUnit unit, long ticksPerDay)
        {
            // Ticks are read through ToString, so both boxed numbers and numeric strings work;
            // null or non-integer text yields 0.
            if (ticks == null || !long.TryParse(ticks.ToString(), out var longTicks))
                return 0;

            return Math.Round(TickCalculator.ConvertTicksInTimeUnit(longTicks, unit, ticksPerDay), 2);
        }

        public override object ConvertBack(RiaSession session, object value, object unit)
        {
            try
            {
                if (value != null)
                {
                    // A unit that is not a WorkloadUnit falls back to the converter's current
                    // Unit.
                    var unitValue = unit is WorkloadUnit workloadUnit ? workloadUnit : Unit;
                    // Empty text is replaced by a formatted zero so that it parses as 0.
                    if (value is string text && string.IsNullOrEmpty(text))
                        value = string.Format(CultureInfo.InvariantCulture, "{0:N2}", 0);

                    if (!double.TryParse(value.ToString(), out var valueParsed))
                        valueParsed = 0;

                    return TickCalculator.Calculate(valueParsed, unitValue, 288000000000L);
                }
            }
            catch (Exception)
            {
            }

            return 0;
        }

        public override WorkloadUnit Parse(object unitAsObject)
        {
            // Accepts enum names or numeric strings; a null argument throws.
            return (WorkloadUnit) Enum.Parse(typeof(WorkloadUnit), unitAsObject.ToString());
        }

        public override void Init(RiaSession session)
        {
            // Unit is assigned before base.Init runs.
            Unit = WorkloadUnit.ManDays;
            base.Init(session);
        }
    }
}
