/*
 * Holds one requested-property setting as an observable view model that mirrors
 * RequestedPropertyViewData field by field. CopyFromViewData loads each value through the public
 * setters, and CopyToViewData writes them back in the same order. Every setter except PropertyName
 * stores the new value, calls Validate and then raises PropertyChanged. Validate runs one
 * validator per property, and each validator hands SetValidationError its property name with a
 * null message. GetObservedEntityIds reports this item's own EntityId and the referenced
 * QueryInstanceId, skipping whichever is null.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>Template for the Form UI load functionality for content independent from any forms.</summary>
    [ViewModel(typeof(RequestedPropertyViewData))]
    public class RequestedPropertyViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing fields are written only by the property setters below, so every change made
        /// through this class goes past the change checks in those setters.
        /// </summary>
        private string _propertyName;
        private bool? _contextIsSource;
        private RelationshipPropertyKind _relationshipPropertyType;
        private bool _recursiveSearch;
        private EntityId _queryInstanceId;
        /// <summary>
        /// Stores a list reference, not a copy. Adding to or removing from this list in place
        /// changes the data without raising PropertyChanged or running Validate.
        /// </summary>
        private List<string> _requestedAdditionalProperties;
        private bool _getAllReachableStates;
        private bool _isReadOnlyBinding;
        private bool _isBoundToMultipleValueControl;

        /// <summary>
        /// Gets the read-only PropertyName 
        /// </summary>
        public string PropertyName
        {
            get
            {
                return _propertyName;
            }

            // The internal setter limits writes to code in the same assembly, such as
            // CopyFromViewData. Unlike the other setters it does not call Validate; it only raises
            // PropertyChanged when the string value differs.
            internal set
            {
                if (_propertyName != value)
                {
                    _propertyName = value;
                    this.FirePropertyChanged("PropertyName");
                }
            }
        }

        /// <summary>Initializes a new instance of the <see cref="T:Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.RequestedPropertyViewModel"></see> class.</summary>
        public RequestedPropertyViewModel()
        {
        }

        /// <summary>Copy to object from a view data</summary>
        /// <param name="viewData">data source.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RequestedPropertyViewData myViewData = (RequestedPropertyViewData)viewData;

            // Assigning through the properties rather than the fields means a load raises
            // PropertyChanged for each value that differs, and most of them run Validate. Values
            // equal to the current ones raise nothing.
            this.PropertyName = myViewData.PropertyName;
            this.ContextIsSource = myViewData.ContextIsSource;
            this.RelationshipPropertyType = myViewData.RelationshipPropertyType;
            this.RecursiveSearch = myViewData.RecursiveSearch;
            this.QueryInstanceId = myViewData.QueryInstanceId;
            // The view data's list instance is taken over by reference, so this item and the view
            // data share one list afterwards.
            this.RequestedAdditionalProperties = myViewData.RequestedAdditionalProperties;
            this.GetAllReachableStates = myViewData.GetAllReachableStates;
            this.IsReadOnlyBinding = myViewData.IsReadOnlyBinding;
            this.IsBoundToMultipleValueControl = myViewData.IsBoundToMultipleValueControl;
        }

        /// <summary>Returns ids of observed entities.</summary>
        /// <returns>All ids of observed entities.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The method is an iterator: nothing is evaluated until the caller enumerates. If both
            // ids are null, the sequence is empty.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            // When both ids are set, two ids are yielded, this item's own EntityId first and
            // QueryInstanceId second.
            if (this.QueryInstanceId != null)
            {
                yield return this.QueryInstanceId;
            }
        }

        /// <summary>Validates the state after a constructor or restore call or at another time</summary>
        protected override void Validate()
        {
            // Form Template Objects
            this.ValidatePropertyName();
            // Every validator runs on each call, whichever property triggered it, so one setter
            // refreshes the validation entries for all properties.
            this.ValidateContextIsSource();
            this.ValidateRelationshipPropertyType();
            this.ValidateRecursiveSearch();
            this.ValidateQueryInstanceId();
            this.ValidateRequestedAdditionalProperties();
            this.ValidateGetAllReachableStates();
            this.ValidateIsReadOnlyBinding();
            this.ValidateIsBoundToMultipleValueControl();
        }

        /// <summary>
        /// Validates the primitive PropertyName
        /// </summary>
        private void ValidatePropertyName()
        {
            string msg = null;
            this.SetValidationError("PropertyName", msg);
        }

        /// <summary>
        /// Gets or sets the primitive ContextIsSource.
        /// This property is nullable.
        /// If this property is set to true then use Relationname else use Reverserelationname for the property path in BE
        /// </summary>
        public bool? ContextIsSource
        {
            get
            {
                return _contextIsSource;
            }

            set
            {
                // The nullable comparison treats null as distinct from both true and false. For
                // example, null to false counts as a change and raises the event, while false to
                // false raises nothing.
                if (_contextIsSource != value)
               {
                    bool? oldValue = _contextIsSource;
                    _contextIsSource = value;
                    // Validate runs before the notification, so listeners reacting to
                    // PropertyChanged already see the refreshed validation state.
                    this.Validate();
                    this.FirePropertyChanged("ContextIsSource");
                }
            }
        }

        /// <summary>
        /// Validates the primitive ContextIsSource
        /// </summary>
        private void ValidateContextIsSource()
        {
            string msg = null;
            this.SetValidationError("ContextIsSource", msg);
        }

        /// <summary>Copy to a view data from an object</summary>
        /// <param name="viewData">view data object</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            RequestedPropertyViewData myViewData = (RequestedPropertyViewData)viewData;

            myViewData.PropertyName = this.PropertyName;
            myViewData.ContextIsSource = this.ContextIsSource;
            myViewData.RelationshipPropertyType = this.RelationshipPropertyType;
            myViewData.RecursiveSearch = this.RecursiveSearch;
            myViewData.QueryInstanceId = this.QueryInstanceId;
            // Hands the same list reference back to the view data, so later in-place edits on
            // either side are seen by both.
            myViewData.RequestedAdditionalProperties = this.RequestedAdditionalProperties;
            myViewData.GetAllReachableStates = this.GetAllReachableStates;
            myViewData.IsReadOnlyBinding = this.IsReadOnlyBinding;
            myViewData.IsBoundToMultipleValueControl = this.IsBoundToMultipleValueControl;
        }

        /// <summary>
        /// Gets or sets the primitive RelationshipPropertyType
        /// </summary>
        public RelationshipPropertyKind RelationshipPropertyType
        {
            get
            {
                return _relationshipPropertyType;
            }

            set
            {
                // Enum values are compared by their underlying value, so assigning the current
                // kind again is a no-op with no validation and no event.
                if (_relationshipPropertyType != value)
               {
                    RelationshipPropertyKind oldValue = _relationshipPropertyType;
                    _relationshipPropertyType = value;
                    this.Validate();
                    this.FirePropertyChanged("RelationshipPropertyType");
                }
            }
        }

        /// <summary>
        /// Validates the primitive IsRelationshipProperty
        /// </summary>
        private void ValidateIsRelationshipProperty()
        {
            string msg = null;
            this.SetValidationError("IsRelationshipProperty", msg);
        }

        /// <summary>
        /// Validates the primitive RelationshipPropertyType
        /// </summary>
        private void ValidateRelationshipPropertyType()
        {
            string msg = null;
            this.SetValidationError("RelationshipPropertyType", msg);
        }

        /// <summary>
        /// Gets or sets the primitive RecursiveSearch
        /// </summary>
        public bool RecursiveSearch
        {
            get
            {
                return _recursiveSearch;
            }

            set
            {
                // Like the other boolean setters, this does nothing when the value is unchanged.
                if (_recursiveSearch != value)
               {
                    bool oldValue = _recursiveSearch;
                    _recursiveSearch = value;
                    this.Validate();
                    this.FirePropertyChanged("RecursiveSearch");
                }
            }
        }

        /// <summary>
        /// Validates the primitive RecursiveSearch
        /// </summary>
        private void ValidateRecursiveSearch()
        {
            string msg = null;
            this.SetValidationError("RecursiveSearch", msg);
        }

        /// <summary>
        /// Gets or sets the reference QueryInstanceId 
        /// </summary>
        public EntityId QueryInstanceId
        {
            get
            {
                return _queryInstanceId;
            }

            set
            {
                // Unlike the other setters, this one stores the value and validates before any
                // comparison, so both steps happen on every assignment.
                EntityId oldValue = _queryInstanceId;
                _queryInstanceId = value;
                this.Validate();
                // The event fires when the value goes from null to non-null, or when an existing
                // id differs under EqualsIgnoreVersion. For example, replacing an id with the same
                // entity at a newer version stores the new instance but raises no PropertyChanged;
                // null to null raises nothing either.
                if ((oldValue == null && _queryInstanceId != null) || oldValue != null && !oldValue.EqualsIgnoreVersion(_queryInstanceId))
                {
                    this.FirePropertyChanged("QueryInstanceId");
                }
            }
        }

        /// <summary>
        /// Validates QueryInstanceId
        /// </summary>
        private void ValidateQueryInstanceId()
        {
            string msg = null;
            this.SetValidationError("QueryInstanceId", msg);
        }

        /// <summary>
        /// Gets or sets the primitive RequestedAdditionalProperties
        /// </summary>
        public List<string> RequestedAdditionalProperties
        {
            get
            {
                return _requestedAdditionalProperties;
            }

            set
            {
                // The comparison is by reference, so assigning a different list with identical
                // contents still counts as a change, validates and notifies.
                if (_requestedAdditionalProperties != value)
               {
                    List<string> oldValue = _requestedAdditionalProperties;
                    _requestedAdditionalProperties = value;
                    this.Validate();
                    this.FirePropertyChanged("RequestedAdditionalProperties");
                }
            }
        }

        /// <summary>
        /// Validates the primitive RequestedAdditionalProperties
        /// </summary>
        private void ValidateRequestedAdditionalProperties()
        {
            string msg = null;
            this.SetValidationError("RequestedAdditionalProperties", msg);
        }

        /// <summary>
        /// Gets or sets the primitive GetAllReachableStates
        /// </summary>
        public bool GetAllReachableStates
        {
            get
            {
                return _getAllReachableStates;
            }

            set
            {
                // Same pattern as the other booleans: compare, store, Validate, then notify.
                if (_getAllReachableStates != value)
               {
                    bool oldValue = _getAllReachableStates;
                    _getAllReachableStates = value;
                    this.Validate();
                    this.FirePropertyChanged("GetAllReachableStates");
                }
            }
        }

        /// <summary>
        /// Validates the primitive GetAllReachableStates
        /// </summary>
        private void ValidateGetAllReachableStates()
        {
            string msg = null;
            this.SetValidationError("GetAllReachableStates", msg);
        }

        /// <summary>
        /// Gets or sets the primitive IsReadOnlyBinding
        /// </summary>
        public bool IsReadOnlyBinding
        {
            get
            {
                return _isReadOnlyBinding;
            }

            set
            {
                // The change check ensures bindings are notified only when the flag actually
                // flips.
                if (_isReadOnlyBinding != value)
               {
                    bool oldValue = _isReadOnlyBinding;
                    _isReadOnlyBinding = value;
                    this.Validate();
                    this.FirePropertyChanged("IsReadOnlyBinding");
                }
            }
        }

        /// <summary>
        /// Validates the primitive IsReadOnlyBinding
        /// </summary>
        private void ValidateIsReadOnlyBinding()
        {
            string msg = null;
            this.SetValidationError("IsReadOnlyBinding", msg);
        }

        /// <summary>
        /// Gets or sets the primitive IsBoundToMultipleValueControl
        /// </summary>
        public bool IsBoundToMultipleValueControl
        {
            get
            {
                return _isBoundToMultipleValueControl;
            }

            set
            {
                // Assigning the current value again skips both validation and the PropertyChanged
                // event.
                if (_isBoundToMultipleValueControl != value)
               {
                    bool oldValue = _isBoundToMultipleValueControl;
                    _isBoundToMultipleValueControl = value;
                    this.Validate();
                    this.FirePropertyChanged("IsBoundToMultipleValueControl");
                }
            }
        }

        /// <summary>
        /// Validates the primitive IsBoundToMultipleValueControl
        /// </summary>
        private void ValidateIsBoundToMultipleValueControl()
        {
            // The message is always null here, so this entry passes a null message for
            // IsBoundToMultipleValueControl.
            string msg = null;
            this.SetValidationError("IsBoundToMultipleValueControl", msg);
        }

        // End Form Template Objects
    }
}
