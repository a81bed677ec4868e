/*
 * Wraps one reference to a use case flow and one GUID in a validating view model, and keeps both
 * values in step with UseCaseFlowRshpViewData. CopyFromViewData assigns both values through their
 * setters, so a load runs validation and may raise change events. CopyToViewData writes the same
 * two values back. GetObservedEntityIds reports the model's own id and the referenced flow id, so
 * changes to either entity can be tracked.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof(UseCaseFlowRshpViewData))]
    public class UseCaseFlowRshpViewModel : ValidatingViewModel
    {
        #region Properties
        #region UseCaseFlowId
        private EntityId _useCaseFlowId;
        public EntityId UseCaseFlowId
        {
            get
            {
                return _useCaseFlowId;
            }
            set
            {
                var oldValue = _useCaseFlowId; 
                _useCaseFlowId = value;
                // Validation runs on every assignment, even when the new id equals the old one;
                // only the change notification below depends on a comparison.
                Validate();

                // Ids are compared with EqualsIgnoreVersion rather than by reference: going from
                // null to an id fires, going from null to null does not, and from a non-null id
                // the result is whatever EqualsIgnoreVersion returns for the new value.
                if ((oldValue == null && _useCaseFlowId != null) || 
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_useCaseFlowId)))
                {
                    FirePropertyChanged("UseCaseFlowId");
                }
			}
        }
        #endregion
        #endregion

        #region Methods
        #region Validation
        protected override void Validate()
        {
            ValidateUseCaseFlowId();
			ValidateUseCaseFlowIntermediaryId();
        }

        private void ValidateUseCaseFlowId()
        {
			string validationError = null;
            SetValidationError("UseCaseFlowId", validationError);
        }
        #endregion
        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            var useCaseFlowRshpViewData = (UseCaseFlowRshpViewData)viewData;
			UseCaseFlowId = useCaseFlowRshpViewData.UseCaseFlowId;
			UseCaseFlowIntermediaryId = useCaseFlowRshpViewData.UseCaseFlowIntermediaryId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var useCaseFlowRshpViewData = (UseCaseFlowRshpViewData)viewData;
			useCaseFlowRshpViewData.UseCaseFlowId = UseCaseFlowId;
			useCaseFlowRshpViewData.UseCaseFlowIntermediaryId = UseCaseFlowIntermediaryId;
        }

        /// <summary>
        /// Lazy iterator that skips null ids, so a model with neither id set yields an empty
        /// sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (UseCaseFlowId != null)
            {
                yield return UseCaseFlowId;
            }
        }

        #region UseCaseFlowIntermediaryId
        private System.Guid _useCaseFlowIntermediaryId;
        public System.Guid UseCaseFlowIntermediaryId
        { 
		 get
            {
                return _useCaseFlowIntermediaryId;
            }
			set
            {
                // Guid is a value type, so this inequality compares contents; assigning an equal
                // Guid skips both validation and the event.
                if (_useCaseFlowIntermediaryId != value)
                {
                    var oldValue = _useCaseFlowIntermediaryId;
					_useCaseFlowIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("UseCaseFlowIntermediaryId");
                }
            }
		}


		private void ValidateUseCaseFlowIntermediaryId(){
			string validationError = null;
			SetValidationError("UseCaseFlowIntermediaryId", validationError);
		}
		#endregion
	}
}
