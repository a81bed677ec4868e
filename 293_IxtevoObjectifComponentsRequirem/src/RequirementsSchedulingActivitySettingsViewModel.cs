/*
 * Keeps the grid settings of a requirements scheduling activity and moves them to and from
 * RequirementsSchedulingActivitySettingsViewData: ViewUuid, ColumnSettings, GroupByColumnSettings
 * and a GridExpanded flag. Setters compare before assigning; on a real change they rerun all four
 * checks and then raise a notification carrying the property name. Loading from view data uses
 * those setters, so only differing values notify, while saving copies all four values
 * unconditionally.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels {

    [ViewModelAttribute(typeof(RequirementsSchedulingActivitySettingsViewData))]
    public class RequirementsSchedulingActivitySettingsViewModel : ValidatingViewModel {
        private string _viewUuid;
        public string ViewUuid {
            get {
                return _viewUuid;
            }
            set {
                // An equal string, including null replacing null, leaves the field untouched and
                // skips validation and notification.
                if (_viewUuid != value) {
                    _viewUuid = value;
                    Validate();
                    FirePropertyChanged("ViewUuid");
                }
            }
        }
        private string _columnSettings;
        public string ColumnSettings {
            get {
                return _columnSettings;
            }
            set {
                if (_columnSettings != value) {
                    _columnSettings = value;
                    Validate();
                    FirePropertyChanged("ColumnSettings");
                }
            }
        }
        private bool _gridExpanded;
        public bool GridExpanded {
            get {
                return _gridExpanded;
            }
            set {
                // Defaults to false, so a first load with false stays silent.
                if (_gridExpanded != value) {
                    _gridExpanded = value;
                    Validate();
                    FirePropertyChanged("GridExpanded");
                }
            }
        }
        private string _groupByColumnSettings;
        public string GroupByColumnSettings {
            get {
                return _groupByColumnSettings;
            }
            set {
                if (_groupByColumnSettings != value) {
                    _groupByColumnSettings = value;
                    Validate();
                    FirePropertyChanged("GroupByColumnSettings");
                }
            }
        }

        public RequirementsSchedulingActivitySettingsViewModel() {
        }

        /// <summary>
        /// Each setter triggers all four checks, not only the one for the property it changed.
        /// </summary>
        protected override void Validate() {
            ValidateViewUuid();
            ValidateColumnSettings();
            ValidateGridExpanded();
            ValidateGroupByColumnSettings();
        }

        private void ValidateViewUuid() {
            string validationError = null;
            SetValidationError("ViewUuid", validationError);
        }

        private void ValidateColumnSettings() {
            string validationError = null;
            SetValidationError("ColumnSettings", validationError);
        }

        private void ValidateGridExpanded() {
            string validationError = null;
            SetValidationError("GridExpanded", validationError);
        }

        private void ValidateGroupByColumnSettings() {
            string validationError = null;
            SetValidationError("GroupByColumnSettings", validationError);
        }
        
        /// <summary>
        /// Casting to the scheduling view data type throws for any other type. Properties are
        /// assigned through their setters in declaration order.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            RequirementsSchedulingActivitySettingsViewData viewDataCasted = (RequirementsSchedulingActivitySettingsViewData)viewData;
            ViewUuid = viewDataCasted.ViewUuid;
            ColumnSettings = viewDataCasted.ColumnSettings;
            GridExpanded = viewDataCasted.GridExpanded;
            GroupByColumnSettings = viewDataCasted.GroupByColumnSettings;
        }

        /// <summary>
        /// Writes all four values onto the target view data regardless of whether they changed.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            RequirementsSchedulingActivitySettingsViewData viewDataCasted = (RequirementsSchedulingActivitySettingsViewData)viewData;
            viewDataCasted.ViewUuid = ViewUuid;
            viewDataCasted.ColumnSettings = ColumnSettings;
            viewDataCasted.GridExpanded = GridExpanded;
            viewDataCasted.GroupByColumnSettings = GroupByColumnSettings;
        }

        /// <summary>
        /// Returns EntityId as the only observed id when it is set, and nothing while it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
        }
    }
}
