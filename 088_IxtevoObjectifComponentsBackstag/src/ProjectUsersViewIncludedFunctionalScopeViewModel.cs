/*
 * Carries a pair of functional scopes, one included in another, each with a display name and an
 * entity id, mapped to and from ProjectUsersViewIncludedFunctionalScopeViewData. The names can
 * only be set inside the assembly and are read from the view data but not written back, whereas
 * both ids go in both directions. The id setters always store the value and validate, but raise
 * PropertyChanged only when EqualsIgnoreVersion reports a difference. The observed ids are the
 * model's own EntityId and both scope ids, and only the included scope's id is returned as the
 * deviance command context.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(ProjectUsersViewIncludedFunctionalScopeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ProjectUsersViewIncludedFunctionalScopeViewModel : ValidatingViewModel
    {
        private string _includingFunctionalScopeName;
        private string _includedFunctionalScopeName;
        private EntityId _includingFunctionalScopeId;
        private EntityId _includedFunctionalScopeId;

        /// <summary>
        /// Gets or sets the name of the functional scope that the included functional scope is part of
        /// </summary>
        public string IncludingFunctionalScopeName
        {
            get
            {
                return _includingFunctionalScopeName;
            }
            internal set
            {
                // Ordinal comparison; unlike the id setters, the name setters never call Validate.
                if (_includingFunctionalScopeName != value)
                {
                    _includingFunctionalScopeName = value;
                    FirePropertyChanged(nameof(IncludingFunctionalScopeName));
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the included functional scope
        /// </summary>
        public string IncludedFunctionalScopeName
        {
            get
            {
                return _includedFunctionalScopeName;
            }
            internal set
            {
                if (_includedFunctionalScopeName != value)
                {
                    _includedFunctionalScopeName = value;
                    FirePropertyChanged(nameof(IncludedFunctionalScopeName));
                }
            }
        }

        /// <summary>
        /// Gets or sets the entity id of the functional scope that the included functional scope is part of
        /// </summary>
        public EntityId IncludingFunctionalScopeId
        {
            get
            {
                return _includingFunctionalScopeId;
            }
            set
            {
                // The old value is kept so it can be compared after storing; the new value is
                // stored and validated on every assignment, even an identical one.
                EntityId oldValue = _includingFunctionalScopeId;
                _includingFunctionalScopeId = value;
                Validate();

                // Examples: null to X raises the event; X at one version to X at another is equal
                // ignoring version, so no event fires although the newer id is stored; null to
                // null raises nothing.
                if ((oldValue == null && _includingFunctionalScopeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_includingFunctionalScopeId)))
                {
                    FirePropertyChanged(nameof(IncludingFunctionalScopeId));
                }
            }
        }

        /// <summary>
        /// Gets or sets the entity id of the included functional scope
        /// </summary>
        public EntityId IncludedFunctionalScopeId
        {
            get
            {
                return _includedFunctionalScopeId;
            }
            set
            {
                EntityId oldValue = _includedFunctionalScopeId;
                _includedFunctionalScopeId = value;
                Validate();

                // Same rules as the including id: null to X notifies, a version-only change stores
                // silently, and null to null does nothing.
                if ((oldValue == null && _includedFunctionalScopeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_includedFunctionalScopeId)))
                {
                    FirePropertyChanged(nameof(IncludedFunctionalScopeId));
                }
            }
        }

        public ProjectUsersViewIncludedFunctionalScopeViewModel()
        {
        }

        protected override void Validate()
        {
            // All four validators run in this fixed order whenever either id is assigned.
            ValidateIncludingFunctionalScopeName();
            ValidateIncludedFunctionalScopeName();
            ValidateIncludingFunctionalScopeId();
            ValidateIncludedFunctionalScopeId();
        }

        private void ValidateIncludingFunctionalScopeName()
        {
            string errorMessage = null;

            SetValidationError(nameof(IncludingFunctionalScopeName), errorMessage);
        }

        private void ValidateIncludedFunctionalScopeName()
        {
            string errorMessage = null;

            SetValidationError(nameof(IncludedFunctionalScopeName), errorMessage);
        }

        private void ValidateIncludingFunctionalScopeId()
        {
            string errorMessage = null;

            SetValidationError(nameof(IncludingFunctionalScopeId), errorMessage);
        }

        private void ValidateIncludedFunctionalScopeId()
        {
            string errorMessage = null;

            SetValidationError(nameof(IncludedFunctionalScopeId), errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (ProjectUsersViewIncludedFunctionalScopeViewData)viewData;

            // The names go through the internal setters without validation; each of the two id
            // assignments that follow triggers a full Validate.
            IncludingFunctionalScopeName = viewDataTyped.IncludingFunctionalScopeName;
            IncludedFunctionalScopeName = viewDataTyped.IncludedFunctionalScopeName;

            IncludingFunctionalScopeId = viewDataTyped.IncludingFunctionalScopeId;
            IncludedFunctionalScopeId = viewDataTyped.IncludedFunctionalScopeId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (ProjectUsersViewIncludedFunctionalScopeViewData)viewData;

            // Only the ids are written back; the names flow one way, from view data into this
            // model.
            viewDataTyped.IncludingFunctionalScopeId = IncludingFunctionalScopeId;
            viewDataTyped.IncludedFunctionalScopeId = IncludedFunctionalScopeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Ids are yielded in the order own, including, included, skipping nulls, so the
            // sequence holds zero to three ids.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (IncludingFunctionalScopeId != null)
            {
                yield return IncludingFunctionalScopeId;
            }

            if (IncludedFunctionalScopeId != null)
            {
                yield return IncludedFunctionalScopeId;
            }
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Always yields exactly one element, even when IncludedFunctionalScopeId is null.
            yield return IncludedFunctionalScopeId;
        }
    }
}
