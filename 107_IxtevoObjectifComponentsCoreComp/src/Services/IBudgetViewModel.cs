/*
 * Describes one budget amount with a validity interval whose ends may each be null, settable flags
 * for an invalid start date and an interval overlap, and a read-only overall validity.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public interface IBudgetViewModel
    {
        double Budget { get; set; }

        DateTime? ValidFrom { get; set; }

        DateTime? ValidTo { get; set; }

        bool IsFromDateInvalid { get; set; }

        bool HasIntervalOverlap { get; set; }

        bool IsValid { get; }
    }
}
