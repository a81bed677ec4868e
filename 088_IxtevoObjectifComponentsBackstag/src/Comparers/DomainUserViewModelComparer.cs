/*
 * Equality comparer for DomainUserViewModel. Equality is left to the view model's own Equals, and
 * the hash code comes from UserLogin.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Comparers
{
    using System.Collections.Generic;

    /// <summary>
    /// Compares two DomainUserViewModels.
    /// </summary>
    public class DomainUserViewModelComparer : IEqualityComparer<DomainUserViewModel>
    {
        /// <inheritdoc/>
        public bool Equals(DomainUserViewModel x, DomainUserViewModel y)
        {
            // If either argument is null the result is false, so two nulls also compare unequal.
            if (x == null || y == null)
            {
                return false;
            }

            return x.Equals(y);
        }

        /// <inheritdoc/>
        public int GetHashCode(DomainUserViewModel obj)
        {
            return obj.UserLogin.GetHashCode();
        }
    }
}
