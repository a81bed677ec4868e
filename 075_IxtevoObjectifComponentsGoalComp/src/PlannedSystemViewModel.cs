/*
 * Mirrors PlannedSystemViewData into bindable properties: a name, a stereotype name and id, and a
 * stereotype hierarchy string. The model is marked for generic and dynamic commands as its first
 * extension kind. CopyFromViewData assigns all four fields through their setters. Each setter
 * except StereoTypeName's reruns Validate on a change before notifying. Every validator writes a
 * null error. Only the name and the stereotype id are copied back to view data. The observed
 * entities are the model's own id and the stereotype id when present.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// View model describing a planned system.
    /// </summary>
    [ViewModel(typeof(PlannedSystemViewData))]
    [ViewModelCommandSettings(firstExtensionKind: SupportedExtendedViewModelCommandKind.Generic |
                                                SupportedExtendedViewModelCommandKind.Dynamic)]
    public class PlannedSystemViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlannedSystemViewModel" /> class.
        /// </summary>
        public PlannedSystemViewModel()
        {
        }

        private string _name;

        /// <summary>
        /// Name property.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Compares string content, so an equal name neither revalidates nor notifies.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private string _stereoTypeName;

        /// <summary>
        /// StereoTypeName property.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                // The internal setter raises a notification on change but skips Validate.
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private EntityId _stereoTypeId;

        /// <summary>
        /// StereoTypeId property.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId oldValue = _stereoTypeId;
                // Always stores the new id and revalidates; the check below only controls the
                // notification.
                _stereoTypeId = value;
                Validate();
                // Notifies on null to value, or on a difference ignoring version. Example: the
                // same entity's id moving from version 1 to version 2 updates the field silently.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        /// <summary>
        /// See base class overview.
        /// </summary>
        protected override void Validate()
        {
            // Runs all four validators, including the hierarchy validator declared further down,
            // on every validating change.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }
        private void ValidateName()
        {
            string error = null;
            // A null error here means Name never carries a validation error from this model.
            SetValidationError(nameof(Name), error);
        }
        private void ValidateStereoTypeName()
        {
            string error = null;

            SetValidationError(nameof(StereoTypeName), error);
        }
        private void ValidateStereoTypeId()
        {
            string error = null;

            SetValidationError(nameof(StereoTypeId), error);
        }

        /// <summary>
        /// See base class for overview.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Use this function to update the view model with data from the corresponding view data.
            var typedData = (PlannedSystemViewData)viewData;
            // Each assignment goes through its setter, so a copy that changes all four fields runs
            // Validate three times. StereoTypeName's setter is the one that does not validate.
            Name = typedData.Name;
            StereoTypeName = typedData.StereoTypeName;
            StereoTypeId = typedData.StereoTypeId;
            StereoTypeHierarchy = typedData.StereoTypeHierarchy;

        }

        /// <summary>
        /// See base class for overview
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Use this function to update the corresponding view data with data from this view model.
            PlannedSystemViewData typedViewData = (PlannedSystemViewData)viewData;
            // Only the name and stereotype id go back. The stereotype name and hierarchy flow only
            // from view data into this model.
            typedViewData.Name = Name;
            typedViewData.StereoTypeId = StereoTypeId;

        }

        /// <summary>
        /// See base class overview
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the model's id and then the stereotype id, each only when non-null; the
            // hierarchy is not an observed entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        private string _stereoTypeHierarchy;

        /// <summary>
        /// StereoTypeHierarchy property.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // String content comparison; only a real change reruns Validate and notifies.
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }
        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            // Writes a null error, so the hierarchy never reports a validation problem.
            SetValidationError(nameof(StereoTypeHierarchy), error);
        }
    }
}
