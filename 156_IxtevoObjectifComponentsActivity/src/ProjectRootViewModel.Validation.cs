/*
 * Declares the partial change hooks and per-property validators for the project root's core
 * fields: name, root activities, additional values, expansion, identity, stereotype, project kind,
 * calculated and plain dates, progress and the single root activity. It also writes edited state
 * back into view data. Every validator passes a null message to SetValidationError, so a full
 * Validate pass clears these properties' errors rather than raising any. CopyToViewData writes
 * back only a few fields; the others flow one way, from view data into the model.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    public partial class ProjectRootViewModel
    {
        /// <summary>
        /// The Name setter calls these hooks before and after assigning the field, and then runs
        /// Validate.
        /// </summary>
        partial void OnNameChanging(string value);

        partial void OnNameChanged();

        private void ValidateName()
        {
            string msg = null;
            SetValidationError(nameof(Name), msg);
        }

        /// <summary>
        /// The hooks take the collection type that backs RootActivities. Its validator, like all
        /// the others in this file, only clears the error.
        /// </summary>
        partial void OnRootActivitiesCollectionChanging(ViewModelCollection<ActivityViewModel> value);

        partial void OnRootActivitiesCollectionChanged();

        private void ValidateRootActivities()
        {
            string msg = null;
            SetValidationError(nameof(RootActivities), msg);
        }

        partial void OnAdditionalValuesChanging(Dictionary<string, object> value);

        partial void OnAdditionalValuesChanged();

        private void ValidateAdditionalValues()
        {
            string msg = null;
            SetValidationError(nameof(AdditionalValues), msg);
        }

        partial void OnIsExpandedChanging(bool value);

        partial void OnIsExpandedChanged();

        private void ValidateIsExpanded()
        {
            string msg = null;
            SetValidationError(nameof(IsExpanded), msg);
        }

        partial void OnUuidChanging(Guid value);

        partial void OnUuidChanged();

        private void ValidateUuid()
        {
            string msg = null;
            SetValidationError(nameof(Uuid), msg);
        }

        partial void OnStereoTypeHierarchyChanging(string value);

        partial void OnStereoTypeHierarchyChanged();

        private void ValidateStereoTypeHierarchy()
        {
            string msg = null;
            SetValidationError(nameof(StereoTypeHierarchy), msg);
        }

        partial void OnStereoTypeNameChanging(string value);

        partial void OnStereoTypeNameChanged();

        private void ValidateStereoTypeName()
        {
            string msg = null;
            SetValidationError(nameof(StereoTypeName), msg);
        }

        partial void OnStereoTypeIdChanging(EntityId value);

        partial void OnStereoTypeIdChanged();

        private void ValidateStereoTypeId()
        {
            string msg = null;
            SetValidationError(nameof(StereoTypeId), msg);
        }

        partial void OnProjectKindChanging(ProjectKind value);

        partial void OnProjectKindChanged();

        private void ValidateProjectKind()
        {
            string msg = null;
            SetValidationError(nameof(ProjectKind), msg);
        }

        /// <summary>
        /// The calculated dates are DateTime, not DateTime?, so their hooks receive non-null
        /// values; BaselineStartDate and BaselineEndDate treat default(DateTime) as unset.
        /// </summary>
        partial void OnCalculatedStartDateChanging(DateTime value);

        partial void OnCalculatedStartDateChanged();

        private void ValidateCalculatedStartDate()
        {
            string msg = null;
            SetValidationError(nameof(CalculatedStartDate), msg);
        }

        partial void OnCalculatedEndDateChanging(DateTime value);

        partial void OnCalculatedEndDateChanged();

        private void ValidateCalculatedEndDate()
        {
            string msg = null;
            SetValidationError(nameof(CalculatedEndDate), msg);
        }

        partial void OnStartDateChanging(DateTime? value);

        partial void OnStartDateChanged();

        private void ValidateStartDate()
        {
            string msg = null;
            SetValidationError(nameof(StartDate), msg);
        }

        partial void OnEndDateChanging(DateTime? value);

        partial void OnEndDateChanged();

        private void ValidateEndDate()
        {
            string msg = null;
            SetValidationError(nameof(EndDate), msg);
        }

        partial void OnPercentageDoneChanging(long value);

        partial void OnPercentageDoneChanged();

        private void ValidatePercentageDone()
        {
            string msg = null;
            SetValidationError(nameof(PercentageDone), msg);
        }

        partial void OnSingleRootActivityIdChanging(EntityId value);

        partial void OnSingleRootActivityIdChanged();

        private void ValidateSingleRootActivityId()
        {
            string msg = null;
            SetValidationError(nameof(SingleRootActivityId), msg);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any view data that is not ProjectRootViewData.
        /// Only the name, the root activities, AdditionalValues and TopMostCustomizedViewTypeUuid
        /// are written back.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProjectRootViewData)viewData;
            data.Name = Name;
            // Root activities are converted through the collection's own GetViewDataCollection
            // rather than being copied item by item here.
            data.RootActivities = _rootActivities.GetViewDataCollection<ActivityViewData>();
            data.AdditionalValues = AdditionalValues;
            data.TopMostCustomizedViewTypeUuid = TopMostCustomizedViewTypeUuid;
        }
    }
}
