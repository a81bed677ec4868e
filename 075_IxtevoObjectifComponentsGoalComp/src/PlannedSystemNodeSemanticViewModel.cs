/*
 * Mirrors PlannedSystemNodeSemanticViewData into bindable properties: description, name,
 * stereotype name and id, and a query-only flag. CopyFromViewData assigns every field through its
 * setter. Every setter except StereoTypeName's reruns Validate before raising a change
 * notification. All five validators write a null error, so this model carries no validation errors
 * of its own. CopyToViewData returns everything except the stereotype name. The observed entities
 * are the model's own id and, when present, the stereotype id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// View model describing the semantics of a planned system node.
    /// </summary>
    [ViewModel(typeof(PlannedSystemNodeSemanticViewData))]
    public class PlannedSystemNodeSemanticViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlannedSystemNodeSemanticViewModel" /> class.
        /// </summary>
        public PlannedSystemNodeSemanticViewModel()
        {
        }

        private string _description;

        /// <summary>
        /// Description property.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                // String content comparison, so an equal value neither revalidates nor notifies.
                if (_description != value)
                {
                    var oldValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged(nameof(Description));
                }
            }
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
                // Same content comparison as Description; only a real change triggers Validate and
                // the notification.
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
                // The internal setter only notifies; it does not run Validate.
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
                // The field and the validation run happen on every assignment, even when the check
                // below decides not to notify.
                _stereoTypeId = value;
                Validate();
                // Notifies on null to value, or on a difference that ignores version. Example: an
                // id for the same entity moving from version 2 to version 5 is stored, but raises
                // no StereoTypeId notification.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        private bool _isQueryOnly;
        /// <summary>
        /// IsQueryOnly property.
        /// </summary>
        public bool IsQueryOnly
        {
            get { return _isQueryOnly; }
            set
            {
                // Value comparison on the flag; toggling it reruns the full Validate.
                if (_isQueryOnly != value)
                {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }
        /// <summary>
        /// See base class overview.
        /// </summary>
        protected override void Validate()
        {
            // Runs every validator on any property change, keeping all error slots in step with
            // the current values.
            ValidateDescription();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
        }
        private void ValidateDescription()
        {
            string error = null;
            // Each validator here writes a null error for its property, which replaces any earlier
            // error for that property.
            SetValidationError(nameof(Description), error);
        }
        private void ValidateName()
        {
            string error = null;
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
        private void ValidateIsQueryOnly()
        {
            string error = null;
            SetValidationError(nameof(IsQueryOnly), error);
        }

        /// <summary>
        /// See base class for overview.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Use this function to update the view model with data from the corresponding view data.
            var typedData = (PlannedSystemNodeSemanticViewData)viewData;
            // Each setter validates and notifies on a real change, so one copy can run Validate up
            // to four times. StereoTypeName is the exception, because its setter does not
            // validate.
            Description = typedData.Description;
            Name = typedData.Name;
            StereoTypeName = typedData.StereoTypeName;
            StereoTypeId = typedData.StereoTypeId;
            IsQueryOnly = typedData.IsQueryOnly;

        }

        /// <summary>
        /// See base class for overview
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Use this function to update the corresponding view data with data from this view model.
            PlannedSystemNodeSemanticViewData typedViewData = (PlannedSystemNodeSemanticViewData)viewData;
            // Writes back description, name, stereotype id and flag. The stereotype name goes only
            // from view data into this model.
            typedViewData.Description = Description;
            typedViewData.Name = Name;
            typedViewData.StereoTypeId = StereoTypeId;
            typedViewData.IsQueryOnly = IsQueryOnly;

        }

        /// <summary>
        /// See base class overview
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the model's id and then the stereotype id, each only when non-null.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
