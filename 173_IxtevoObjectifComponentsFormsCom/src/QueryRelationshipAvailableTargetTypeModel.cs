namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// This class represents the model associated with QueryRelationshipAvailableTargetType entities.
    /// </summary>
    [ViewModelAttribute(typeof(QueryRelationshipAvailableTargetTypeData))]
    public class QueryRelationshipAvailableTargetTypeModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing field of <see cref="AcceptedStereoTypeHierarchy"/>.
        /// </summary>
        private string _acceptedStereoTypeHierarchy;

        /// <summary>
        /// Backing field of <see cref="AcceptedStereoTypeHierarchicalId"/>.
        /// </summary>
        private string _acceptedStereoTypeHierarchicalId;

        /// <summary>
        /// Backing field of <see cref="AcceptedEntityTypeName"/>.
        /// </summary>
        private string _acceptedEntityTypeName;

        /// <summary>
        /// Backing field of <see cref="IsAcceptedStereoTypeRootStereoType"/>.
        /// </summary>
        private bool _isAcceptedStereoTypeRootStereoType;

        /// <summary>
        /// Backing field of <see cref="AcceptedStereoTypeEntityId"/>.
        /// </summary>
        private EntityId __acceptedStereoTypeEntityId;

        /// <summary>
        /// Gets or sets the accepted stereo type hierarchy.
        /// </summary>
        /// <value>The accepted stereo type hierarchy.</value>
        public string AcceptedStereoTypeHierarchy
        {
            get
            {
                return this._acceptedStereoTypeHierarchy;
            }

            set
            {
                // Assigning an equal string does nothing: no validation and no notification.
                // Strings compare by value here, so two distinct instances holding the same text
                // count as equal.
                if (this._acceptedStereoTypeHierarchy != value)
                {
                    this._acceptedStereoTypeHierarchy = value;
                    // Validate runs before the change notification so that listeners reacting to
                    // the event already see the updated validation errors.
                    this.Validate();
                    this.FirePropertyChanged("AcceptedStereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// Gets or sets the accepted stereo type hierarchical id.
        /// </summary>
        /// <value>The accepted stereo type hierarchical id.</value>
        public string AcceptedStereoTypeHierarchicalId
        {
            get
            {
                return this._acceptedStereoTypeHierarchicalId;
            }

            set
            {
                // Same guard as the other setters: an equal value skips validation and the
                // notification.
                if (this._acceptedStereoTypeHierarchicalId != value)
                {
                    this._acceptedStereoTypeHierarchicalId = value;
                    this.Validate();
                    this.FirePropertyChanged("AcceptedStereoTypeHierarchicalId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the accepted entity type name.
        /// </summary>
        /// <value>The accepted entity type name.</value>
        public string AcceptedEntityTypeName
        {
            get
            {
                return this._acceptedEntityTypeName;
            }

            set
            {
                // Same guard as the other setters: an equal value skips validation and the
                // notification.
                if (this._acceptedEntityTypeName != value)
                {
                    this._acceptedEntityTypeName = value;
                    this.Validate();
                    this.FirePropertyChanged("AcceptedEntityTypeName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the accepted stereo type is the root stereo type.
        /// </summary>
        /// <value>The value indicating whether the accepted stereo type is the root stereo type.</value>
        public bool IsAcceptedStereoTypeRootStereoType
        {
            get
            {
                return this._isAcceptedStereoTypeRootStereoType;
            }

            set
            {
                // Assigning the current flag value does nothing.
                if (this._isAcceptedStereoTypeRootStereoType != value)
                {
                    this._isAcceptedStereoTypeRootStereoType = value;
                    this.Validate();
                    this.FirePropertyChanged("IsAcceptedStereoTypeRootStereoType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the accepted stereo type entity Id.
        /// </summary>
        /// <value>The accepted stereo type entity Id.</value>
        public EntityId AcceptedStereoTypeEntityId
        {
            get
            {
                return this.__acceptedStereoTypeEntityId;
            }

            set
            {
                // The old value is captured before the field is overwritten, because the change
                // test below needs both values.
                var oldValue = this.__acceptedStereoTypeEntityId;
                this.__acceptedStereoTypeEntityId = value;
                this.Validate();
                // The event fires only when the identity changes, with versions ignored, so a
                // newer version of the same entity raises no notification. The field is still
                // overwritten and Validate still runs on every assignment. Null replaced by null
                // raises nothing.
                if (oldValue == null && this.__acceptedStereoTypeEntityId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(this.__acceptedStereoTypeEntityId))
                {
                    this.FirePropertyChanged("AcceptedStereoTypeEntityId");
                }
            }
        }

        /// <summary>
        /// Gets a read-only collection of <see cref="QueryRelationshipPropertyAvailableParentTypeViewModel"/> items contained within an aggregate association of property <see cref="AvailableParentTypes"/>.
        /// </summary>
        /// <value>The read-only collection of <see cref="QueryRelationshipPropertyAvailableParentTypeViewModel"/> items.</value>
        public ReadOnlyObservableCollection<QueryRelationshipPropertyAvailableParentTypeViewModel> AvailableParentTypes
        {
            get;
            // The property is only assigned in the constructor.
            private set;
        }

        /// <summary>
        /// Creates a new <see cref="QueryRelationshipPropertyAvailableParentTypeViewModel"/> and adds it to
        /// property <see cref="AvailableParentTypes"/>.
        /// </summary>
        /// <param name="localInitialization">Local initialization of the <see cref="QueryRelationshipPropertyAvailableParentTypeViewModel"/> item</param>
        /// <returns>The newly created <see cref="QueryRelationshipPropertyAvailableParentTypeViewModel"/> instance.</returns>
        public QueryRelationshipPropertyAvailableParentTypeViewModel CreateItemInAvailableParentTypes(bool localInitialization)
        {
            QueryRelationshipPropertyAvailableParentTypeViewModel relationshipViewModel;
            if (localInitialization)
            {
                relationshipViewModel = new QueryRelationshipPropertyAvailableParentTypeViewModel();
                // A locally created child is initialised with this model's EntityId and this model
                // as its owner.
                relationshipViewModel.InitNew(this.EntityId, this);
            }
            else
            {
                // Otherwise the view model service creates and initialises the child, with this
                // model passed as its parent.
                relationshipViewModel = ViewModelService.InitViewModel<QueryRelationshipPropertyAvailableParentTypeViewModel>(this);
            }

            // The item is added through the private collection, because the public property only
            // exposes a read-only view.
            this._availableParentTypes.Add(this, relationshipViewModel);
            return relationshipViewModel;
        }

        /// <summary>
        /// Removes the specified item from the aggregate association of property <see cref="AvailableParentTypes" />.
        /// </summary>
        /// <param name="item">The item.</param>
        public void RemoveItemFromAvailableParentTypes(QueryRelationshipPropertyAvailableParentTypeViewModel item)
        {
            // Items are only removed through this method, because callers cannot change the
            // read-only view directly.
            this._availableParentTypes.Remove(item);
        }

        /// <summary>
        /// Backing field of property <see cref="AvailableParentTypes"/>.
        /// </summary>
        private readonly ViewModelCollection<QueryRelationshipPropertyAvailableParentTypeViewModel> _availableParentTypes = new ViewModelCollection<QueryRelationshipPropertyAvailableParentTypeViewModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryRelationshipAvailableTargetTypeModel" /> class.
        /// </summary>
        public QueryRelationshipAvailableTargetTypeModel()
        {
            // The read-only wrapper stays live over the private collection, so additions and
            // removals made here show up in AvailableParentTypes and raise its collection change
            // events.
            this.AvailableParentTypes = new ReadOnlyObservableCollection<QueryRelationshipPropertyAvailableParentTypeViewModel>(this._availableParentTypes);
        }

        /// <summary>
        /// Performs the actual validation of this ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // Every property check runs whenever any single property changes, so the errors for
            // all fields are refreshed together.
            this.ValidateAcceptedStereoTypeHierarchy();
            this.ValidateAcceptedStereoTypeHierarchicalId();
            this.ValidateAcceptedEntityTypeName();
            this.ValidateIsAcceptedStereoTypeRootStereoType();
            this.ValidateAcceptedStereoTypeEntityId();
            this.ValidateAvailableParentTypes();
        }

        /// <summary>
        /// Validates the property "AcceptedStereoTypeHierarchy".
        /// </summary>
        private void ValidateAcceptedStereoTypeHierarchy()
        {
            string errorMessage = null;

            // A null message clears any earlier error recorded for this property.
            this.SetValidationError("AcceptedStereoTypeHierarchy", errorMessage);
        }

        /// <summary>
        /// Validates the property "AcceptedStereoTypeHierarchicalId".
        /// </summary>
        private void ValidateAcceptedStereoTypeHierarchicalId()
        {
            string errorMessage = null;

            // A null message clears any earlier error recorded for this property.
            this.SetValidationError("AcceptedStereoTypeHierarchicalId", errorMessage);
        }

        /// <summary>
        /// Validates the property "AcceptedEntityTypeName".
        /// </summary>
        private void ValidateAcceptedEntityTypeName()
        {
            string errorMessage = null;

            // A null message clears any earlier error recorded for this property.
            this.SetValidationError("AcceptedEntityTypeName", errorMessage);
        }

        /// <summary>
        /// Validates the property "IsAcceptedStereoTypeRootStereoType".
        /// </summary>
        private void ValidateIsAcceptedStereoTypeRootStereoType()
        {
            string errorMessage = null;

            // A null message clears any earlier error recorded for this property.
            this.SetValidationError("IsAcceptedStereoTypeRootStereoType", errorMessage);
        }

        /// <summary>
        /// Validates the property "AcceptedStereoTypeEntityId".
        /// </summary>
        private void ValidateAcceptedStereoTypeEntityId()
        {
            string errorMessage = null;

            // A null message clears any earlier error recorded for this property.
            this.SetValidationError("AcceptedStereoTypeEntityId", errorMessage);
        }

        /// <summary>
        /// Validates the property "AvailableParentTypes".
        /// </summary>
        private void ValidateAvailableParentTypes()
        {
            string errorMessage = null;

            // A null message clears any earlier error recorded for this property.
            this.SetValidationError("AvailableParentTypes", errorMessage);
        }

        /// <summary>
        /// Determines all child ViewModels.
        /// </summary>
        /// <returns>A <see cref="ViewModel">List</see> of all ViewModels contained within this instance as aggregation or composition.</returns>
        protected override List<ViewModel> GetChildren()
        {
            var childViewModels = base.GetChildren();
            // The parent type items are appended after the children that the base class reports.
            childViewModels.AddRange(this._availableParentTypes.Cast<ViewModel>());
            return childViewModels;
        }

        /// <summary>
        /// Adds the ViewModel instance to this ViewModel as a child.
        /// </summary>
        /// <param name="childViewModel">The child ViewModel.</param>
        /// <param name="propertyName">The name of the property at which the child ViewModel is added.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "AvailableParentTypes":
                    // The cast throws InvalidCastException if a child of another type is added
                    // under this property name.
                    this._availableParentTypes.Add((QueryRelationshipPropertyAvailableParentTypeViewModel)childViewModel);
                    break;
                default:
                    // Property names not handled here are left to the base class.
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent link is set after either branch, so children passed to the base class
            // also get this model as their parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the view data to this view model.
        /// </summary>
        /// <param name="viewData">The context view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is not of the type this model
            // is registered for.
            var localData = (QueryRelationshipAvailableTargetTypeData)viewData;

            // These values go through the property setters, so each one can trigger validation and
            // a change notification.
            this.AcceptedStereoTypeHierarchy = localData.AcceptedStereoTypeHierarchy;
            this.AcceptedStereoTypeHierarchicalId = localData.AcceptedStereoTypeHierarchicalId;
            this.AcceptedEntityTypeName = localData.AcceptedEntityTypeName;
            this.IsAcceptedStereoTypeRootStereoType = localData.IsAcceptedStereoTypeRootStereoType;
            // Because this setter compares identities with versions ignored, loading a new version
            // of the same entity raises no notification.
            this.AcceptedStereoTypeEntityId = localData.AcceptedStereoTypeEntityId;
            // The child collection is rebuilt from the transfer data, with this model passed as
            // the owner.
            this._availableParentTypes.CopyFromViewDataCollection(this, localData.AvailableParentTypes);
        }

        /// <summary>
        /// Copies this instance to the supplied ViewData instance.
        /// </summary>
        /// <param name="viewData">The ViewData instance to copy its data to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var pViewData = (QueryRelationshipAvailableTargetTypeData)viewData;

            pViewData.AcceptedStereoTypeHierarchy = this.AcceptedStereoTypeHierarchy;
            pViewData.AcceptedStereoTypeHierarchicalId = this.AcceptedStereoTypeHierarchicalId;
            pViewData.AcceptedEntityTypeName = this.AcceptedEntityTypeName;
            pViewData.IsAcceptedStereoTypeRootStereoType = this.IsAcceptedStereoTypeRootStereoType;
            pViewData.AcceptedStereoTypeEntityId = this.AcceptedStereoTypeEntityId;
        }

        /// <summary>
        /// Gets the Id of current instance and all the other entities referenced.
        /// </summary>
        /// <returns>An enumerator of the entity instances referenced.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are never yielded, so the sequence holds zero, one or two ids.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.AcceptedStereoTypeEntityId != null)
            {
                yield return this.AcceptedStereoTypeEntityId;
            }
        }
    }
}
