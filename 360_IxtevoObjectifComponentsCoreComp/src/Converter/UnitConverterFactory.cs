/*
 * Picks a unit converter from a unit's runtime type: time units get a TimeUnitConverter, while
 * workload units and plain long values get a WorkloadUnitConverter.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter
{
    public static class UnitConverterFactory
    {
        public static bool TryGetConverter(Type unitType, out IUnitConverter converter)
        {
            converter = null;

            if (typeof(TimeUnit).IsAssignableFrom(unitType))
            {
                converter = new TimeUnitConverter();
            }
            else if (typeof(WorkloadUnit).IsAssignableFrom(unitType))
            {
                converter = new WorkloadUnitConverter();
            }
            else if (typeof(long).IsAssignableFrom(unitType))
            {
                converter = new WorkloadUnitConverter();
            }

            // Unmatched or null types leave converter null, so the method returns false.
            return converter != null;
        }
    }
}
