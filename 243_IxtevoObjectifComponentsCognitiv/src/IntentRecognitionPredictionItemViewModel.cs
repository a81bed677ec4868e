/*
 * Holds one intent-recognition prediction item for binding: a name, a Guid, a timestamp, a parent
 * package name, and a stereotype given both as a name and as an EntityId. Values arrive from
 * IntentRecognitionPredictionItemViewData through CopyFromViewData. That method assigns through
 * the property setters, so each changed value can re-run Validate and raise PropertyChanged.
 * CopyToViewData writes back only Name, Uuid and TimeStamp, so the stereotype values and
 * ParentPackageName travel one way, from view data into the view model. GetObservedEntityIds gives
 * change detection the item's own EntityId and its stereotype id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    /// <summary>
    /// Implements the .IntentRecognitionPredictionItemViewModel, can be used by the ViewModelFactory to Create a IntentRecognitionPredictionItemViewModel by the class name 'IntentRecognitionPredictionItemViewModel'.
    /// </summary>
    [ViewModel(typeof(IntentRecognitionPredictionItemViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | 
                              SupportedExtendedViewModelCommandKind.Generic | 
                              SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class IntentRecognitionPredictionItemViewModel : ValidatingViewModel
    {
        #region Properties

        #region Name
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                // The equality guard means that assigning the current value, including null over
                // null, neither validates nor notifies.
                if (_name != value)
                {
        #region Custom code for setter of Name

        #endregion

                    _name = value;
                    // Validate runs the validator of every property, not only Name's, so the
                    // errors for all six properties are refreshed before listeners hear about the
                    // change.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        #region Validation
        #region Custom code for validation of Name

        #endregion

        private void ValidateName()
        {
            string error = null;
        #region Custom validation of Name

        #endregion

            // SetValidationError receives the property name and the error text, which stays null
            // unless the custom region above assigns one.
            SetValidationError("Name", error);
        }

        #endregion
        #endregion

        #region Uuid
        private System.Guid _uuid;

        public System.Guid Uuid
        {
            get { return _uuid; }
            set
            {
                if (_uuid != value)
                {
        #region Custom code for setter of Uuid

        #endregion

                    _uuid = value;
                    Validate();
                    FirePropertyChanged("Uuid");
                }
            }
        }

        #region Validation
        #region Custom code for validation of Uuid

        #endregion

        private void ValidateUuid()
        {
            string error = null;
        #region Custom validation of Uuid

        #endregion

            SetValidationError("Uuid", error);
        }

        #endregion
        #endregion

        #region StereoTypeName
        private string _stereoTypeName;

        public string StereoTypeName
        {
            #region Custom Getter for StereoTypeName

        #endregion

            get
            {
                return _stereoTypeName;
            }
            // The setter is internal, so code outside the assembly changes the stereotype name
            // only through CopyFromViewData. Unlike Name, it does not re-run Validate when the
            // value changes.
            internal set
            {
                if (_stereoTypeName != value)
                {
        #region Custom code for setter of StereoTypeName

        #endregion

                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        #region Validation
        #region Custom code for validation of StereoTypeName

        #endregion

        private void ValidateStereoTypeName()
        {
            string error = null;
        #region Custom validation of StereoTypeName

        #endregion

            SetValidationError("StereoTypeName", error);
        }

        #endregion
        #endregion

        #region StereoTypeId
        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            #region Custom Getter for StereoTypeId

        #endregion

            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // The new id is stored before the comparison, so an id that differs only in
                // version is still kept, even though no PropertyChanged is raised for it.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // The change test ignores version: null to an id fires, and id to id is decided by
                // EqualsIgnoreVersion. For example, A at version 1 replaced by A at version 2
                // stays silent, while A replaced by B fires. Null to null makes both sides false
                // and stays silent.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !(oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
        #region Custom code for setter of StereoTypeId

        #endregion

                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        #region Validation
        #region Custom code for validation of StereoTypeId

        #endregion

        private void ValidateStereoTypeId()
        {
            string error = null;
        #region Custom validation of StereoTypeId

        #endregion

            SetValidationError("StereoTypeId", error);
        }

        #endregion
        #endregion

        #region TimeStamp
        private DateTime _timeStamp;

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                if (_timeStamp != value)
                {
        #region Custom code for setter of TimeStamp

        #endregion

                    _timeStamp = value;
                    Validate();
                    FirePropertyChanged("TimeStamp");
                }
            }
        }

        #region Validation
        #region Custom code for validation of TimeStamp

        #endregion

        private void ValidateTimeStamp()
        {
            string error = null;
        #region Custom validation of TimeStamp

        #endregion

            SetValidationError("TimeStamp", error);
        }

        #endregion
        #endregion

        #region ParentPackageName
        private string _parentPackageName;

        public string ParentPackageName
        {
            get { return _parentPackageName; }
            set
            {
                if (_parentPackageName != value)
                {
        #region Custom code for setter of ParentPackageName

        #endregion

                    _parentPackageName = value;
                    Validate();
                    FirePropertyChanged("ParentPackageName");
                }
            }
        }

        #region Validation
        #region Custom code for validation of ParentPackageName

        #endregion

        private void ValidateParentPackageName()
        {
            string error = null;
        #region Custom validation of ParentPackageName

        #endregion

            SetValidationError("ParentPackageName", error);
        }

        #endregion
        #endregion

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///  Initializes a new instance of the <see cref="IntentRecognitionPredictionItemViewModel"/> class.
        /// </summary>
        public IntentRecognitionPredictionItemViewModel()
        {
        #region Constructor of IntentRecognitionPredictionItemViewModel

        #endregion
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates the IntentRecognitionPredictionItemViewModel and its children.
        /// </summary>
        protected override void Validate()
        {
            #region Sub validations of properties 
            // Each sub-validator reports under its own property name, in declaration order. This
            // method runs from the setters of Name, Uuid, TimeStamp and ParentPackageName.
            ValidateName();
            ValidateUuid();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateTimeStamp();
            ValidateParentPackageName();
        #endregion

        #region Custom validation

        #endregion

        #region Additional validation

        #endregion
        }
        #endregion

        #region Initialization and Cleanup

        /// <summary>
        /// Copies the properties of the IntentRecognitionPredictionItemViewData to this IntentRecognitionPredictionItemViewModel.
        /// </summary>
        /// <param name="viewData">The IntentRecognitionPredictionItemViewData.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast expects the view data type registered in the ViewModel attribute; any other
            // ViewData subtype throws InvalidCastException here.
            var viewDataLocal = (IntentRecognitionPredictionItemViewData)viewData;
        #region CopyFromViewData before the ViewData is copied to the IntentRecognitionPredictionItemViewModel

        #endregion
            // Assigning through the properties rather than the fields means each changed value
            // raises its own PropertyChanged. Copying six changed values therefore validates up to
            // four times, because the two internal stereotype setters don't call Validate.
            Name = viewDataLocal.Name;
            Uuid = viewDataLocal.Uuid;
            StereoTypeName = viewDataLocal.StereoTypeName;
            StereoTypeId = viewDataLocal.StereoTypeId;
            TimeStamp = viewDataLocal.TimeStamp;
            ParentPackageName = viewDataLocal.ParentPackageName;
        #region CopyFromViewData after the ViewData is copied to the IntentRecognitionPredictionItemViewModel

        #endregion
        }

        /// <summary>
        /// Copies the properties of this IntentRecognitionPredictionItemViewModel to the IntentRecognitionPredictionItemViewData.
        /// </summary>
        /// <param name="viewData">The IntentRecognitionPredictionItemViewData.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataLocal = (IntentRecognitionPredictionItemViewData)viewData;
        #region CopyToViewData before the IntentRecognitionPredictionItemViewModel is copied to the ViewData

        #endregion
            // Only these three values are written to the view data; StereoTypeName, StereoTypeId
            // and ParentPackageName are not set here.
            viewDataLocal.Name = Name;
            viewDataLocal.Uuid = Uuid;
            viewDataLocal.TimeStamp = TimeStamp;
        #region CopyToViewData after the IntentRecognitionPredictionItemViewModel is copied to the ViewData

        #endregion
        }
        #endregion

        #region Change Detection

        /// <summary>
        /// The GetObservedEntityIds is used to prepare the change detection
        /// </summary>
        /// <returns>list of EntityId's</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            #region GetObservedEntityIds before the EntityId's are retrieved

        #endregion
            // Yields lazily and in order: the item's own EntityId first, then the stereotype id,
            // skipping either one when it is null. An item with no stereotype therefore observes
            // only itself.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            #region GetObservedEntityIds after the EntityId's are retrieved

        #endregion
        }

        #endregion
    }
}
