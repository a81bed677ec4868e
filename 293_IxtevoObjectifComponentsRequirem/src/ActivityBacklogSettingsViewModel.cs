/*
 * Holds two settings for an activity backlog view, a ViewUuid string and a GridHeadersExpanded
 * flag, and moves them to and from ActivityBacklogSettingsViewData. Each setter acts only when the
 * value changes: it reruns validation, then raises a change notification named after the property.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels {

    [ViewModelAttribute(typeof(ActivityBacklogSettingsViewData))]
    public class ActivityBacklogSettingsViewModel : ValidatingViewModel {
        private string _viewUuid;
        public string ViewUuid {
            get {
                return _viewUuid;
            }
            set {
                // Strings compare by value here, so assigning an equal string, or null over null,
                // returns without validating or notifying.
                if (_viewUuid != value) {
                    _viewUuid = value;
                    Validate();
                    FirePropertyChanged("ViewUuid");
                }
            }
        }
        private bool _gridHeadersExpanded;
        public bool GridHeadersExpanded {
            get {
                return _gridHeadersExpanded;
            }
            set {
                if (_gridHeadersExpanded != value) {
                    _gridHeadersExpanded = value;
                    Validate();
                    FirePropertyChanged("GridHeadersExpanded");
                }
            }
        }

        public ActivityBacklogSettingsViewModel() {
        }

        /// <summary>
        /// Both per-property checks rerun after any single change, because each setter calls this
        /// method.
        /// </summary>
        protected override void Validate() {
            ValidateViewUuid();
            ValidateGridHeadersExpanded();
        }

        private void ValidateViewUuid() {
            string validationError = null;
            SetValidationError("ViewUuid", validationError);
        }

        private void ValidateGridHeadersExpanded() {
            string validationError = null;
            SetValidationError("GridHeadersExpanded", validationError);
        }
        
        /// <summary>
        /// Goes through the setters rather than the fields, so loading view data validates and
        /// raises notifications only for values that actually differ.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            ActivityBacklogSettingsViewData viewDataCasted = (ActivityBacklogSettingsViewData)viewData;
            ViewUuid = viewDataCasted.ViewUuid;
            GridHeadersExpanded = viewDataCasted.GridHeadersExpanded;
        }

        protected override void CopyToViewData(ViewData viewData) {
            ActivityBacklogSettingsViewData viewDataCasted = (ActivityBacklogSettingsViewData)viewData;
            viewDataCasted.ViewUuid = ViewUuid;
            viewDataCasted.GridHeadersExpanded = GridHeadersExpanded;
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
