namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>Template for the Form UI load functionality for content independent from any forms.</summary>
    [ViewModel(typeof(RequestedPropertiesViewData))]
    public class RequestedPropertiesViewModel : ValidatingViewModel
    {
        private EntityId _contextStereoTypeId;
        private bool _disableAvailableInStereotypeSearch;
        private readonly ViewModelCollection<RequestedPropertyViewModel> _requestedProperties = new ViewModelCollection<RequestedPropertyViewModel>();
        private readonly ViewModelCollection<RequestedDataExtensionModel> _requestedDataExtensions = new ViewModelCollection<RequestedDataExtensionModel>();

        /// <summary>Initializes a new instance of the <see cref="T:Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.RequestedPropertiesViewModel"></see> class.</summary>
        public RequestedPropertiesViewModel()
        {
            // The public collections are read-only wrappers over the private lists, so callers can
            // only add or remove items through the Create and Remove methods and AddChild. Because
            // the wrappers are live views of the same lists, they never need replacing when the
            // lists change.
            this.RequestedProperties = new ReadOnlyObservableCollection<RequestedPropertyViewModel>(_requestedProperties);
            this.RequestedDataExtensions = new ReadOnlyObservableCollection<RequestedDataExtensionModel>(_requestedDataExtensions);
        }

        /// <summary>Validates the state after a constructor or restore call or at another time</summary>
        protected override void Validate()
        {
            // Form Template Objects
            this.ValidateRequestedProperties();
            // Each validator clears its own entry by passing a null message to SetValidationError.
            // The order of these calls therefore only matters once a validator can report an
            // error.
            this.ValidateContextStereoTypeId();
            this.ValidateDisableAvailableInStereotypeSearch();
            this.ValidateRequestedDataExtensions();
        }

        /// <summary>Copy to object from a view data</summary>
        /// <param name="viewData">data source.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is not a
            // RequestedPropertiesViewData. This relies on the ViewModel attribute pairing this
            // class with that view data type.
            RequestedPropertiesViewData myViewData = (RequestedPropertiesViewData)viewData;

            // Scalar values are copied before the child collections. Going through the property
            // setters means validation runs and change notifications fire exactly as they would
            // for a user edit.
            this.ContextStereoTypeId = myViewData.ContextStereoTypeId;
            this.DisableAvailableInStereotypeSearch = myViewData.DisableAvailableInStereotypeSearch;

            // Both collections are copied through CopyFromViewDataCollection with this model
            // passed as the parent, so the child models are rebuilt from the transfer data.
            _requestedProperties.CopyFromViewDataCollection(this, myViewData.RequestedProperties);
            _requestedDataExtensions.CopyFromViewDataCollection(this, myViewData.RequestedDataExtensions);
        }

        /// <summary>Copy to a view data from an object</summary>
        /// <param name="viewData">view data object</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            RequestedPropertiesViewData myViewData = (RequestedPropertiesViewData)viewData;

            myViewData.ContextStereoTypeId = this.ContextStereoTypeId;
            myViewData.DisableAvailableInStereotypeSearch = this.DisableAvailableInStereotypeSearch;
            // The collections are converted to fresh view data lists. Each child contributes its
            // own transfer object, so children are never shared with the view data.
            myViewData.RequestedProperties = _requestedProperties.GetViewDataCollection<RequestedPropertyViewData>();
            myViewData.RequestedDataExtensions = _requestedDataExtensions.GetViewDataCollection<RequestedDataExtensionData>();
        }

        /// <summary>Returns ids of observed entities.</summary>
        /// <returns>All ids of observed entities.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The model observes its own entity and, when one is set, the context stereotype. Null
            // ids are skipped, so nothing is yielded when neither is set.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.ContextStereoTypeId != null)
            {
                yield return this.ContextStereoTypeId;
            }
        }

        /// <summary>gets the collection
        /// holding:
        /// Configuration of what property values are requested from the server.
        /// 
        /// </summary>
        public ReadOnlyObservableCollection<RequestedPropertyViewModel> RequestedProperties { get; private set; }

        /// <summary>Creates new item and adds it to RequestedProperties
        /// </summary>
        /// <param name="localInitialization">
        /// true if init shall be done without server roundtrip</param>
        /// <returns>RequestedProperties[RequestedProperties.Count - 1]</returns>
        public RequestedPropertyViewModel CreateItemInRequestedProperties(bool localInitialization)
        {
            RequestedPropertyViewModel item;
            if (localInitialization)
            {
                item = new RequestedPropertyViewModel();
                // Local initialization gives the child this model's EntityId and makes this model
                // its parent, with no server roundtrip. The other branch asks ViewModelService to
                // build the child.
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = RiaFramework.RiaViewModel.ViewModelService.InitViewModel<RequestedPropertyViewModel>(this, 0);
            }

            // Add is called with this model as the parent argument. AddChild, by contrast, adds
            // without a parent and sets the parent afterwards.
            _requestedProperties.Add(this, item);

            return item;
        }

        /// <summary>
        /// Validates ReadOnlyObservableCollection one-to-many association RequestedProperties
        /// </summary>
        private void ValidateRequestedProperties()
        {
            string msg = null;
            this.SetValidationError("RequestedProperties", msg);
        }

        /// <summary>
        /// Removes an item from the ReadOnlyObservableCollection RequestedProperties
        /// </summary>
        /// <param name="item">the item</param>
        /// <exception cref="System.InvalidOperationException">if the object to remove is null</exception>
        public void RemoveItemFromRequestedProperties(RequestedPropertyViewModel item)
        {
            _requestedProperties.Remove(item);
        }

        /// <summary>Returns child view models</summary>
        /// <returns>Child viewmodels which are initialized with correct entity ID.</returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // Both child collections are appended to the base children, so they take part in
            // anything the base class does across its children.
            children.AddRange(_requestedProperties);
            children.AddRange(_requestedDataExtensions);

            return children;
        }

        /// <summary>Adds the child to the parent and sets the parent.</summary>
        /// <param name="childViewModel">The child view model.</param>
        /// <param name="propertyName">
        /// The property name in this class, so that AddChild can decide to which collection the child should be added.
        /// </param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name picks the target collection. Any other name falls through to the
            // base class, and a child of the wrong type for the chosen collection throws
            // InvalidCastException at the cast.
            if (propertyName == "RequestedProperties")
            {
                _requestedProperties.Add((RequestedPropertyViewModel)childViewModel);
            }
            else if (propertyName == "RequestedDataExtensions")
            {
                _requestedDataExtensions.Add((RequestedDataExtensionModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // This runs for every branch, including the one handled by the base class, so a child
            // added here always ends up pointing at this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        // End Form Template Objects

        /// <summary>
        /// Gets or sets the optional reference to a stereo type. If this is set
        /// only this stereo type and its subtypes will be shown in the InMemorySearch for Stereotype
        /// </summary>
        public EntityId ContextStereoTypeId
        {
            get
            {
                return _contextStereoTypeId;
            }

            set
            {
                EntityId oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;
                // Unlike the boolean setter, this setter stores and validates on every assignment,
                // even when the new value equals the old one. Only the notification is
                // conditional.
                this.Validate();
                // Ids are compared with EqualsIgnoreVersion, so an id that differs only in version
                // raises no change notification. Moving from a value back to null does fire,
                // because the non-null old value does not match null.
                if ((oldValue == null && _contextStereoTypeId != null) || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId))
                {
                    this.FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        /// <summary>ValidateContextStereoTypeId</summary>
        private void ValidateContextStereoTypeId()
        {
            string msg = null;
            this.SetValidationError("ContextStereoTypeId", msg);
        }

        /// <summary>
        /// Gets or sets the optional flag if Availability in Stereotypeconfiguration is beeing checked.
        /// </summary>
        public bool DisableAvailableInStereotypeSearch
        {
            get
            {
                return _disableAvailableInStereotypeSearch;
            }

            set
            {
                // The early-out skips validation and notification when the flag is set to its
                // current value. For example, assigning false to a field that is already false
                // does nothing.
                if (_disableAvailableInStereotypeSearch != value)
                {
                    bool oldValue = _disableAvailableInStereotypeSearch;
                    _disableAvailableInStereotypeSearch = value;
                    this.Validate();
                    this.FirePropertyChanged("DisableAvailableInStereotypeSearch");
                }
            }
        }

        /// <summary>ValidateDisableAvailableInStereotypeSearch</summary>
        private void ValidateDisableAvailableInStereotypeSearch()
        {
            string msg = null;
            this.SetValidationError("DisableAvailableInStereotypeSearch", msg);
        }

        /// <summary>gets the collection
        /// holding:
        /// Definition of DataExtension which shall be included in the response.</summary>
        public ReadOnlyObservableCollection<RequestedDataExtensionModel> RequestedDataExtensions { get; private set; }

        /// <summary>Creates new item and adds it to RequestedDataExtensions
        /// </summary>
        /// <param name="localInitialization">
        /// true if init shall be done without server roundtrip</param>
        /// <returns>RequestedDataExtensions[RequestedDataExtensions.Count - 1]</returns>
        public RequestedDataExtensionModel CreateItemInRequestedDataExtensions(bool localInitialization)
        {
            RequestedDataExtensionModel item;
            if (localInitialization)
            {
                item = new RequestedDataExtensionModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = RiaFramework.RiaViewModel.ViewModelService.InitViewModel<RequestedDataExtensionModel>(this, 0);
            }

            _requestedDataExtensions.Add(this, item);

            return item;
        }

        /// <summary>
        /// Removes an item from the ReadOnlyObservableCollection RequestedDataExtensions
        /// </summary>
        /// <param name="item">the item</param>
        /// <exception cref="System.InvalidOperationException">if the object to remove is null</exception>
        public void RemoveItemFromRequestedDataExtensions(RequestedDataExtensionModel item)
        {
            _requestedDataExtensions.Remove(item);
        }

        /// <summary>
        /// Validates ReadOnlyObservableCollection one-to-many association RequestedDataExtensions
        /// </summary>
        private void ValidateRequestedDataExtensions()
        {
            string msg = null;
            this.SetValidationError("RequestedDataExtensions", msg);
        }
    }
}
