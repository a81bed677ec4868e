/*
 * Validating dialog view model for one review. It shows the reviewed item's name, stereotype name,
 * stereotype id and stereotype hierarchy, whether the current user is a reviewer, and a
 * CurrentElementStateViewModel child. Data is only read from view data: CopyFromViewData sets
 * every property and gets the child from ViewModelFactory, while CopyToViewData copies no values.
 * The setters of StereoTypeHierarchy, CurrentUserIsReviewer and CurrentElementStateView run
 * Validate, whose six checks each pass a null error. Name, StereoTypeName and StereoTypeId have
 * internal setters that notify without validating. The command settings attribute enables generic
 * extended commands.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// A dialogview for instances of persistent class <see cref="Ixtevo.Objectif.CoreComponentModel.MultiReviewReview"/>.
    /// </summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.MultiReviewReviewViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    
    public partial class MultiReviewReviewViewModel : ValidatingViewModel 
    {
        #region Fields

        /// <summary>
        /// Backing fields. Only the child view model field is also written by AddChild.
        /// </summary>
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private bool _currentUserIsReviewer;
        private CurrentElementStateViewModel _currentElementStateView;

        #endregion Fields

        #region Properties
        
        /// <summary>
        /// Get the value of the property "Name".
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                // The != operator on strings compares contents, so assigning an equal string is
                // ignored.
                if (_name != value)
                {
                    _name = value;
                    // There is no Validate call here, unlike the public setters below.
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        
        /// <summary>
        /// Get the value of the property "StereoTypeName".
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        
        /// <summary>
        /// Get the value of the property "StereoTypeId".
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // The new id is kept even when the check below finds no change.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // A notification fires when going from null to an id, or when the old id differs
                // ignoring version. Example: old id X at version 3, new id X at version 4, so
                // EqualsIgnoreVersion matches and there is no event. Old X to new Y notifies.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        
        /// <summary>
        /// Get and set the value of the property "StereoTypeHierarchy".
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    #pragma warning disable CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    #pragma warning disable CS1030 // #warning: 'Property is read only!'
                    #warning Property is read only!
                    #pragma warning restore CS1030 // #warning: 'Property is read only!'
                    #pragma warning restore CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    _stereoTypeHierarchy = value;
                    // A changed hierarchy reruns all six checks before listeners are told.
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }
        
        /// <summary>
        /// Get and set the value of the property "CurrentUserIsReviewer".
        /// </summary>
        public bool CurrentUserIsReviewer
        {
            get
            {
                return _currentUserIsReviewer;
            }
            set
            {
                if (_currentUserIsReviewer != value)
                {
                    #pragma warning disable CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    #pragma warning disable CS1030 // #warning: 'Property is read only!'
                    #warning Property is read only!
                    #pragma warning restore CS1030 // #warning: 'Property is read only!'
                    #pragma warning restore CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    _currentUserIsReviewer = value;
                    // A bool change validates and notifies in the same order as the string
                    // properties.
                    Validate();
                    FirePropertyChanged(nameof(CurrentUserIsReviewer));
                }
            }
        }
        
        /// <summary>
        /// Provides and sets the viewmodel referenced by <see cref="CurrentElementStateView"/>.
        /// </summary>
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
                return _currentElementStateView;
            }
            private set
            {
                // Reassigning the same child instance is skipped entirely.
                if (_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    if (_currentElementStateView != null)
                    {
                        // Only a non-null child gets this model as parent.
                        _currentElementStateView.SetParentViewModel(this);
                    }
                    // Validate runs even when the child is set to null.
                    Validate();
                    FirePropertyChanged(nameof(CurrentElementStateView));
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Initializes a new instance of <see cref="MultiReviewReviewViewModel"/>.
        /// </summary>
        public MultiReviewReviewViewModel() 
        {
        }

        #region Validation

        protected override void Validate()
        {
            // Runs the six checks in property order. Each check overwrites that property's error.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateCurrentUserIsReviewer();
            ValidateCurrentElementStateView();
        }


        private void ValidateName()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Passes null, so Name never carries an error from this check.
            SetValidationError(nameof(Name), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }


        private void ValidateStereoTypeName()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Passes null for StereoTypeName whatever its value.
            SetValidationError(nameof(StereoTypeName), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }


        private void ValidateStereoTypeId()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Passes null for StereoTypeId, whether or not an id is set.
            SetValidationError(nameof(StereoTypeId), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }


        private void ValidateStereoTypeHierarchy()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Passes null for StereoTypeHierarchy.
            SetValidationError(nameof(StereoTypeHierarchy), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }


        private void ValidateCurrentUserIsReviewer()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Passes null whatever the bool holds.
            SetValidationError(nameof(CurrentUserIsReviewer), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }


        private void ValidateCurrentElementStateView()
        {
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Passes null whether or not a child is present.
            SetValidationError(nameof(CurrentElementStateView), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }
        #endregion Validation

        protected override List<ViewModel> GetChildren()
        {
            var ret = base.GetChildren();
            // The list gets null when there is no current element state.
            ret.Add(_currentElementStateView);
            return ret;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(CurrentElementStateView):
                    // This path skips Validate and PropertyChanged. The child is parented after
                    // the switch.
                    _currentElementStateView = (CurrentElementStateViewModel) childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.MultiReviewReviewViewData)viewData;
            // Assigned in this order. Each of the last three properties that changes triggers a
            // full Validate, so one copy can validate up to three times.
            Name = castedData.Name;
            StereoTypeName = castedData.StereoTypeName;
            StereoTypeId = castedData.StereoTypeId;
            StereoTypeHierarchy = castedData.StereoTypeHierarchy;
            CurrentUserIsReviewer = castedData.CurrentUserIsReviewer;
            // A null child clears the view. Otherwise the factory gets or creates one with this
            // model as context, and the setter then parents and validates it.
            CurrentElementStateView = castedData.CurrentElementStateView == null ? null : ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, castedData.CurrentElementStateView);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for a non-null view data of another type, even
            // though no values are copied.
            var castedDialogData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.MultiReviewReviewViewData)viewData;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            // The stereotype id is observed as well as this model's own id, when it is set.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
