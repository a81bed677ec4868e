/*
 * Holds the grid settings of one requirements backlog package and moves them to and from
 * RequirementsBacklogPackageSettingsViewData: a ViewUuid, ColumnSettings and GroupByColumnSettings
 * strings, and a GridExpanded flag. Each setter acts only when the value changes: it reruns every
 * property check, then raises a change notification named after the property. CopyFromViewData
 * goes through those setters, so loading fires notifications only for values that differ.
 * CopyToViewData writes all four values back, changed or not.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels {

    [ViewModelAttribute(typeof(RequirementsBacklogPackageSettingsViewData))]
    public class RequirementsBacklogPackageSettingsViewModel : ValidatingViewModel {
        
        private string _viewUuid;

        public string ViewUuid {
            get {
                return _viewUuid;
            }

            set {
                // Strings compare by value, so assigning an equal string, or null over null,
                // returns without validating or notifying.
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
                // GridExpanded starts as false, so loading view data that holds false into a fresh
                // model raises no notification.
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

        public RequirementsBacklogPackageSettingsViewModel() {
        }

        /// <summary>
        /// Runs all four checks after any single change; each check passes null as the error for
        /// its own property name.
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
        /// The cast throws if another view data type is passed in. Values are applied in
        /// declaration order, each through its setter.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            RequirementsBacklogPackageSettingsViewData viewDataCasted = (RequirementsBacklogPackageSettingsViewData)viewData;
            ViewUuid = viewDataCasted.ViewUuid;
            ColumnSettings = viewDataCasted.ColumnSettings;
            GridExpanded = viewDataCasted.GridExpanded;
            GroupByColumnSettings = viewDataCasted.GroupByColumnSettings;
        }

        /// <summary>
        /// Copies every property onto the given view data, whether or not it changed since loading.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            RequirementsBacklogPackageSettingsViewData viewDataCasted = (RequirementsBacklogPackageSettingsViewData)viewData;
            viewDataCasted.ViewUuid = ViewUuid;
            viewDataCasted.ColumnSettings = ColumnSettings;
            viewDataCasted.GridExpanded = GridExpanded;
            viewDataCasted.GroupByColumnSettings = GroupByColumnSettings;
        }

        /// <summary>
        /// Yields EntityId alone when it is set, and an empty sequence while it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
        }
    }
}
