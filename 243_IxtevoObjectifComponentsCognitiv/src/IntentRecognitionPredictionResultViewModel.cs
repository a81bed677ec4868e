/*
 * Represents the result of an intent-recognition prediction: a message, four flags, and a
 * collection of prediction item view models. Message feeds the computed DisplayMessage, which
 * localizes prefixed keys, and both names are announced whenever Message changes. The items live
 * in a private ViewModelCollection that outsiders see through the read-only PredictionItems
 * wrapper. That collection changes through the create and remove methods, AddChild,
 * CopyFromViewData and Clear. GetChildren exposes the items to change detection, and Clear empties
 * the items and the message but leaves the flags as they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    /// <summary>
    /// Implements the .IntentRecognitionPredictionResultViewModel, can be used by the ViewModelFactory to Create a IntentRecognitionPredictionResultViewModel by the class name 'IntentRecognitionPredictionResultViewModel'.
    /// </summary>
    [ViewModel(typeof(IntentRecognitionPredictionResultViewData))]
    public class IntentRecognitionPredictionResultViewModel : ValidatingViewModel
    {
        #region Properties

        #region Message
        private string _message;

        /// <summary>
        /// Content of the result message of the intent recognition prediction.
        /// </summary>
        public string Message
        {
            #region Custom code for getter of Message

        #endregion

            get { return _message; }
            set
            {
                // Same-value guard: assigning the current message, including null over null,
                // raises none of the three notifications.
                if (_message != value)
                {
        #region Custom code for setter of Message

        #endregion

                    _message = value;
                    // DisplayMessage has no backing field, so its change is announced here, before
                    // Validate and before Message itself. A listener on DisplayMessage already
                    // reads the newly stored Message.
                    FirePropertyChanged("DisplayMessage");
                    
                    Validate();
                    FirePropertyChanged("Message");
                }
            }
        }
        
        /// <summary>
        /// Content of the displayed message
        /// </summary>
        public string DisplayMessage
        {
            get
            {
                // A key such as "_MESSAGE_NoIntent" goes to LocalizationService.Localize. Plain
                // text such as "Package created", or a null, empty or blank message, is returned
                // unchanged. The prefix test is case-sensitive.
                if (!string.IsNullOrWhiteSpace(Message) && Message.StartsWith("_MESSAGE_"))
                {
                    return LocalizationService.Localize(Message);
                }

                return Message;
            }
        }

        #region Validation
        #region Custom code for validation of Message

        #endregion

        private void ValidateMessage()
        {
            string error = null;
        #region Custom validation of Message

        #endregion

            SetValidationError("Message", error);
        }

        #endregion
        #endregion

        #region IsTypeKnown
        private bool _isTypeKnown;

        /// <summary>
        /// Value indicating if the type of object to create is known.
        /// </summary>
        public bool IsTypeKnown
        {
            #region Custom code for getter of IsTypeKnown

        #endregion

            get { return _isTypeKnown; }
            set
            {
                if (_isTypeKnown != value)
                {
        #region Custom code for setter of IsTypeKnown

        #endregion

                    _isTypeKnown = value;
                    // Each flag setter re-runs the whole Validate, so all six validators report,
                    // and then PropertyChanged is raised for this flag alone.
                    Validate();
                    FirePropertyChanged("IsTypeKnown");
        #region After setter of IsTypeKnown

        #endregion
                }
            }
        }

        #region Validation
        #region Custom code for validation of IsTypeKnown

        #endregion

        private void ValidateIsTypeKnown()
        {
            string error = null;
        #region Validation of IsTypeKnown

        #endregion

            SetValidationError("IsTypeKnown", error);
        }

        #endregion
        #endregion

        #region IsNameKnown
        private bool _isNameKnown;

        /// <summary>
        /// Value indicating if the name of object  to create known.
        /// </summary>
        public bool IsNameKnown
        {
            #region Custom code for getter of IsNameKnown

        #endregion

            get { return _isNameKnown; }
            set
            {
                if (_isNameKnown != value)
                {
        #region Custom code for setter of IsNameKnown

        #endregion

                    _isNameKnown = value;
                    Validate();
                    FirePropertyChanged("IsNameKnown");
        #region After setter of IsNameKnown

        #endregion
                }
            }
        }

        #region Validation
        #region Custom code for validation of IsNameKnown

        #endregion

        private void ValidateIsNameKnown()
        {
            string error = null;
        #region Validation of IsNameKnown

        #endregion

            SetValidationError("IsNameKnown", error);
        }

        #endregion
        #endregion

        #region IsContextKnown
        private bool _isContextKnown;

        /// <summary>
        /// Value indicating if the context (stereotype) of object to create is known.
        /// </summary>
        public bool IsContextKnown
        {
            #region Custom code for getter of IsContextKnown

        #endregion

            get { return _isContextKnown; }
            set
            {
                if (_isContextKnown != value)
                {
        #region Custom code for setter of IsContextKnown

        #endregion

                    _isContextKnown = value;
                    Validate();
                    FirePropertyChanged("IsContextKnown");
        #region After setter of IsContextKnown

        #endregion
                }
            }
        }

        #region Validation
        #region Custom code for validation of IsContextKnown

        #endregion

        private void ValidateIsContextKnown()
        {
            string error = null;
        #region Validation of IsContextKnown

        #endregion

            SetValidationError("IsContextKnown", error);
        }

        #endregion
        #endregion

        #region IsProvidedCommand
        private bool _isProvidedCommand;

        public bool IsProvidedCommand
        {
            #region Custom code for getter of IsProvidedCommand

        #endregion

            get { return _isProvidedCommand; }
            set
            {
                if (_isProvidedCommand != value)
                {
        #region Custom code for setter of IsProvidedCommand

        #endregion

                    _isProvidedCommand = value;
                    Validate();
                    FirePropertyChanged("IsProvidedCommand");
        #region After setter of IsProvidedCommand

        #endregion
                }
            }
        }

        #region Validation
        #region Custom code for validation of IsProvidedCommand

        #endregion

        private void ValidateIsProvidedCommand()
        {
            string error = null;
        #region Validation of IsProvidedCommand

        #endregion

            SetValidationError("IsProvidedCommand", error);
        }

        #endregion
        #endregion

        #region PredictionItems
        /// <summary>
        /// Readonly, so the collection instance never changes; the PredictionItems wrapper built in
        /// the constructor depends on that. Clear and RemoveItemFromPredictionItems change this
        /// instance in place.
        /// </summary>
        private readonly ViewModelCollection<IntentRecognitionPredictionItemViewModel> _predictionItems = new ViewModelCollection<IntentRecognitionPredictionItemViewModel>();


        /// <summary>
        /// Assigned once in the constructor. It is a live read-only view: bindings see additions
        /// and removals made to _predictionItems but cannot change the list themselves.
        /// </summary>
        public ReadOnlyObservableCollection<IntentRecognitionPredictionItemViewModel> PredictionItems { get; private set; }

        public IntentRecognitionPredictionItemViewModel CreateItemInPredictionItems(bool localInitialization)
        {
            IntentRecognitionPredictionItemViewModel childViewModel;
            // When true, the child is built directly and InitNew receives this view model's
            // EntityId and this view model as parent. When false, ViewModelService.InitViewModel
            // produces the child for this parent.
            if (localInitialization)
            {
                childViewModel = new IntentRecognitionPredictionItemViewModel();
                childViewModel.InitNew(base.EntityId, this);
            }
            else
            {
                childViewModel = ViewModelService.InitViewModel<IntentRecognitionPredictionItemViewModel>(this);
            }

            // Either way, the child is appended through the two-argument Add with this view model
            // as owner, and the same instance is returned for the caller to fill.
            _predictionItems.Add(this, childViewModel);
            return childViewModel;
        }

        public void RemoveItemFromPredictionItems(IntentRecognitionPredictionItemViewModel item)
        {
            // The result of Remove is discarded, so the caller can't tell whether the item was
            // present.
            _predictionItems.Remove(item);
        }

        #region Validation
        #region Custom code for validation of PredictionItems

        #endregion

        private void ValidatePredictionItems()
        {
            string error = null;
        #region Validation of PredictionItems

        #endregion

            SetValidationError("PredictionItems", error);
        }

        /// <summary>
        /// Defines the children of this ViewModel that should participate in the change detection.
        /// </summary>
        /// <returns>A list of direct children ViewModels</returns>
        protected override List<ViewModel> GetChildren()
        {
            #region GetChildren

            #endregion
            // Base children come first, followed by every prediction item, so change detection
            // treats the items as direct children of this result.
            var children = base.GetChildren();
            children.AddRange(_predictionItems.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Adds a child ViewModel to this ViewModel.
        /// </summary>
        /// <param name="childViewModel">The child ViewModel to add.</param>
        /// <param name="propertyName">The parent property name of the child ViewModel.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
        #region AddChild before the child is added
        #endregion
            // Children arriving under the exact name "PredictionItems" go into the collection
            // through the one-argument Add; any other property name is passed to the base class.
            if (propertyName == "PredictionItems")
            {
                _predictionItems.Add((IntentRecognitionPredictionItemViewModel)childViewModel);

        #region AddChild after the child is added

        #endregion
            }
            else
            {
        #region AddChild before or after the default behavior, depending on code location
                base.AddChild(childViewModel, propertyName);

        #endregion
            }

            // Runs after either branch, so every child added this way gets this view model as its
            // parent.
            childViewModel.SetParentViewModel(this);
        }

        #endregion
        #endregion

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///  Initializes a new instance of the <see cref="IntentRecognitionPredictionResultViewModel"/> class.
        /// </summary>
        public IntentRecognitionPredictionResultViewModel()
        {
        #region Constructor of IntentRecognitionPredictionResultViewModel

        #endregion
            // Built once over the readonly field, so PredictionItems is never null after
            // construction and always reflects the current items.
            PredictionItems = new ReadOnlyObservableCollection<IntentRecognitionPredictionItemViewModel>(_predictionItems);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates the IntentRecognitionPredictionResultViewModel and its children.
        /// </summary>
        protected override void Validate()
        {
            #region Sub validations of properties 
            // Runs all six validators. PredictionItems has no setter, so its validator runs only
            // from here, for example when any scalar setter fires.
            ValidateMessage();
            ValidateIsTypeKnown();
            ValidateIsNameKnown();
            ValidateIsContextKnown();
            ValidateIsProvidedCommand();
            ValidatePredictionItems();
        #endregion

        #region Custom validation

        #endregion

        #region Additional validation

        #endregion
        }
        #endregion

        #region Initialization and Cleanup

        /// <summary>
        /// Copies the properties of the IntentRecognitionPredictionResultViewData to this IntentRecognitionPredictionResultViewModel.
        /// </summary>
        /// <param name="viewData">The IntentRecognitionPredictionResultViewData.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataLocal = (IntentRecognitionPredictionResultViewData)viewData;
        #region CopyFromViewData before the ViewData is copied to the IntentRecognitionPredictionResultViewModel

        #endregion
            // Message is copied first, so the DisplayMessage and Message notifications come before
            // the flag notifications, and each changed value validates again.
            Message = viewDataLocal.Message;
            IsTypeKnown = viewDataLocal.IsTypeKnown;
            IsNameKnown = viewDataLocal.IsNameKnown;
            IsContextKnown = viewDataLocal.IsContextKnown;
            IsProvidedCommand = viewDataLocal.IsProvidedCommand;

            // The item collection is synchronized from the view data's PredictionItems, with this
            // view model passed as owner; by this point the scalar properties are already set.
            _predictionItems.CopyFromViewDataCollection(this, viewDataLocal.PredictionItems);

        #region CopyFromViewData after the ViewData is copied to the IntentRecognitionPredictionResultViewModel

        #endregion
        }

        /// <summary>
        /// Copies the properties of this IntentRecognitionPredictionResultViewModel to the IntentRecognitionPredictionResultViewData.
        /// </summary>
        /// <param name="viewData">The IntentRecognitionPredictionResultViewData.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataLocal = (IntentRecognitionPredictionResultViewData)viewData;
        #region CopyToViewData before the IntentRecognitionPredictionResultViewModel is copied to the ViewData

        #endregion
            viewDataLocal.Message = Message;
            viewDataLocal.IsTypeKnown = IsTypeKnown;
            viewDataLocal.IsNameKnown = IsNameKnown;
            viewDataLocal.IsContextKnown = IsContextKnown;
            viewDataLocal.IsProvidedCommand = IsProvidedCommand;
            // The view data's item collection is produced from the current child view models, so
            // items created or removed since the last copy are included.
            viewDataLocal.PredictionItems = _predictionItems.GetViewDataCollection<IntentRecognitionPredictionItemViewData>();
        #region CopyToViewData after the IntentRecognitionPredictionResultViewModel is copied to the ViewData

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
            // Only this view model's own EntityId is yielded; the items are not listed here and
            // take part as the children returned by GetChildren.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            #region GetObservedEntityIds after the EntityId's are retrieved

        #endregion
        }

        #endregion

        #region Business Functions
                
        /// <summary>
        /// Items are cleared first, then Message is set to empty. If Message was already empty, no
        /// notification follows, and DisplayMessage then returns the empty string. IsTypeKnown,
        /// IsNameKnown, IsContextKnown and IsProvidedCommand keep their values.
        /// </summary>
        public void Clear()
        {
            _predictionItems.Clear();
            Message = string.Empty;
        }

        #endregion 

    }
}
