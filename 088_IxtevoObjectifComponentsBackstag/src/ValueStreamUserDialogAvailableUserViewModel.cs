/*
 * Holds one user offered in the value stream user dialog: ids, full name, a per-calendar table of
 * remaining working time, a portfolio flag and a child availabilities view model. CopyFromViewData
 * fills every property from ValueStreamUserDialogAvailableUserViewData, and CopyToViewData writes
 * them back, turning the child view model into its view data. Property setters call Validate,
 * which runs six per-property checks, and each of them passes a null error for its property.
 * GetObservedEntityIds lists the model's own, database user and user ids that are set.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels {

    /// <summary>
    /// Auto generated view model. DO NOT CHANGE!
    /// </summary>
    [ViewModel(typeof(ValueStreamUserDialogAvailableUserViewData))]
    public partial class ValueStreamUserDialogAvailableUserViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Maps a user calendar id to the maximum remaining working time for that calendar. The
        /// helper copies a value from it into a new project user calendar whose unit is hours.
        /// </summary>
        private Dictionary<Int64, Int64> _maxRemainingAvailableWorkingTimesByUserCalendarId;
        private bool _isPortfolioProjectUser;

        public ValueStreamUserDialogAvailableUserViewModel()
        {
        }

        /// <summary>
        /// Validates the entire view model and sets the validation error text
        /// </summary>
        protected override void Validate()
        {
            ValidateDatabaseUserId();
            ValidateMaxRemainingAvailableWorkingTimesByUserCalendarId();
            ValidateIsPortfolioProjectUser();
            ValidateFullName();
            ValidateUserId();
            ValidateUserAvailabilities();
            }

            private void ValidateDatabaseUserId()
            {
                string error = null;
                SetValidationError("DatabaseUserId", error);
            }
            private void ValidateMaxRemainingAvailableWorkingTimesByUserCalendarId()
            {
                string error = null;
                SetValidationError("MaxRemainingAvailableWorkingTimesByUserCalendarId", error);
            }
            private void ValidateIsPortfolioProjectUser()
            {
                string error = null;
                SetValidationError("IsPortfolioProjectUser", error);
            }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var actualData = (ValueStreamUserDialogAvailableUserViewData) viewData;
            // Each assignment goes through a setter, so Validate runs again during the copy: for
            // the id properties on every assignment, for the others only when the value changed.
            MaxRemainingAvailableWorkingTimesByUserCalendarId = actualData.MaxRemainingAvailableWorkingTimesByUserCalendarId;
            IsPortfolioProjectUser = actualData.IsPortfolioProjectUser;
            FullName = actualData.FullName;
            DatabaseUserId = actualData.DatabaseUserId;
            UserId = actualData.UserId;
            // Reuses or creates the child view model for the availabilities data, with this model
            // as its owner. Null data leaves the child null.
            UserAvailabilities = actualData.UserAvailabilities != null ? ViewModelFactory.GetOrCreate<UserAvailabilitiesViewModel>(this, actualData.UserAvailabilities) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var actualData = (ValueStreamUserDialogAvailableUserViewData) viewData;
            actualData.MaxRemainingAvailableWorkingTimesByUserCalendarId = MaxRemainingAvailableWorkingTimesByUserCalendarId;
            actualData.IsPortfolioProjectUser = IsPortfolioProjectUser;
            actualData.FullName = FullName;
            actualData.DatabaseUserId = DatabaseUserId;
            actualData.UserId = UserId;
            // Converts the child back into its view data, or writes null when there is no child.
            actualData.UserAvailabilities = UserAvailabilities != null ? UserAvailabilities.GetViewData<UserAvailabilitiesViewData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are left out, so the sequence may hold zero to three ids.
            if(EntityId != null) yield return EntityId;
            if(DatabaseUserId != null) yield return DatabaseUserId;
            if(UserId != null) yield return UserId;
        }

        }
    }
