/*
 * Predicate on a stereotype that holds only when its Name equals param exactly, using ordinal,
 * case-sensitive comparison.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    /// <summary>
    /// Tjekker om et <see cref="IStereoType"/>s navn er som det skal være
    /// </summary>
    public class StereoTypeHasName : PredicateBase<IStereoType>
    {
        public override bool Invoke(RiaSession session, IStereoType stereoType, string propertyName, string? param)
        {
            // A null stereotype throws instead of returning false.
            if (stereoType == null)
            {
                throw new ArgumentNullException(nameof(stereoType));
            }

            // A null or empty param never matches, not even a stereotype with an empty name.
            if (string.IsNullOrEmpty(param))
            {
                return false;
            }

            return stereoType.Name == param;
        }
    }
}
