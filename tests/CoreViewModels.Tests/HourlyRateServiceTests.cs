/*
 * Checks that InitNewHourlyRate seeds a new rate from the last one. The new rate's validity starts
 * the day after the previous ValidToDate, and the internal and external rates (80 and 120 here)
 * are carried over unchanged.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Xunit;

namespace CoreViewModels.Tests
{
    /// <summary>
    /// A new hourly rate follows on from the last one in the list.
    /// </summary>
    public class HourlyRateServiceTests
    {
        [Fact]
        public void ANewRateTakesOverThePreviousRates()
        {
            var previous = new HourlyRateViewModel { ValidToDate = new DateTime(2024, 3, 10), InternalHourlyRate = 80, ExternalHourlyRate = 120 };
            var next = new HourlyRateViewModel();

            HourlyRateService.InitNewHourlyRate(next, previous);

            Assert.Equal(new DateTime(2024, 3, 11), next.ValidFromDate);
            Assert.Equal(80, next.InternalHourlyRate);
            Assert.Equal(120, next.ExternalHourlyRate);
        }
    }
}
