/*
 * Describes a span of days from FirstDay, with a nullable LastDay, plus a column key map.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators.Costs
{
    public class ScaledCostInterval
    {
        public DateTime FirstDay;
        public DateTime? LastDay;
        public Dictionary<string, string> ScaledColKeysByColKey;
    }
}
