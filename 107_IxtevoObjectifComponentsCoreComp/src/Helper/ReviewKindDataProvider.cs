/*
 * Supplies the same seven ReviewKind values in a fixed order, building a new list on each call.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Helper
{
    using System.Collections.Generic;
    using EntityComponent.EntityEnums;

    public class ReviewKindDataProvider
    {
        public IEnumerable<ReviewKind> GetValues()
        {
            // Callers receive the values in this order, and a ReviewKind member missing here is
            // never returned.
            var values = new List<ReviewKind>
            {
                ReviewKind.TechnicalReview,
                ReviewKind.InformalReview,
                ReviewKind.Walkthrough,
                ReviewKind.Inspection,
                ReviewKind.ManagementReview,
                ReviewKind.Assessment,
                ReviewKind.Other
            };

            return values;
        }
    }
}
