/*
 * Holds one relationship between context elements as a validating view model: input and output
 * flags, a name and stereotype name, planned-system, context-element and stereotype ids, a
 * query-only flag, a description and a caption. Values arrive through CopyFromViewData, which
 * assigns each one through its setter, and go back through CopyToViewData. Every setter except
 * StereoTypeName's runs Validate before raising its change event. GetObservedEntityIds reports the
 * non-null ids, so the base class can watch the entities they name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;



using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// The ViewModel attribute links this class to ContextElementRelationshipViewData.
    /// ContextElementLinkViewModel holds one instance as its ContextRelationship child and makes
    /// itself its parent.
    /// </summary>
    [ViewModel(typeof(ContextElementRelationshipViewData))]
    public class ContextElementRelationshipViewModel : ValidatingViewModel
    {
        #region Constructors

        /// <summary>
        /// Leaves both flags false and every string and id null until CopyFromViewData runs.
        /// </summary>
        public ContextElementRelationshipViewModel()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Input
        /// </summary>
        public Boolean Input
        {
            get { return _input; }
            set
            {
                // Reassigning the current value does nothing, so there is no Validate pass and no
                // event.
                if (_input != value)
                {
                    Boolean oldValue = _input;
                    _input = value;
                    Validate();
                    FirePropertyChanged("Input");
                }
            }
        }
        private Boolean _input;

        /// <summary>
        /// Output
        /// </summary>
        public Boolean Output
        {
            get { return _output; }
            set
            {
                // Same guard, validate, notify sequence as Input.
                if (_output != value)
                {
                    Boolean oldValue = _output;
                    _output = value;
                    Validate();
                    FirePropertyChanged("Output");
                }
            }
        }
        private Boolean _output;

        /// <summary>
        /// Name
        /// </summary>
        public String Name
        {
            get { return _name; }
            set
            {
                // Ordinal string comparison: null and empty count as different names, so switching
                // between them still validates and notifies.
                if (_name != value)
                {
                    String oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        private String _name;

        /// <summary>
        /// StereoTypeName
        /// </summary>
        public String StereoTypeName
        {
            get { return _stereoTypeName; }
            // Settable only from within this assembly, and it skips Validate, so a change raises
            // StereoTypeName without rechecking the view model.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        private String _stereoTypeName;

        /// <summary>
        /// PlannedSystem
        /// </summary>
        public EntityId PlannedSystemId
        {
            get { return _plannedSystemId; }
            set
            {

              // Always stores the id and always validates, even when nothing changed; only the
              // event below is conditional.
              EntityId oldValue = _plannedSystemId;
              _plannedSystemId = value;
              Validate();
              // Fires for a null-to-value change or for a different entity with version ignored.
              // Example: swapping in a newer version of the same planned-system id stores it
              // silently, and null to null raises nothing.
              if ((oldValue == null && _plannedSystemId != null) || 
                  (oldValue != null && !oldValue.EqualsIgnoreVersion(_plannedSystemId)))
                {
                    FirePropertyChanged("PlannedSystemId");
                }
            }
        }
        private EntityId _plannedSystemId;

        /// <summary>
        /// SystemContextElement
        /// </summary>
        public EntityId SystemContextElementId
        {
            get { return _systemContextElementId; }
            set
            {

              // Same always-store, always-validate pattern as PlannedSystemId, with the same
              // version-insensitive event condition.
              EntityId oldValue = _systemContextElementId;
              _systemContextElementId = value;
              Validate();
              if ((oldValue == null && _systemContextElementId != null) || 
                  (oldValue != null && !oldValue.EqualsIgnoreVersion(_systemContextElementId)))
                {
                    FirePropertyChanged("SystemContextElementId");
                }
            }
        }
        private EntityId _systemContextElementId;

        /// <summary>
        /// StereoType
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {

              // Same pattern as the other two id setters.
              EntityId oldValue = _stereoTypeId;
              _stereoTypeId = value;
              Validate();
              if ((oldValue == null && _stereoTypeId != null) || 
                  (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        private EntityId _stereoTypeId;

        /// <summary>
        /// IsQueryOnly
        /// </summary>
        public Boolean IsQueryOnly
        {
            get { return _isQueryOnly; }
            set
            {
                // Same guard as Input and Output.
                if (_isQueryOnly != value)
                {
                    Boolean oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }
        private Boolean _isQueryOnly;

        

        #endregion Properties

        #region Validating



        #region Validation



        /// <summary>
        /// Validate whole view model.
        /// </summary>
        protected override void Validate()
        {
            // Calls ten validators in fixed order, each passing a null message under its
            // property's name. The Description and Caption validators sit in the Other region but
            // run last here.
            ValidateInput();
            ValidateOutput();
            ValidateName();
            ValidateStereoTypeName();
            ValidatePlannedSystemId();
            ValidateSystemContextElementId();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
            ValidateDescription();
            ValidateCaption();
        }

        /// <summary>
        /// Validate Input.
        /// </summary>
        private void ValidateInput()
        {
            // errorMessage is never assigned before use, so Input is always reported with a null
            // message; the other validators have the same shape.
            string errorMessage = null;

            SetValidationError("Input", errorMessage);
        }

        /// <summary>
        /// Validate Output.
        /// </summary>
        private void ValidateOutput()
        {
            string errorMessage = null;

            SetValidationError("Output", errorMessage);
        }

        /// <summary>
        /// Validate Name.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;

            SetValidationError("Name", errorMessage);
        }

        /// <summary>
        /// Validate StereoTypeName.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeName", errorMessage);
        }

        /// <summary>
        /// Validate SystemContextId.
        /// </summary>
        private void ValidateSystemContextId()
        {
            string errorMessage = null;

            SetValidationError("SystemContextId", errorMessage);
        }

        /// <summary>
        /// Validate SystemContextElementId.
        /// </summary>
        private void ValidateSystemContextElementId()
        {
            string errorMessage = null;

            SetValidationError("SystemContextElementId", errorMessage);
        }

        /// <summary>
        /// Validate StereoTypeId.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeId", errorMessage);
        }

        /// <summary>
        /// Validate IsQueryOnly.
        /// </summary>
        private void ValidateIsQueryOnly()
        {
            string errorMessage = null;

            SetValidationError("IsQueryOnly", errorMessage);
        }
        #endregion Validation

        #endregion Validating

        #region ViewData copy

        /// <summary>
        /// Copy data from ViewData object.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast needs a ContextElementRelationshipViewData and throws InvalidCastException
            // otherwise. Every assignment goes through a setter, so each changed field validates
            // and raises its event, and the three id setters validate even when unchanged.
            var relationshipEndPointViewData = (ContextElementRelationshipViewData)viewData;

            Input = relationshipEndPointViewData.Input;
            Output = relationshipEndPointViewData.Output;
            Name = relationshipEndPointViewData.Name;
            // Goes through the internal setter, so this value arrives without a validation pass.
            StereoTypeName = relationshipEndPointViewData.StereoTypeName;
            PlannedSystemId = relationshipEndPointViewData.PlannedSystemId;
            SystemContextElementId = relationshipEndPointViewData.SystemContextElementId;
            StereoTypeId = relationshipEndPointViewData.StereoTypeId;
            IsQueryOnly = relationshipEndPointViewData.IsQueryOnly;
            Description = relationshipEndPointViewData.Description;
            Caption = relationshipEndPointViewData.Caption;
        }

        /// <summary>
        /// Copy data to ViewData object.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes nine values back into the data object. StereoTypeName is read in
            // CopyFromViewData, but this method does not write it.
            var relationshipEndPointViewData = (ContextElementRelationshipViewData)viewData;

            relationshipEndPointViewData.Input = Input;
            relationshipEndPointViewData.Output = Output;
            relationshipEndPointViewData.Name = Name;
            relationshipEndPointViewData.PlannedSystemId = PlannedSystemId;
            relationshipEndPointViewData.SystemContextElementId = SystemContextElementId;
            relationshipEndPointViewData.StereoTypeId = StereoTypeId;
            relationshipEndPointViewData.Description = Description;
            relationshipEndPointViewData.Caption = Caption;
            relationshipEndPointViewData.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Return a list of entity ids to observe.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazily yields the non-null ids in the order EntityId, planned system, context
            // element, stereotype, so it produces zero to four. Example: with only PlannedSystemId
            // and StereoTypeId set it yields two, and equal ids are not merged.
            if (EntityId != null)
            {
                yield return EntityId;
            }


            if (PlannedSystemId != null)
            {
                yield return PlannedSystemId;
            }


            if (SystemContextElementId != null)
            {
                yield return SystemContextElementId;
            }


            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        #endregion ViewData copy

        #region Other



        /// <summary>
        /// Description
        /// </summary>
        public String Description
        {
            get { return _description; }
            set
            {
                // Ordinal guard: only a changed description validates and notifies.
                if (_description != value)
                {
                    String oldValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }
        private String _description;

        /// <summary>
        /// Caption
        /// </summary>
        public String Caption
        {
            get { return _caption; }
            set
            {
                // Same ordinal guard as Description.
                if (_caption != value)
                {
                    String oldValue = _caption;
                    _caption = value;
                    Validate();
                    FirePropertyChanged("Caption");
                }
            }
        }
        private String _caption;

        private void ValidateDescription()
        {
            // Passes a null message for Description; Validate calls it ninth.
            string errorMessage = null;

            SetValidationError("Description", errorMessage);
        }

        private void ValidateCaption()
        {
            // Passes a null message for Caption; Validate calls it last.
            string errorMessage = null;

            SetValidationError("Caption", errorMessage);
        }



        private void ValidatePlannedSystemId()
        {
            // Passes a null message for PlannedSystemId, whatever id is stored.
            string errorMessage = null;

            SetValidationError("PlannedSystemId", errorMessage);
        }


        #endregion
    }
}
