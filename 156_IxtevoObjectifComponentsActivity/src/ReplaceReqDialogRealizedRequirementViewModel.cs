/*
 * Holds one realized-requirement entry of the replace dialog: a relative workload share and the id
 * of the requirement it belongs to. Both values are copied to and from the matching view data
 * unchanged. Each setter validates before firing a change, but both checks pass a null error, so
 * no validation error is ever set. The observed ids are this model's own EntityId and the
 * RequirementId, each only when not null.
 */
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceReqDialogRealizedRequirementViewData))]
    public class ReplaceReqDialogRealizedRequirementViewModel : ValidatingViewModel
    {
        #region Constructor
        public ReplaceReqDialogRealizedRequirementViewModel()
        {}
        #endregion

        #region Property Definitions
        private double _relativeWorkload;
        public double RelativeWorkload 
        {
            get
            {
                return _relativeWorkload;
            }
            // Exact double comparison: any difference, however small, counts as a change and is
            // validated and fired.
            set
            {
                if (_relativeWorkload != value)
                {
                    var oldValue = _relativeWorkload;
                    _relativeWorkload = value;
                    Validate();
                    FirePropertyChanged ("RelativeWorkload");
                    
                }
            }
        }

        private EntityId _requirementId;
        public EntityId RequirementId 
        {
            get
            {
                return _requirementId;
            }
            // Always stores and validates the new id. It fires only for null to an id, or for an
            // id that differs from the old one ignoring version. A version-only difference is
            // stored without a notification.
            set
            {
                var oldValue = _requirementId;
                _requirementId = value;
                Validate();
                if ((oldValue == null && _requirementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId)))
                    FirePropertyChanged ("RequirementId");
            }
        }

        #endregion

        #region Validation
        /// <summary>
        /// Both checks pass a null error, so running this only clears earlier errors for
        /// RelativeWorkload and RequirementId.
        /// </summary>
        protected override void Validate()
        {
            ValidateRelativeWorkload();
            ValidateRequirementId();
        }

        private void ValidateRelativeWorkload()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("RelativeWorkload", _error);
        }

        private void ValidateRequirementId()
        {
            string _error = null;
            SetValidationError("RequirementId", _error);
        }
        #endregion

        #region ViewDataMapping
        protected override void CopyFromViewData(ViewData viewData)
        {
            Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceReqDialogRealizedRequirementViewData _viewData = (Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceReqDialogRealizedRequirementViewData) viewData;
            this.RelativeWorkload = _viewData.RelativeWorkload;
            this.RequirementId = _viewData.RequirementId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceReqDialogRealizedRequirementViewData _viewData = (Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceReqDialogRealizedRequirementViewData) viewData;
            _viewData.RelativeWorkload = this.RelativeWorkload;
            _viewData.RequirementId = this.RequirementId;
        }

        /// <summary>
        /// Yields up to two ids; nulls are skipped, so an unsaved entry with no requirement yields
        /// nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) {
                // return observed Entities here. EntityId or IViewData.EntityIdRef should be returned for all AttachmentViewModels respective ValidAttachmentViewDatas.
                yield return EntityId;
            }

            if (RequirementId != null) { yield return RequirementId; }
        }
        #endregion
    }
}
