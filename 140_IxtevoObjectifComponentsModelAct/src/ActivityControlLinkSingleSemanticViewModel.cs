/*
 * Holds the fields of a single control link between two activity elements for editing, and keeps
 * them in step with an ActivityControlLinkSingleSemanticViewData. CopyFromViewData loads every
 * field through the property setters. Each public setter that sees a change reruns Validate and
 * raises a change notification, while the stereotype and element-name properties, whose setters
 * are internal, only notify. CopyToViewData writes back just the editable fields and IsQueryOnly.
 * Validate walks one validator per property, each of which passes a null message to
 * SetValidationError, and GetObservedEntityIds reports the link's own id and the non-null ids it
 * refers to.
 */
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// The attribute pairs this view model with ActivityControlLinkSingleSemanticViewData, the type
    /// that both copy methods cast their argument to.
    /// </summary>
    [ViewModel(typeof(ActivityControlLinkSingleSemanticViewData))]
    public class ActivityControlLinkSingleSemanticViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Create instance of ActivityControlLinkSingleSemanticViewModel.
        /// </summary>
        public ActivityControlLinkSingleSemanticViewModel()
          : base()
        {
        }
        private string _name;
        /// <summary>
        /// Name for the activity control link single semantic instance.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // String == compares by value, so assigning an equal string, or null over null,
                // returns without validating or notifying.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    // Validate runs before FirePropertyChanged, so the validation entries for the
                    // new value are already set when listeners react to the change.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        private string _stereoTypeName;
        /// <summary>
        /// Stereo Type Name for the activity control link single semantic instance.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Only code inside this assembly can set the stereotype name, and unlike Name this
            // setter skips Validate and just notifies on a real change.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        private EntityId _stereoTypeId;
        /// <summary>
        /// Stereo Type Identifier for the activity control link single semantic instance.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The new id is stored before the comparison, so the field always takes the
                // incoming instance even when no notification follows.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Notification fires when the id goes from null to non-null, or when
                // EqualsIgnoreVersion reports the old and new ids as different. Null to null fires
                // nothing, and an id that EqualsIgnoreVersion treats as equal replaces the stored
                // one silently.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        private string _targetActivityElementName;
        /// <summary>
        /// Target Activity Element Name for the activity control link single semantic instance.
        /// </summary>
        public string TargetActivityElementName
        {
            get { return _targetActivityElementName; }
            internal set
            {
                if (_targetActivityElementName != value)
                {
                    _targetActivityElementName = value;
                    FirePropertyChanged("TargetActivityElementName");
                }
            }
        }
        private string _sourceActivityElementName;
        /// <summary>
        /// Source Activity Element Name for the activity control link single semantic instance.
        /// </summary>
        public string SourceActivityElementName
        {
            get { return _sourceActivityElementName; }
            internal set
            {
                if (_sourceActivityElementName != value)
                {
                    _sourceActivityElementName = value;
                    FirePropertyChanged("SourceActivityElementName");
                }
            }
        }
        private EntityId _targetActivityElementId;
        /// <summary>
        /// Target Activity Element for the activity control link single semantic instance.
        /// </summary>
        public EntityId TargetActivityElementId
        {
            get { return _targetActivityElementId; }
            set
            {
                EntityId oldValue = _targetActivityElementId;
                _targetActivityElementId = value;
                // Unlike the string setters, Validate runs on every assignment, including one that
                // passes the same id again.
                Validate();
                if ((oldValue == null && _targetActivityElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetActivityElementId)))
                {
                    FirePropertyChanged("TargetActivityElementId");
                }
            }
        }
        private EntityId _sourceActivityElementId;
        /// <summary>
        /// Source Activity Element for the activity control link single semantic instance.
        /// </summary>
        public EntityId SourceActivityElementId
        {
            get { return _sourceActivityElementId; }
            set
            {
                EntityId oldValue = _sourceActivityElementId;
                _sourceActivityElementId = value;
                Validate();
                if ((oldValue == null && _sourceActivityElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceActivityElementId)))
                {
                    FirePropertyChanged("SourceActivityElementId");
                }
            }
        }
        private string _guard;
        /// <summary>
        /// Guard for the activity control link single semantic instance.
        /// </summary>
        public string Guard
        {
            get { return _guard; }
            set
            {
                if (_guard != value)
                {
                    string oldValue = _guard;
                    _guard = value;
                    Validate();
                    FirePropertyChanged("Guard");
                }
            }
        }
        private string _note;
        /// <summary>
        /// Note for the activity control link single semantic instance.
        /// </summary>
        public string Note
        {
            get { return _note; }
            set
            {
                if (_note != value)
                {
                    string oldValue = _note;
                    _note = value;
                    Validate();
                    FirePropertyChanged("Note");
                }
            }
        }
        /// <summary>
        /// Validate the ActivityControlLinkSingleSemanticViewData.
        /// </summary>
        protected override void Validate()
        {
            // Every call reruns all ten field validators, so a change to any one property
            // refreshes the error entry of every property, not just the one that changed.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateTargetActivityElementName();
            ValidateSourceActivityElementName();
            ValidateTargetActivityElementId();
            ValidateSourceActivityElementId();
            ValidateGuard();
            ValidateNote();
            ValidateIsQueryOnly();
        }
        private void ValidateName()
        {
            // The message is left null, so each pass hands SetValidationError a null message for
            // Name; the validators below follow the same pattern under their own property names.
            string validationErrorMessage = null;
            SetValidationError("Name", validationErrorMessage);
        }
        private void ValidateStereoTypeName()
        {
            string validationErrorMessage = null;
            SetValidationError("StereoTypeName", validationErrorMessage);
        }
        private void ValidateStereoTypeId()
        {
            string validationErrorMessage = null;
            SetValidationError("StereoTypeId", validationErrorMessage);
        }
        private void ValidateTargetActivityElementName()
        {
            string validationErrorMessage = null;
            SetValidationError("TargetActivityElementName", validationErrorMessage);
        }
        private void ValidateSourceActivityElementName()
        {
            string validationErrorMessage = null;
            SetValidationError("SourceActivityElementName", validationErrorMessage);
        }
        private void ValidateTargetActivityElementId()
        {
            string validationErrorMessage = null;
            SetValidationError("TargetActivityElementId", validationErrorMessage);
        }
        private void ValidateSourceActivityElementId()
        {
            string validationErrorMessage = null;
            SetValidationError("SourceActivityElementId", validationErrorMessage);
        }
        private void ValidateGuard()
        {
            string validationErrorMessage = null;
            SetValidationError("Guard", validationErrorMessage);
        }
        private void ValidateNote()
        {
            string validationErrorMessage = null;
            SetValidationError("Note", validationErrorMessage);
        }
        /// <summary>
        /// Map the ActivityControlLinkSingleSemanticViewData into this viewmodel.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if a ViewData of another type is passed in.
            ActivityControlLinkSingleSemanticViewData realViewData = (ActivityControlLinkSingleSemanticViewData)viewData;
            // Values are assigned through the properties, so every changed public field triggers
            // its own Validate and change notification; loading one view data object can therefore
            // run Validate several times.
            this.Name = realViewData.Name;
            // StereoTypeId, StereoTypeName and the two element names go through the internal
            // setters, which notify without validating.
            this.StereoTypeId = realViewData.StereoTypeId;
            this.StereoTypeName = realViewData.StereoTypeName;
            this.TargetActivityElementId = realViewData.TargetActivityElementId;
            this.TargetActivityElementName = realViewData.TargetActivityElementName;
            this.SourceActivityElementId = realViewData.SourceActivityElementId;
            this.SourceActivityElementName = realViewData.SourceActivityElementName;
            this.Guard = realViewData.Guard;
            this.IsQueryOnly = realViewData.IsQueryOnly;
            this.Note = realViewData.Note;
        }
        /// <summary>
        /// Map this viewmodel into ActivityControlLinkSingleSemanticViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only Name, the two element ids, Guard, Note and IsQueryOnly are written back. The
            // stereotype id and name and the two element names stay as they already are in the
            // view data object.
            ActivityControlLinkSingleSemanticViewData realViewData = (ActivityControlLinkSingleSemanticViewData)viewData;
            realViewData.Name = this.Name;
            realViewData.TargetActivityElementId = this.TargetActivityElementId;
            realViewData.SourceActivityElementId = this.SourceActivityElementId;
            realViewData.Guard = this.Guard;
            realViewData.Note = this.Note;
            realViewData.IsQueryOnly = this.IsQueryOnly;
        }
        /// <summary>
        /// Provide the entities that this activity control link single semantic viewmodel observes.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This is a lazy iterator, so the ids are read only when the sequence is enumerated.
            // They come in the order own id, stereotype, target, source, and any null id is
            // skipped.
            if ((this.EntityId) != null)
            {
                yield return this.EntityId;
            }
            if ((this.StereoTypeId) != null)
            {
                yield return this.StereoTypeId;
            }
            if ((this.TargetActivityElementId) != null)
            {
                yield return this.TargetActivityElementId;
            }
            if ((this.SourceActivityElementId) != null)
            {
                yield return this.SourceActivityElementId;
            }
        }
        /// <summary>
        /// Called last by Validate like the other field validators, recording a null message under
        /// the name IsQueryOnly.
        /// </summary>
        private void ValidateIsQueryOnly()
        {
            string validationErrorMessage = null;
            SetValidationError("IsQueryOnly", validationErrorMessage);
        }
        private bool _isQueryOnly;
        /// <summary>
        /// Is Query Only for the activity control link single semantic instance.
        /// </summary>
        public bool IsQueryOnly
        {
            get { return _isQueryOnly; }
            set
            {
                // Assigning the flag it already holds returns at once, so reloading the same value
                // neither validates nor notifies.
                if (_isQueryOnly != value)
                {
                    bool oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }
    }
}
