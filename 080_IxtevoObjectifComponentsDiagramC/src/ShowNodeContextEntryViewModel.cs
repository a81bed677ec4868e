/*
 * Holds one entry of a show-node context: a relationship, the element at its other end, that
 * element's owner and the context element, each given by names, stereotype names, view-data type
 * names and EntityIds. The viewmodel infrastructure fills the entry from a
 * ShowNodeContextEntryViewData through CopyFromViewData and writes it back through CopyToViewData;
 * the two methods move the same thirteen property assignments. Most setters store the value, rerun
 * Validate over every property and then raise a change event. GetObservedEntityIds reports the
 * non-null ids so the entry can follow changes to those entities. The SemanticElement values and
 * the two visibility flags are set only through their own properties, never from view data.
 */
namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel for the ContextEntry created in ShowNodeHandler that is exposed to view.
    /// </summary>
    [ViewModel(typeof(ShowNodeContextEntryViewData))]
    public class ShowNodeContextEntryViewModel : ValidatingViewModel {
        private string _semanticElementName;
        private EntityId _semanticElementEntityId;
        private string _semanticElementStereoTypeName;
        private string _semanticElementAssociationStereoTypeNames;
        private string _directionName;
        private string _relationshipStereotypeName;
        private EntityId _relationshipId;
        private string _otherElementStereotypeName;
        private string _otherElementName;
        private EntityId _otherElementId;
        private string _relationshipName;
        private string _otherElementViewDataFullName;
        private string _relationshipViewDataFullName;
        private EntityId _contextElementId;
        private bool _isVisible;
        private EntityId _otherElementOwnerId;
        private string _otherElementOwnerName;
        private bool _isVisibleInList;

        /// <summary>
        /// Constructor
        /// </summary>
        public ShowNodeContextEntryViewModel() {
            // The field starts as false, so this assignment goes through the setter as a real
            // change and raises a change event for IsVisibleInList during construction. New
            // entries therefore start shown in the list until a caller sets the flag to false.
            this.IsVisibleInList = true;
        }
        /// <summary>
        /// Validates this viewmodel and all underlying viewmodels in the model.
        /// </summary>
        protected override void Validate() {
            // Runs one validator per public property, eighteen in all, so every call resets the
            // validation state of the whole entry and not only of the property that changed. The
            // setters call this on each accepted change, so a full CopyFromViewData can run it up
            // to thirteen times.
            this.ValidateSemanticElementName();
            this.ValidateSemanticElementEntityId();
            this.ValidateSemanticElementStereoTypeName();
            this.ValidateSemanticElementAssociationStereoTypeNames();
            this.ValidateDirectionName();
            this.ValidateRelationshipStereotypeName();
            this.ValidateRelationshipId();
            this.ValidateOtherElementStereotypeName();
            this.ValidateOtherElementName();
            this.ValidateOtherElementId();
            this.ValidateRelationshipName();
            this.ValidateOtherElementViewDataFullName();
            this.ValidateRelationshipViewDataFullName();
            this.ValidateContextElementId();
            this.ValidateIsVisible();
            this.ValidateOtherElementOwnerId();
            this.ValidateOtherElementOwnerName();
            this.ValidateIsVisibleInList();
        }

        /// <summary>
        /// Copies data from viewdata to this viewmodel.
        /// May only be called by viewmodelinfrastructure.
        /// </summary>
        /// <param name="viewData"></param>
        protected override void CopyFromViewData(ViewData viewData) {
            // The cast throws InvalidCastException if the infrastructure passes a ViewData of
            // another type, and nothing is assigned in that case.
            ShowNodeContextEntryViewData viewDataImpl = (ShowNodeContextEntryViewData)viewData;
            // Each assignment goes through the public setter, so every value that differs from the
            // current one triggers Validate and a change event as it is copied. The
            // SemanticElement properties, IsVisible and IsVisibleInList are not read here and keep
            // whatever the viewmodel already holds.
            DirectionName = viewDataImpl.DirectionName;
            RelationshipStereotypeName = viewDataImpl.RelationshipStereotypeName;
            RelationshipId = viewDataImpl.RelationshipId;
            OtherElementStereotypeName = viewDataImpl.OtherElementStereotypeName;
            OtherElementName = viewDataImpl.OtherElementName;
            OtherElementId = viewDataImpl.OtherElementId;
            RelationshipName = viewDataImpl.RelationshipName;
            OtherElementViewDataFullName = viewDataImpl.OtherElementViewDataFullName;
            RelationshipViewDataFullName = viewDataImpl.RelationshipViewDataFullName;
            // ContextElementId and the other EntityId properties use a setter that always stores
            // the incoming instance, even when the event is skipped, so after this copy the
            // viewmodel holds the view data's own id objects.
            ContextElementId = viewDataImpl.ContextElementId;
            OtherElementOwnerId = viewDataImpl.OtherElementOwnerId;
            OtherElementName = viewDataImpl.OtherElementName;
            OtherElementOwnerName = viewDataImpl.OtherElementOwnerName;
        }

        /// <summary>
        /// Copies data to viewdata from this viewmodel.
        /// May only be called by viewmodelinfrastructure.
        /// </summary>
        /// <param name="viewData"></param>
        protected override void CopyToViewData(ViewData viewData) {
            // Mirrors CopyFromViewData: the same set of properties is written back, and the
            // SemanticElement values and both visibility flags are not carried into the view data.
            ShowNodeContextEntryViewData viewDataImpl = (ShowNodeContextEntryViewData)viewData;
            viewDataImpl.DirectionName = DirectionName;
            viewDataImpl.RelationshipStereotypeName = RelationshipStereotypeName;
            viewDataImpl.RelationshipId = RelationshipId;
            viewDataImpl.OtherElementStereotypeName = OtherElementStereotypeName;
            viewDataImpl.OtherElementName = OtherElementName;
            viewDataImpl.OtherElementId = OtherElementId;
            viewDataImpl.RelationshipName = RelationshipName;
            viewDataImpl.OtherElementViewDataFullName = OtherElementViewDataFullName;
            viewDataImpl.RelationshipViewDataFullName = RelationshipViewDataFullName;
            viewDataImpl.ContextElementId = ContextElementId;
            viewDataImpl.OtherElementOwnerId = OtherElementOwnerId;
            viewDataImpl.OtherElementName = OtherElementName;
            viewDataImpl.OtherElementOwnerName = OtherElementOwnerName;
        }

        /// <summary>
        /// Returns the EntityIds that this ViewModel depends on.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // The iterator is lazy, so the ids are read at the moment the sequence is enumerated,
            // not when this method is called. Nulls are skipped: with only RelationshipId and
            // OtherElementId set and a null base EntityId, enumeration yields exactly those two
            // ids. SemanticElementEntityId is not among the observed ids.
            if (this.EntityId != null) { yield return this.EntityId; }
            if (this.RelationshipId != null) { yield return this.RelationshipId; }
            if (this.OtherElementId != null) { yield return this.OtherElementId; }
            if (this.ContextElementId != null) { yield return this.ContextElementId; }
            if (this.OtherElementOwnerId != null) { yield return this.OtherElementOwnerId; }
        }

        /// <summary>
        /// Gets and sets the SemanticElementName
        /// </summary>
        public string SemanticElementName {
            get { return this._semanticElementName; }
            set {
                // Uses the string != operator, which compares contents, so assigning an equal
                // string from another source raises no event. Unlike most setters in this class,
                // this one does not call Validate.
                if (this._semanticElementName != value) {
                    this._semanticElementName = value;
                    this.FirePropertyChanged("SemanticElementName");
                }
            }
        }

        /// <summary>
        /// Gets and sets the SemanticElementEntityId
        /// </summary>
        public EntityId SemanticElementEntityId {
            get { return this._semanticElementEntityId; }
            set {
                // EntityId is compared with != here rather than with EqualsIgnoreVersion as in the
                // other id setters, and this setter does not run Validate.
                if (this._semanticElementEntityId != value) {
                    this._semanticElementEntityId = value;
                    this.FirePropertyChanged("SemanticElementEntityId");
                }
            }
        }

        /// <summary>
        /// Gets and sets the SemanticElementStereoTypeName
        /// </summary>
        public string SemanticElementStereoTypeName {
            get { return this._semanticElementStereoTypeName; }
            set {
                // Stores and notifies only; validation is not rerun for this property.
                if (this._semanticElementStereoTypeName != value) {
                    this._semanticElementStereoTypeName = value;
                    this.FirePropertyChanged("SemanticElementStereoTypeName");
                }
            }
        }

        /// <summary>
        /// Gets and sets the SemanticElementAssociationStereoTypeNames
        /// </summary>
        public string SemanticElementAssociationStereoTypeNames {
            get { return this._semanticElementAssociationStereoTypeNames; }
            set {
                // Like the other SemanticElement setters, this one only stores and notifies, so it
                // does not pass through Validate.
                if (this._semanticElementAssociationStereoTypeNames != value) {
                    this._semanticElementAssociationStereoTypeNames = value;
                    this.FirePropertyChanged("SemanticElementAssociationStereoTypeNames");
                }
            }
        }

        /// <summary>
        /// Validates the SemanticElementName.
        /// </summary>
        private void ValidateSemanticElementName() {
            // validationResult is always null, so this call reports the same null result for its
            // key whatever the property holds.
            String validationResult = null;
            base.SetValidationError("SemanticElementName", validationResult);
        }

        /// <summary>
        /// Validates the SemanticElementEntityId.
        /// </summary>
        private void ValidateSemanticElementEntityId() {
            String validationResult = null;
            base.SetValidationError("SemanticElementEntityId", validationResult);
        }

        /// <summary>
        /// Validates the SemanticElementStereoTypeName.
        /// </summary>
        private void ValidateSemanticElementStereoTypeName() {
            String validationResult = null;
            base.SetValidationError("SemanticElementStereoTypeName", validationResult);
        }

        /// <summary>
        /// Validates the SemanticElementAssociationStereoTypeNames.
        /// </summary>
        private void ValidateSemanticElementAssociationStereoTypeNames() {
            String validationResult = null;
            base.SetValidationError("SemanticElementAssociationStereoTypeNames", validationResult);
        }

        /// <summary>
        /// Gets and sets the DirectionName
        /// </summary>
        public string DirectionName {
            get { return this._directionName; }
            set {
                // A repeated assignment of an equal string returns at once, so neither Validate
                // nor the event runs. On a real change Validate runs before the event, so the
                // recorded errors are already updated when listeners are told.
                if (this._directionName != value) {
                    String oldValue = this._directionName;
                    this._directionName = value;
                    this.Validate();
                    this.FirePropertyChanged("DirectionName");
                }
            }
        }

        /// <summary>
        /// Gets and sets the RelationshipStereotypeName
        /// </summary>
        public string RelationshipStereotypeName {
            get { return this._relationshipStereotypeName; }
            set {
                // Follows the same pattern as DirectionName: equality check by string contents,
                // store, full Validate, then the event.
                if (this._relationshipStereotypeName != value) {
                    String oldValue = this._relationshipStereotypeName;
                    this._relationshipStereotypeName = value;
                    this.Validate();
                    this.FirePropertyChanged("RelationshipStereotypeName");
                }
            }
        }

        /// <summary>
        /// Gets and sets the RelationshipId
        /// </summary>
        public EntityId RelationshipId {
            get { return this._relationshipId; }
            set {
                // There is no early return: the new instance is stored and Validate runs on every
                // assignment, even when the id is the same.
                EntityId oldValue = this._relationshipId;
                this._relationshipId = value;
                this.Validate();
                // The event fires when the id goes from null to a value, or when the old id
                // differs from the new one ignoring version. Example: replacing an id with the
                // same entity at a newer version stores the new instance but raises no event;
                // assigning null over null raises none either.
                if ((oldValue == null && this._relationshipId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._relationshipId))) {
                    this.FirePropertyChanged("RelationshipId");
                }
            }
        }

        /// <summary>
        /// Gets and sets the OtherElementStereotypeName
        /// </summary>
        public string OtherElementStereotypeName {
            get { return this._otherElementStereotypeName; }
            set {
                // Same string pattern: no work for an equal value, otherwise store, validate and
                // notify.
                if (this._otherElementStereotypeName != value) {
                    String oldValue = this._otherElementStereotypeName;
                    this._otherElementStereotypeName = value;
                    this.Validate();
                    this.FirePropertyChanged("OtherElementStereotypeName");
                }
            }
        }

        /// <summary>
        /// Gets and sets the OtherElementName
        /// </summary>
        public string OtherElementName {
            get { return this._otherElementName; }
            set {
                // Same string pattern as the other name properties; CopyFromViewData assigns this
                // property twice with the same source value, and the second assignment finds an
                // equal string and does nothing.
                if (this._otherElementName != value) {
                    String oldValue = this._otherElementName;
                    this._otherElementName = value;
                    this.Validate();
                    this.FirePropertyChanged("OtherElementName");
                }
            }
        }

        /// <summary>
        /// Gets and sets the OtherElementId
        /// </summary>
        public EntityId OtherElementId {
            get { return this._otherElementId; }
            set {
                // Stores the id and validates on every assignment, whether or not the value
                // changed.
                EntityId oldValue = this._otherElementId;
                this._otherElementId = value;
                this.Validate();
                // Notifies only for a change of entity: null to a value, or a value that differs
                // ignoring version. A version-only difference is stored silently, so bindings keep
                // showing the earlier id object until another change event.
                if ((oldValue == null && this._otherElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._otherElementId))) {
                    this.FirePropertyChanged("OtherElementId");
                }
            }
        }

        /// <summary>
        /// Gets and sets the RelationshipName
        /// </summary>
        public string RelationshipName {
            get { return this._relationshipName; }
            set {
                // Same string pattern: an equal value is ignored, otherwise store, run Validate,
                // then raise the event.
                if (this._relationshipName != value) {
                    String oldValue = this._relationshipName;
                    this._relationshipName = value;
                    this.Validate();
                    this.FirePropertyChanged("RelationshipName");
                }
            }
        }

        /// <summary>
        /// Validates the DirectionName.
        /// </summary>
        private void ValidateDirectionName() {
            // Always hands a null result to the base class for DirectionName.
            String validationResult = null;
            base.SetValidationError("DirectionName", validationResult);
        }

        /// <summary>
        /// Validates the RelationshipStereotypeName.
        /// </summary>
        private void ValidateRelationshipStereotypeName() {
            // Always hands a null result to the base class for RelationshipStereotypeName.
            String validationResult = null;
            base.SetValidationError("RelationshipStereotypeName", validationResult);
        }

        /// <summary>
        /// Validates the RelationshipEntityId.
        /// </summary>
        private void ValidateRelationshipEntityId() {
            String validationResult = null;
            base.SetValidationError("RelationshipEntityId", validationResult);
        }

        /// <summary>
        /// Validates the ContextElementStereotypeName.
        /// </summary>
        private void ValidateContextElementStereotypeName() {
            String validationResult = null;
            base.SetValidationError("ContextElementStereotypeName", validationResult);
        }

        /// <summary>
        /// Validates the ContextElementName.
        /// </summary>
        private void ValidateContextElementName() {
            String validationResult = null;
            base.SetValidationError("ContextElementName", validationResult);
        }

        /// <summary>
        /// Validates the ContextElementViewDataFullName.
        /// </summary>
        private void ValidateContextElementViewDataFullName() {
            String validationResult = null;
            base.SetValidationError("ContextElementViewDataFullName", validationResult);
        }

        /// <summary>
        /// Validates the ContextElementEntityId.
        /// </summary>
        private void ValidateContextElementEntityId() {
            String validationResult = null;
            base.SetValidationError("ContextElementEntityId", validationResult);
        }

        /// <summary>
        /// Validates the RelationshipViewDataFullName.
        /// </summary>
        private void ValidateRelationshipViewDataFullName() {
            String validationResult = null;
            base.SetValidationError("RelationshipViewDataFullName", validationResult);
        }

        /// <summary>
        /// Validates the RelationshipName.
        /// </summary>
        private void ValidateRelationshipName() {
            // Always hands a null result to the base class for RelationshipName.
            String validationResult = null;
            base.SetValidationError("RelationshipName", validationResult);
        }

        /// <summary>
        /// Gets and sets the OtherElementViewDataFullName
        /// </summary>
        public string OtherElementViewDataFullName {
            get { return this._otherElementViewDataFullName; }
            set {
                // Same string pattern: compare by contents, then store, validate and notify on a
                // real change.
                if (this._otherElementViewDataFullName != value) {
                    String oldValue = this._otherElementViewDataFullName;
                    this._otherElementViewDataFullName = value;
                    this.Validate();
                    this.FirePropertyChanged("OtherElementViewDataFullName");
                }
            }
        }

        /// <summary>
        /// Gets and sets the ContextElementId
        /// </summary>
        public EntityId ContextElementId {
            get { return this._contextElementId; }
            set {
                // Same id pattern as RelationshipId: store and validate always, notify only when
                // the entity itself changes.
                EntityId oldValue = this._contextElementId;
                this._contextElementId = value;
                this.Validate();
                // Example: old null and new id set fires the event; old and new ids naming the
                // same entity at different versions do not.
                if ((oldValue == null && this._contextElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._contextElementId))) {
                    this.FirePropertyChanged("ContextElementId");
                }
            }
        }

        /// <summary>
        /// Gets and sets the RelationshipViewDataFullName
        /// </summary>
        public string RelationshipViewDataFullName {
            get { return this._relationshipViewDataFullName; }
            set {
                // Same string pattern: compare by contents, then store, validate and notify on a
                // real change.
                if (this._relationshipViewDataFullName != value) {
                    String oldValue = this._relationshipViewDataFullName;
                    this._relationshipViewDataFullName = value;
                    this.Validate();
                    this.FirePropertyChanged("RelationshipViewDataFullName");
                }
            }
        }

        /// <summary>
        /// Validates the RelationshipId.
        /// </summary>
        private void ValidateRelationshipId() {
            // Always hands a null result to the base class for RelationshipId.
            String validationResult = null;
            base.SetValidationError("RelationshipId", validationResult);
        }

        /// <summary>
        /// Validates the OtherElementStereotypeName.
        /// </summary>
        private void ValidateOtherElementStereotypeName() {
            // Always hands a null result to the base class for OtherElementStereotypeName.
            String validationResult = null;
            base.SetValidationError("OtherElementStereotypeName", validationResult);
        }

        /// <summary>
        /// Validates the OtherElementName.
        /// </summary>
        private void ValidateOtherElementName() {
            // Always hands a null result to the base class for OtherElementName.
            String validationResult = null;
            base.SetValidationError("OtherElementName", validationResult);
        }

        /// <summary>
        /// Validates the OtherElementId.
        /// </summary>
        private void ValidateOtherElementId() {
            // Always hands a null result to the base class for OtherElementId.
            String validationResult = null;
            base.SetValidationError("OtherElementId", validationResult);
        }

        /// <summary>
        /// Validates the OtherElementViewDataFullName.
        /// </summary>
        private void ValidateOtherElementViewDataFullName() {
            // Always hands a null result to the base class for OtherElementViewDataFullName.
            String validationResult = null;
            base.SetValidationError("OtherElementViewDataFullName", validationResult);
        }
        /// <summary>
        /// Validates the ContextElementId.
        /// </summary>
        private void ValidateContextElementId() {
            // Always hands a null result to the base class for ContextElementId.
            String validationResult = null;
            base.SetValidationError("ContextElementId", validationResult);
        }


        /// <summary>
        /// Gets and sets the IsVisible; true, if visible.
        /// </summary>
        public bool IsVisible {
            get { return this._isVisible; }
            set {
                // Only stores and notifies; this flag is not validated on change and is never
                // copied to or from view data.
                if (this._isVisible != value) {
                    this._isVisible = value;
                    this.FirePropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Validates the IsVisible.
        /// </summary>
        private void ValidateIsVisible() {
            // Always hands a null result to the base class for IsVisible.
            String validationResult = null;
            base.SetValidationError("IsVisible", validationResult);
        }

        /// <summary>
        /// Gets and sets the OtherElementOwnerId
        /// </summary>
        public EntityId OtherElementOwnerId {
            get { return this._otherElementOwnerId; }
            set {
                // Same id pattern: store and validate always, notify only when the entity changes.
                EntityId oldValue = this._otherElementOwnerId;
                this._otherElementOwnerId = value;
                this.Validate();
                // Example: an owner id swapped for the same owner at a newer version keeps the new
                // instance but raises no event.
                if ((oldValue == null && this._otherElementOwnerId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._otherElementOwnerId))) {
                    this.FirePropertyChanged("OtherElementOwnerId");
                }
            }
        }

        /// <summary>
        /// Validates the OtherElementOwnerId.
        /// </summary>
        private void ValidateOtherElementOwnerId() {
            // Always hands a null result to the base class for OtherElementOwnerId.
            String validationResult = null;
            base.SetValidationError("OtherElementOwnerId", validationResult);
        }

        /// <summary>
        /// Gets and sets the OtherElementOwnerName
        /// </summary>
        public string OtherElementOwnerName {
            get { return this._otherElementOwnerName; }
            set {
                // Same string pattern: compare by contents, then store, validate and notify on a
                // real change.
                if (this._otherElementOwnerName != value) {
                    String oldValue = this._otherElementOwnerName;
                    this._otherElementOwnerName = value;
                    this.Validate();
                    this.FirePropertyChanged("OtherElementOwnerName");
                }
            }
        }

        /// <summary>
        /// Validates the OtherElementOwnerName.
        /// </summary>
        private void ValidateOtherElementOwnerName() {
            // Always hands a null result to the base class for OtherElementOwnerName.
            String validationResult = null;
            base.SetValidationError("OtherElementOwnerName", validationResult);
        }

        /// <summary>
        /// is true if OtherElementId is in the current Context
        /// </summary>
        internal bool IsVisibleInContext {
            get {
                // Computed on every read from the current OtherElementId, with no cached field and
                // no change event of its own. A caller that needs a fresh answer after
                // OtherElementId or the session context changes must read it again.
                return CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(this.OtherElementId);
            }
        }

        /// <summary>
        /// Gets and sets the IsVisibleInList; true, if visible.
        /// </summary>
        public bool IsVisibleInList {
            get { return this._isVisibleInList; }
            set {
                // Only stores and notifies; unlike the setters fed from view data, no validation
                // runs here.
                if (this._isVisibleInList != value) {
                    this._isVisibleInList = value;
                    this.FirePropertyChanged("IsVisibleInList");
                }
            }
        }

        /// <summary>
        /// Validates the IsVisibleInList.
        /// </summary>
        private void ValidateIsVisibleInList() {
            // Always hands a null result to the base class for IsVisibleInList.
            String validationResult = null;
            base.SetValidationError("IsVisibleInList", validationResult);
        }
    }
}
