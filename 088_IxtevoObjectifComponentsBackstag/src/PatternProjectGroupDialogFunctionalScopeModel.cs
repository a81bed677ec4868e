/*
 * Holds one functional scope for the pattern project group dialog, as a display name and an
 * EntityId. Both come in through CopyFromViewData, only FunctionalScopeId is written back to
 * PatternProjectGroupDialogFunctionalScopeData, and both the model's own entity and the scope
 * entity are reported for observation.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(PatternProjectGroupDialogFunctionalScopeData))]
    public class PatternProjectGroupDialogFunctionalScopeModel : ValidatingViewModel
    {

        private string _functionalScopeName;

        public string FunctionalScopeName
        {
            // Settable only within the assembly; changing the name raises a notification but does
            // not validate.
            get { return _functionalScopeName; }

            internal set
            {
                if (_functionalScopeName != value)
                {
                    _functionalScopeName = value;

                    FirePropertyChanged();
                }
            }
        }

        private EntityId _functionalScopeId;

        public EntityId FunctionalScopeId
        {
            get { return _functionalScopeId; }
            // Validate runs on every assignment, even an unchanged one. The notification fires
            // only when the id's identity changes, ignoring version, so a new version of the same
            // id is stored without notification.
            set
            {
                var oldFunctionalScopeId = _functionalScopeId;

                _functionalScopeId = value;

                Validate();

                if (oldFunctionalScopeId == null && _functionalScopeId != null ||
                    oldFunctionalScopeId != null && !oldFunctionalScopeId.EqualsIgnoreVersion(_functionalScopeId))
                {
                    FirePropertyChanged();
                }
            }
        }


        public PatternProjectGroupDialogFunctionalScopeModel()
        {
        }

        /// <summary>
        /// Each validator records a null error, clearing errors for the name and the id.
        /// </summary>
        protected override void Validate()
        {
            ValidateFunctionalScopeName();
            ValidateFunctionalScopeId();
        }

        private void ValidateFunctionalScopeName()
        {
            string errorMessage = null;
            SetValidationError(nameof(FunctionalScopeName), errorMessage);
        }
        
        private void ValidateFunctionalScopeId()
        {
            string errorMessage = null;
            SetValidationError(nameof(FunctionalScopeId), errorMessage);
        }

        /// <summary>
        /// The name is set before the id, and the id setter always validates, so each restore runs
        /// Validate at least once.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataConverted = (PatternProjectGroupDialogFunctionalScopeData)viewData;

            FunctionalScopeName = viewDataConverted.FunctionalScopeName;
            FunctionalScopeId = viewDataConverted.FunctionalScopeId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataConverted = (PatternProjectGroupDialogFunctionalScopeData)viewData;

            viewDataConverted.FunctionalScopeId = FunctionalScopeId;
        }

        /// <summary>
        /// Adds the scope entity to observation once FunctionalScopeId is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (FunctionalScopeId != null)
                yield return FunctionalScopeId;

        }

    }
}
