/*
 * Holds the semantic data of a stakeholder node, namely name, identifier, query-only flag,
 * stereotype and current state, mirrored from a StakeholderNodeSemanticViewData. CopyFromViewData
 * loads all eight values through the setters, while CopyToViewData writes back only Name,
 * StereoTypeId, Identifier and IsQueryOnly. The stereotype name and the three current-state values
 * have internal setters that skip Validate and are only read from the data. The non-null entity,
 * stereotype and current-state ids are reported through GetObservedEntityIds.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// Bound by attribute to StakeholderNodeSemanticViewData, the type both copy methods cast to;
    /// it derives directly from ValidatingViewModel rather than from a diagram node or edge base.
    /// </summary>
    [ViewModel(typeof(StakeholderNodeSemanticViewData))]
    public class StakeholderNodeSemanticViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing fields; the publicly settable ones (Name, StereoTypeId, IsQueryOnly, Identifier)
        /// revalidate on change, and the internally settable ones only raise PropertyChanged.
        /// </summary>
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        /// <summary>
        /// Raw icon bytes for the current state, stored by reference exactly as assigned.
        /// </summary>
        private byte[] _currentStateIcon;
        private string _currentStateName;
        private EntityId _currentStateId;
        private bool _isQueryOnly;
        private string _identifier;

        /// <summary>
        /// Generated default constructor
        /// </summary>
        public StakeholderNodeSemanticViewModel()
        {
        }

        /// <summary>
        /// Property for Name
        /// </summary>
        public string Name
        {
            get { return _name; }
            // Same change test, store, Validate and notify sequence as the other public setters;
            // the string comparison is by content.
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();       
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Property for StereoTypeName
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                 if (_stereoTypeName != value)
                 {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                 }
               
            }
        }

        /// <summary>
        /// Property for StereoTypeId
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            // Always stores and validates; notifies only when the id appears or differs under
            // EqualsIgnoreVersion, so a newer version of the same stereotype id raises nothing.
            set 
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                    
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                    FirePropertyChanged("StereoTypeId");                
            }
        }

        /// <summary>
        /// Validate all properties. Normally you should not call this method.
        /// The property specific validation methods are automatically called.
        /// </summary>
        protected override void Validate()
        {
            // Calls all eight validators on every public property change, each passing a null
            // error for its property name.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
            ValidateIdentifier();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateCurrentStateId();
        }

        /// <summary>
        /// Property for CurrentStateIcon
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get { return _currentStateIcon; }
            // Arrays compare by reference, so assigning a new array with identical bytes still
            // raises PropertyChanged, while changing bytes inside the current array raises
            // nothing.
            internal set
            {
                 if (_currentStateIcon != value)
                 {
                    _currentStateIcon = value;
                    FirePropertyChanged("CurrentStateIcon");
                 }
               
            }
        }

        /// <summary>
        /// Property for CurrentStateName
        /// </summary>
        public string CurrentStateName
        {
            get { return _currentStateName; }
            internal set
            {
                 if (_currentStateName != value)
                 {
                    _currentStateName = value;
                    FirePropertyChanged("CurrentStateName");
                 }
               
            }
        }

        /// <summary>
        /// Property for CurrentStateId
        /// </summary>
        public EntityId CurrentStateId
        {
            get { return _currentStateId; }
            // Unlike StereoTypeId, this id setter does not call Validate; it stores the value and
            // notifies under the same EqualsIgnoreVersion rule.
            internal set 
            {
                var oldValue = _currentStateId;
                _currentStateId = value;
                    
                if (oldValue == null && _currentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))
                    FirePropertyChanged("CurrentStateId");                
            }
        }

        private void ValidateCurrentStateIcon()
        {
            string validationError = null;

            SetValidationError("CurrentStateIcon", validationError);
        }

        private void ValidateCurrentStateName()
        {
            string validationError = null;

            SetValidationError("CurrentStateName", validationError);
        }

        private void ValidateName()
        {
            string validationError = null;

            SetValidationError("Name", validationError);
        }

        private void ValidateCurrentStateId()
        {
            string validationError = null;

            SetValidationError("CurrentStateId", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;

            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;

            SetValidationError("StereoTypeId", validationError);
        }

        /// <summary>
        /// Copy property values from ViewData object.
        /// Normally you should not call this method.
        /// CopyFromViewData is automatically called when the underlying ViewData changes.
        /// </summary>
        /// <param name="viewData">Updated ViewData</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Loads all eight values through the setters: the four public ones revalidate on
            // change, and the internal ones only notify.
            var data = (StakeholderNodeSemanticViewData) viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            IsQueryOnly = data.IsQueryOnly;
            Identifier = data.Identifier;
            CurrentStateIcon = data.CurrentStateIcon;
            CurrentStateName = data.CurrentStateName;
            CurrentStateId = data.CurrentStateId;

        }

        /// <summary>
        /// Copy property values to ViewData object.
        /// Normally you should not call this method.
        /// CopyToViewData is automatically called when properties in the ViewModel change.
        /// </summary>
        /// <param name="viewData">ViewData object to be updated</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back only the four publicly settable values; the stereotype name and the
            // current-state values flow one way, from the data to the view model.
            var data = (StakeholderNodeSemanticViewData) viewData;
            data.Name = Name;
            data.StereoTypeId = StereoTypeId;
            data.Identifier = Identifier;
            data.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Entity ids of all entities that represent the state of this view model.
        /// This is used, for example, to watch for deletion of related entities.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields non-null ids in the order entity, stereotype, current state; a stakeholder
            // with no stereotype but with a current state yields EntityId and then CurrentStateId.
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (CurrentStateId != null)
                yield return CurrentStateId;
        }

        /// <summary>
        /// Property for IsQueryOnly
        /// </summary>
        public bool IsQueryOnly
        {
            get { return _isQueryOnly; }
            // Boolean flag with the usual change test; it is also written back by CopyToViewData.
            set
            {
                if (_isQueryOnly != value)
                {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();       
                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        private void ValidateIsQueryOnly()
        {
            string validationError = null;

            SetValidationError("IsQueryOnly", validationError);
        }

        /// <summary>
        /// Property for Identifier
        /// </summary>
        public string Identifier
        {
            get { return _identifier; }
            // Follows the same pattern as Name and is likewise written back to the view data.
            set
            {
                if (_identifier != value)
                {
                    var oldValue = _identifier;
                    _identifier = value;
                    Validate();       
                    FirePropertyChanged("Identifier");
                }
            }
        }

        private void ValidateIdentifier()
        {
            string validationError = null;

            SetValidationError("Identifier", validationError);
        }
    } 
}
