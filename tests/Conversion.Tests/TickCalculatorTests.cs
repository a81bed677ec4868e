using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Xunit;

namespace Conversion.Tests
{
    /// <summary>
    /// Work amounts in units and ticks, as effort and durations are stored: days and larger units
    /// scale by the length of a working day, hours don't.
    /// </summary>
    public class TickCalculatorTests
    {
        [Fact]
        public void WorkUnitsScaleByTheWorkingDay()
        {
            Assert.Equal(72000000000L, TickCalculator.Calculate(2L, TimeUnit.Hour));
            Assert.Equal(8640000000000L, TickCalculator.Calculate(1.5, TimeUnit.Month));
            Assert.Equal(TickCalculator.Calculate(3.0, TimeUnit.Week), TickCalculator.Calculate(3.0, WorkloadUnit.ManWeeks));
            Assert.Equal(2.0, TickCalculator.ConvertTicksInTimeUnit(2 * 220 * TickCalculator.DEFAULT_TICKS_PER_DAY, TimeUnit.Year));
        }

        [Fact]
        public void AnInvalidWorkingDayGivesZeroExceptForHours()
        {
            Assert.Equal(0, TickCalculator.Calculate(1.0, TimeUnit.Day, 0));
            Assert.Equal(0, TickCalculator.ConvertTicksInTimeUnit(100L, WorkloadUnit.ManDays, -1));
            Assert.Equal(36000000000L, TickCalculator.Calculate(1.0, WorkloadUnit.ManHours, 0));
        }

        [Fact]
        public void EachWorkUnitMapsToTheTimeUnitThatScalesTheSame()
        {
            // The man-units the calculator scales (the values added later for unscaled readings,
            // such as Undefined, have no tick scale of their own).
            foreach (var unit in new[] { WorkloadUnit.ManHours, WorkloadUnit.ManDays, WorkloadUnit.ManWeeks, WorkloadUnit.ManMonths, WorkloadUnit.ManYears })
            {
                Assert.Equal(TickCalculator.Calculate(1.0, unit), TickCalculator.Calculate(1.0, TimeUnitConverter.ConvertIsWorkloadUnitInTimeUnit(unit)));
            }
        }
    }
}
