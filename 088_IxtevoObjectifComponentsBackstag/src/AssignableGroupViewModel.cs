/*
 * A view model for one assignable group. It copies the group's name, relative availability,
 * maximum allowed availability and stereotype hierarchy from its view data, and tracks
 * per-property validation errors for them. Each setter that changes a value re-runs all four
 * validators and then raises a change notification. Only the name and the relative availability
 * are written back to the view data.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof (AssignableGroupViewData))]
    public class AssignableGroupViewModel : ValidatingViewModel
    {
        private string _name;
        private double _relativeAvailability;
        private double _maxAvailableRelativeAvailability;
        private string _stereoTypeHierarchy;
        public AssignableGroupViewModel() { }

        /// <summary>
        /// Sets the maximum before the relative availability, so the Validate run triggered by a
        /// changed relative value already compares against the new maximum. Setters that receive an
        /// unchanged value skip validation entirely.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (AssignableGroupViewData) viewData;

            Name = data.Name;
            MaxAvailableRelativeAvailability = data.MaxAvailableRelativeAvailability;
            RelativeAvailability = data.RelativeAvailability;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// Yields the group's own EntityId, or an empty sequence when it has none.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if(_name != value)
                {
                    _ = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public double RelativeAvailability
        {
            get { return _relativeAvailability; }
            set
            {
                if(_relativeAvailability != value)
                {
                    _ = _relativeAvailability;
                    _relativeAvailability = value;
                    Validate();
                    FirePropertyChanged("RelativeAvailability");
                }
            }
        }

        /// <summary>
        /// Reads the base validity directly and skips the PropagateDialogValidation step that
        /// IsValid performs.
        /// </summary>
        public bool SelfAndChildrenAreValid { get { return base.IsValid; } }
        public override bool IsValid
        {
            get
            {
                // Runs before the base result is read, so the returned validity includes whatever
                // that propagation changes.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// All four validators run on every call, so changing any one property refreshes the errors
        /// of all of them.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateMaxAvailableRelativeAvailability();
            ValidateRelativeAvailability();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            string error = null;

            SetValidationError("Name", error);
        }
        
        /// <summary>
        /// The bounds check runs second and overwrites the too-high message. For example, relative
        /// 1.2 with maximum 0.8 first yields the too-high message, then ends with the out-of-bounds
        /// message. Relative 0.9 with maximum 0.8 keeps the too-high message, with the maximum
        /// shown as 80.
        /// </summary>
        private void ValidateRelativeAvailability()
        {
            string error = null;
            if(_relativeAvailability > _maxAvailableRelativeAvailability)
            {
                error = string.Format(LocalizationService.Localize("ProjectGroupMember_Validation_RelativeAvailabilityTooHigh_Group"), _maxAvailableRelativeAvailability * 100);
            }
            // Valid range is 0 to 1 inclusive, a fraction rather than a percentage.
            if(_relativeAvailability < 0 || _relativeAvailability > 1)
            {
                error = LocalizationService.Localize("ProjectGroupMember_Validation_RelativeAvailabilityOutOfBounds");
            }

            SetValidationError("RelativeAvailability", error);
        }

        /// <summary>
        /// MaxAvailableRelativeAvailability and StereoTypeHierarchy are not copied back; they flow
        /// only from view data to this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (AssignableGroupViewData) viewData;

            data.Name = Name;
            data.RelativeAvailability = RelativeAvailability;
        }

        public double MaxAvailableRelativeAvailability
        {
            get { return _maxAvailableRelativeAvailability; }
            set
            {
                if(_maxAvailableRelativeAvailability != value)
                {
                    _ = _maxAvailableRelativeAvailability;
                    _maxAvailableRelativeAvailability = value;
                    Validate();
                    FirePropertyChanged("MaxAvailableRelativeAvailability");
                }
            }
        }
        private void ValidateMaxAvailableRelativeAvailability()
        {
            string error = null;

            SetValidationError("MaxAvailableRelativeAvailability", error);
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if(_stereoTypeHierarchy != value)
                {
                    _ = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        private void ValidateStereoTypeHierarchy()
        {
            string error = null;

            SetValidationError("StereoTypeHierarchy", error);
        }
    }
}
