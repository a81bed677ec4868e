/*
 * Helpers for hourly rate view models that each carry a validity date range. They create a new
 * rate seeded from the previous one, detect overlapping ranges, and keep a context's validity flag
 * and selected rate in step with collection changes. Validation first sets HasIntervalOverlap on
 * every rate and only then checks each rate's SelfAndChildrenAreValid. The collection handlers
 * sort when asked, then store the combined result in HourlyRatesAreValid. The extension methods
 * act on IViewModelWithHourlyRateDefinition and share one static comparer for sorting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Comparers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public static class HourlyRateService
    {
        #region Initialize new hourly rate

        /// <summary>
        /// InitNew runs before the seeding, so the seeded values are the ones the new rate keeps.
        /// </summary>
        public static HourlyRateViewModel CreateNewHourlyRate(HourlyRateViewModel previousHourlyRate)
        {
            var newHourlyRate = new HourlyRateViewModel();
            newHourlyRate.InitNew();

            InitNewHourlyRate(newHourlyRate, previousHourlyRate);
            return newHourlyRate;
        }

        /// <summary>
        /// With a previous rate, the new rate copies both hourly amounts and gets a one-day range:
        /// a previous range ending on day D gives D+1 to D+1, and an open-ended previous range
        /// gives today to today. Without a previous rate, both dates are null and both amounts are
        /// zero. The note is always emptied.
        /// </summary>
        public static void InitNewHourlyRate(HourlyRateViewModel newHourlyRate, HourlyRateViewModel previousHourlyRate)
        {
            if (previousHourlyRate != null)
            {
                DateTime? validFromDate = previousHourlyRate.ValidFromDate;
                DateTime? validToDate = previousHourlyRate.ValidToDate;
                if (validToDate.HasValue)
                {
                    // AddDays keeps any time-of-day part of the previous end date, whereas
                    // DateTime.Today in the other branch is midnight.
                    validFromDate = validToDate.Value.AddDays(1);
                }
                else
                {
                    validFromDate = DateTime.Today;
                }

                validToDate = validFromDate;
                newHourlyRate.InternalHourlyRate = previousHourlyRate.InternalHourlyRate;
                newHourlyRate.ExternalHourlyRate = previousHourlyRate.ExternalHourlyRate;
                newHourlyRate.ValidFromDate = validFromDate;
                newHourlyRate.ValidToDate = validToDate;
            }
            else
            {
                newHourlyRate.ValidFromDate = null;
                newHourlyRate.ValidToDate = null;
                newHourlyRate.InternalHourlyRate = 0;
                newHourlyRate.ExternalHourlyRate = 0;
            }

            newHourlyRate.Note = "";
        }
        #endregion

        /// <summary>
        /// Compares date parts only and treats ranges as closed, with a null start taken as
        /// MinValue and a null end as MaxValue, so open ends overlap everything on that side. Two
        /// rates overlap when each starts on or before the other's end day. A rate ending on day 10
        /// overlaps one starting on day 10 but not one starting on day 11. An empty input returns
        /// true.
        /// </summary>
        public static bool HourlyRateIntervalsAreValid(IEnumerable<HourlyRateViewModel> hourlyRates)
        {
            var result = true;

            foreach (var hourlyRateToCheck in hourlyRates)
            {
                // The input is enumerated once per rate, so callers pass a materialized list.
                hourlyRateToCheck.HasIntervalOverlap = hourlyRates.Any(hourlyRate =>
                                                                       hourlyRate != hourlyRateToCheck &&
                                                                       (
                                                                        ((hourlyRateToCheck.ValidFromDate
                                                                              ?? DateTime.MinValue).Date
                                                                               .CompareTo((hourlyRate.ValidToDate
                                                                                               ?? DateTime.MaxValue)
                                                                                               .Date)
                                                                          <= 0) &&
                                                                         ((hourlyRate.ValidFromDate
                                                                              ?? DateTime.MinValue).Date
                                                                               .CompareTo((hourlyRateToCheck.ValidToDate
                                                                                               ?? DateTime.MaxValue)
                                                                                               .Date)
                                                                          <= 0))
                                                                       );


                // The flag is assigned before it is combined, so every rate gets
                // HasIntervalOverlap set even after the first overlap is found.
                result = result && !hourlyRateToCheck.HasIntervalOverlap;
            }

            return result;
        }

        /// <summary>
        /// Items that are not HourlyRateViewModel are ignored. SelfAndChildrenAreValid is read only
        /// when no ranges overlap.
        /// </summary>
        public static bool HourlyRateIntervalsAndSelfAreValid(ReadOnlyObservableCollection<ViewModel> hourlyRates)
        {
            var hourlyRateList = hourlyRates.OfType<HourlyRateViewModel>().ToList();

            if (HourlyRateIntervalsAreValid(hourlyRateList))
            {
                return !hourlyRateList.Any(h => !h.SelfAndChildrenAreValid);
            }

            return false;
        }

        /// <summary>
        /// Same check as the overload above, for a ViewModelCollection.
        /// </summary>
        public static bool HourlyRateIntervalsAndSelfAreValid(ViewModelCollection<ViewModel> hourlyRates)
        {
            var hourlyRateList = hourlyRates.OfType<HourlyRateViewModel>().ToList();

            if (HourlyRateIntervalsAreValid(hourlyRateList))
            {
                return !hourlyRateList.Any(h => !h.SelfAndChildrenAreValid);
            }

            return false;
        }

        /// <summary>
        /// Sorts the collection in place with the shared comparer when asked, then re-validates.
        /// </summary>
        public static void HandleHourlyRatesChange(this IViewModelWithHourlyRateDefinition context, ViewModelCollection<ViewModel> hourlyRatesCollection, bool sortCollection)
        {
            if (sortCollection)
            {
                hourlyRatesCollection.Sort((x, y) => hourlyHourComparer.Compare(x, y));
            }

            context.HourlyRatesAreValid = HourlyRateIntervalsAndSelfAreValid(hourlyRatesCollection);
        }

        /// <summary>
        /// For an Add, only the last of the new items gets the currency unit and becomes selected,
        /// and only if it is an hourly rate. Every action except Move re-validates without sorting.
        /// Move only changes order, which the overlap check does not depend on.
        /// </summary>
        public static void HourlyRatesCollectionChanged(this IViewModelWithHourlyRateDefinition context, ViewModelCollection<ViewModel> hourlyRatesCollection, NotifyCollectionChangedEventArgs e, string currencyUnit)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems?.Count > 0)
                {
                    if (e.NewItems[e.NewItems.Count - 1] is HourlyRateViewModel tableHourlyRateViewModel)
                    {
                        tableHourlyRateViewModel.ProjectCurrencyUnit = currencyUnit;
                        context.SelectedHourlyRate = tableHourlyRateViewModel;
                    }
                }
            }

            if (e.Action != NotifyCollectionChangedAction.Move)
            {
                HandleHourlyRatesChange(context, hourlyRatesCollection, false);
            }
        }

        /// <summary>
        /// Any null argument makes this a no-op. The selection is cleared before removal so the
        /// context does not keep pointing at the removed rate.
        /// </summary>
        public static void RemoveHourlyRate(this IViewModelWithHourlyRateDefinition context, ViewModelCollection<ViewModel> hourlyRatesCollection, ViewModel hourlyRateToRemove)
        {
            if (context is null)
            {
                return;
            }

            if (hourlyRatesCollection is null)
            {
                return;
            }

            if (hourlyRateToRemove is null)
            {
                return;
            }

            if (context.SelectedHourlyRate == hourlyRateToRemove)
            {
                context.SelectedHourlyRate = null;
            }

            hourlyRatesCollection.Remove(hourlyRateToRemove);
        }

        private static readonly HourlyRateComparer hourlyHourComparer = new();
    }
}
