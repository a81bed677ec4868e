/*
 * Holds the editable state of a stakeholder dialog as a view model paired with
 * StakeholderDialogData. CopyFromViewData fills it from the data: its string fields, four child
 * collections and three single child models. CopyToViewData writes the edited state back. Each
 * data setter ignores unchanged values, stores the new value, reruns the whole Validate pass and
 * then raises a change notification, so after any edit the error state of every property is
 * current. Child items are created and removed through methods on private collections, which the
 * public read-only collections mirror. GetChildren and AddChild report and rebuild that same child
 * set for the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

using System.Linq;namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {[ViewModel(typeof(StakeholderDialogData))]
    public class StakeholderDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel {

        /// <summary>
        /// Field initializers run before this body, so the four private collections and the filter
        /// list already exist here. Each public collection is built once as a read-only view over
        /// its private counterpart. Items added or removed through the Create and Remove methods
        /// therefore appear in it and raise its change events, while outside code cannot add items
        /// through it.
        /// </summary>
        public StakeholderDialogModel() {
            ChildStakeholderReqInterestRelationships = new ReadOnlyObservableCollection<InterestingRequirementViewModel>(_childStakeholderReqInterestRelationships);
            OwnsRelationships = new ReadOnlyObservableCollection<OwnedGoalViewModel>(_ownsRelationships);
            ChildCorrelationToStakeholderRships = new ReadOnlyObservableCollection<StakeholderCorrelationToRshipViewModel>(_childCorrelationToStakeholderRships);
            CorrelationFromStakeholderRships = new ReadOnlyObservableCollection<StakeholderCorrelationFromRshipViewModel>(_correlationFromStakeholderRships);
            // Wraps every filtered name as an anchored pattern. For example, "Motivation" becomes
            // "^Motivation$", so a pattern match succeeds only on the whole name, not on a longer
            // name that merely contains it. The array is built once here, from the list as it
            // stands at construction.
            FilteredPropertyTypes = _FilteredPropertyTypesInternal.Select(prop => "^" + prop + "$").ToArray();
            // Each private collection is handed to ObserveChildren, not its read-only wrapper. It
            // is the same instance that the Create, Remove and AddChild paths change.
            ObserveChildren(_childStakeholderReqInterestRelationships);
            ObserveChildren(_ownsRelationships);
            ObserveChildren(_childCorrelationToStakeholderRships);
            ObserveChildren(_correlationFromStakeholderRships);
        }

        /// <summary>
        /// Runs every per-property check in one pass. Each data setter calls this after storing its
        /// value, so a single edit refreshes the error state of all properties. Only ValidateName
        /// can produce a message. Every other check passes null to SetValidationError, which
        /// records no error for its property.
        /// </summary>
        protected override void Validate() {
            ValidateContent();
            ValidateReasons();
            ValidateFieldOfKnowledge();
            ValidateInvolvement();
            ValidateName();
            ValidateElement();
            ValidateChildStakeholderReqInterestRelationships();
            ValidateSelectedRequirement();
            ValidateOwnsRelationships();
            ValidateIdentifier();
            ValidateSelectedGoal();
            ValidateDepartment();
            ValidateStreet();
            ValidateCity();
            ValidateAdditionalAddress();
            ValidatePhone();
            ValidateFax();
            ValidateMail();
            ValidateAvailability();
            ValidateLastOpenedDiagram();
            ValidateZipCode();
            ValidateCountry();
            ValidateIsReadOnly();
            ValidateTabPositionSettings();
            ValidateFilteredPropertyTypes();
            ValidateHasFilteredUserPropertyValues();
            ValidateChildCorrelationToStakeholderRships();
            ValidateCorrelationFromStakeholderRships();
            ValidateSelectedCorrelationToStakeholderRship();
            ValidateSelectedCorrelationFromStakeholderRship();
            ValidateProcessResultAction();
            ValidateDialogSettings();
            ValidateElementDialogHistoryView();
        }

        #region Content

        private string _content;
        /// <summary>Content of this Stakeholder.</summary>
		public string Content {
            get { return _content; }
            set {
                // The inequality check uses string value equality, so assigning the same text
                // again does not revalidate and raises no notification. Assigning null over null
                // is likewise ignored.
                if (_content != value) {
                    string oldValue = _content;
                    _content = value;
                    // The value is stored before Validate runs because the checks read the backing
                    // fields. The notification is raised last, so listeners see the new value and
                    // the refreshed error state together.
                    Validate();
                    FirePropertyChanged(nameof(Content));
                }
            }
        }
        /// <summary>
        /// Passing null to SetValidationError records no error for Content, so any text is
        /// accepted, including null and empty.
        /// </summary>
        private void ValidateContent() {
            string message = null;
            SetValidationError(nameof(Content), message);
        }
        #endregion Content

        #region Reasons

        private string _reasons;
        /// <summary>Reasons of this Stakeholder.</summary>
		public string Reasons
        {
            get { return _reasons; }
            set
            {
                // Same compare, store, validate, notify sequence as Content. Reasons accepts any
                // text, including null.
                if (_reasons != value)
                {
                    string oldValue = _reasons;
                    _reasons = value;
                    Validate();
                    FirePropertyChanged(nameof(Reasons));
                }
            }
        }
        private void ValidateReasons()
        {
            string message = null;
            SetValidationError(nameof(Reasons), message);
        }
        #endregion Reasons

        #region FieldOfKnowledge

        private string _fieldOfKnowledge;
        /// <summary>FieldOfKnowledge of this Stakeholder.</summary>
		public string FieldOfKnowledge
        {
            get { return _fieldOfKnowledge; }
            set
            {
                // The order matters as it does for Content: Validate must see the new field value
                // before the notification goes out.
                if (_fieldOfKnowledge != value)
                {
                    string oldValue = _fieldOfKnowledge;
                    _fieldOfKnowledge = value;
                    Validate();
                    FirePropertyChanged(nameof(FieldOfKnowledge));
                }
            }
        }
        private void ValidateFieldOfKnowledge()
        {
            string message = null;
            SetValidationError(nameof(FieldOfKnowledge), message);
        }
        #endregion FieldOfKnowledge

        #region Involvement

        private string _involvement;
        /// <summary>Involvement of this Stakeholder.</summary>
		public string Involvement
        {
            get { return _involvement; }
            set
            {
                if (_involvement != value)
                {
                    string oldValue = _involvement;
                    _involvement = value;
                    Validate();
                    FirePropertyChanged(nameof(Involvement));
                }
            }
        }
        private void ValidateInvolvement()
        {
            string message = null;
            SetValidationError(nameof(Involvement), message);
        }
        #endregion Involvement

        #region CompoundRelationships
        /// <summary>
        /// Backing store for the interest relationships. It is readonly so that the read-only
        /// wrapper created in the constructor keeps pointing at this instance.
        /// </summary>
        private readonly ViewModelCollection<InterestingRequirementViewModel> _childStakeholderReqInterestRelationships = new ViewModelCollection<InterestingRequirementViewModel>();
        /// <summary>ChildStakeholderReqInterestRelationships of this Stakeholder.</summary>
		public ReadOnlyObservableCollection<InterestingRequirementViewModel> ChildStakeholderReqInterestRelationships { get; private set; }

        /// <summary>Creates a new InterestingRequirement object and adds it to ChildStakeholderReqInterestRelationships.</summary>
        /// <param name="localInitialization">True: Local initialization, otherwise full initialization.</param>
        /// <returns>InterestingRequirement object.</returns>
        public InterestingRequirementViewModel CreateItemInChildStakeholderReqInterestRelationships(bool localInitialization) {
            // With localInitialization false, the item is built by ViewModelService.InitViewModel
            // with this model as context. With true, it is constructed directly, and InitNew
            // receives this model's EntityId and this model. Either way the item is appended
            // before it is returned, so the caller can fill it in while it is already listed.
            InterestingRequirementViewModel item;
            if (!localInitialization) {
                item = ViewModelService.InitViewModel<InterestingRequirementViewModel>(this);
            }
            else {
                item = new InterestingRequirementViewModel();
                item.InitNew(EntityId, this);
            }

            // The two-argument Add passes this model along with the item. AddChild instead uses
            // the one-argument Add and calls SetParentViewModel itself afterwards.
            _childStakeholderReqInterestRelationships.Add(this, item);
            return item;
        }

        /// <summary>Removes a InterestingRequirement object from ChildStakeholderReqInterestRelationships.</summary>
        /// <param name="item">InterestingRequirement object.</param>
        public void RemoveItemFromChildStakeholderReqInterestRelationships(InterestingRequirementViewModel item) {
            // Removes from the private store. The removal shows through
            // ChildStakeholderReqInterestRelationships, and SelectedRequirement is left unchanged.
            _childStakeholderReqInterestRelationships.Remove(item);
        }
        private void ValidateChildStakeholderReqInterestRelationships() {
            string message = null;
            SetValidationError(nameof(ChildStakeholderReqInterestRelationships), message);
        }
        #endregion CompoundRelationships


        #region SelectedElements

        /// <summary>
        /// Selection within ChildStakeholderReqInterestRelationships. The setter does not check
        /// that the value belongs to that collection, and null clears the selection.
        /// </summary>
        private InterestingRequirementViewModel _selectedRequirement;
        /// <summary>The selected SelectedRequirement of this Stakeholder.</summary>
		public InterestingRequirementViewModel SelectedRequirement
        {
            get { return _selectedRequirement; }
            set
            {
                if (_selectedRequirement != value)
                {
                    _selectedRequirement = value;
                    // Passes setDirtyFlag false, which the data setters leave at its default, and
                    // skips Validate. Moving the selection is reported to bindings without going
                    // through the validation pass.
                    FirePropertyChanged(nameof(SelectedRequirement), setDirtyFlag: false);
                }
            }
        }
        private void ValidateSelectedRequirement()
        {
            string message = null;
            SetValidationError(nameof(SelectedRequirement), message);
        }

        #endregion SelectedElements

        #region CompoundRelationships
        private readonly ViewModelCollection<OwnedGoalViewModel> _ownsRelationships = new ViewModelCollection<OwnedGoalViewModel>();
        /// <summary>OwnsRelationships of this Stakeholder.</summary>
		public ReadOnlyObservableCollection<OwnedGoalViewModel> OwnsRelationships { get; private set; }

        /// <summary>Creates a new OwnedGoal object and adds it to OwnsRelationships.</summary>
        /// <param name="localInitialization">True: Local initialization, otherwise full initialization.</param>
        /// <returns>OwnedGoal object.</returns>
        public OwnedGoalViewModel CreateItemInOwnsRelationships(bool localInitialization) {
            // Same two initialization paths as for interest relationships, here for owned goals.
            // On the local path the item receives this model's EntityId.
            OwnedGoalViewModel item;
            if (!localInitialization) {
                item = ViewModelService.InitViewModel<OwnedGoalViewModel>(this);
            }
            else {
                item = new OwnedGoalViewModel();
                item.InitNew(EntityId, this);
            }

            _ownsRelationships.Add(this, item);
            return item;
        }

        /// <summary>Removes a OwnedGoal object from OwnsRelationships.</summary>
        /// <param name="item">OwnedGoal object.</param>
        public void RemoveItemFromOwnsRelationships(OwnedGoalViewModel item) {
            // Removes the goal from the private store. SelectedGoal is not touched here.
            _ownsRelationships.Remove(item);
        }
        private void ValidateOwnsRelationships() {
            string message = null;
            SetValidationError(nameof(OwnsRelationships), message);
        }
        #endregion CompoundRelationships

        #region Identifier

        private string _identifier;
        /// <summary>Identifier of this Stakeholder.</summary>
		public string Identifier {
            get { return _identifier; }
            // The internal setter has no Validate call. Outside this assembly, Identifier can only
            // be read; inside it, CopyFromViewData fills it from the view data.
            internal set {
                if (_identifier != value) {
                    _identifier = value;
                    FirePropertyChanged(nameof(Identifier));
                }
            }
        }
        private void ValidateIdentifier() {
            string message = null;
            SetValidationError(nameof(Identifier), message);
        }
        #endregion Identifier


        #region SelectedElements

        /// <summary>
        /// Selection within OwnsRelationships, with no membership check. Null clears it.
        /// </summary>
        private OwnedGoalViewModel _selectedGoal;
        /// <summary>The selected SelectedGoal of this Stakeholder.</summary>
		public OwnedGoalViewModel SelectedGoal
        {
            get { return _selectedGoal; }
            set
            {
                if (_selectedGoal != value)
                {
                    _selectedGoal = value;
                    // Like SelectedRequirement, it uses setDirtyFlag false and no validation.
                    FirePropertyChanged(nameof(SelectedGoal), setDirtyFlag: false);
                }
            }
        }
        private void ValidateSelectedGoal()
        {
            string message = null;
            SetValidationError(nameof(SelectedGoal), message);
        }

        #endregion SelectedElements

        #region Department

        private string _department;
        /// <summary>Department of this Stakeholder.</summary>
		public string Department {
            get { return _department; }
            set {
                if (_department != value) {
                    string oldValue = _department;
                    _department = value;
                    // Every address and contact setter that follows uses this pattern. Setting
                    // several fields in a row, as CopyFromViewData does, therefore runs the full
                    // Validate pass and one notification for each field whose value actually
                    // changed.
                    Validate();
                    FirePropertyChanged(nameof(Department));
                }
            }
        }
        private void ValidateDepartment() {
            string message = null;
            SetValidationError(nameof(Department), message);
        }
        #endregion Department

        #region Street

        private string _street;
        /// <summary>Street of this Stakeholder.</summary>
		public string Street {
            get { return _street; }
            set {
                if (_street != value) {
                    string oldValue = _street;
                    _street = value;
                    // Street, City and AdditionalAddress carry no checks of their own. Their
                    // Validate calls only refresh the Name error and clear their own.
                    Validate();
                    FirePropertyChanged(nameof(Street));
                }
            }
        }
        private void ValidateStreet() {
            string message = null;
            SetValidationError(nameof(Street), message);
        }
        #endregion Street

        #region City

        private string _city;
        /// <summary>City of this Stakeholder.</summary>
		public string City {
            get { return _city; }
            set {
                if (_city != value) {
                    string oldValue = _city;
                    _city = value;
                    Validate();
                    FirePropertyChanged(nameof(City));
                }
            }
        }
        private void ValidateCity() {
            string message = null;
            SetValidationError(nameof(City), message);
        }
        #endregion City

        #region AdditionalAddress

        private string _additionalAddress;
        /// <summary>AdditionalAddress of this Stakeholder.</summary>
		public string AdditionalAddress {
            get { return _additionalAddress; }
            set {
                if (_additionalAddress != value) {
                    string oldValue = _additionalAddress;
                    _additionalAddress = value;
                    Validate();
                    FirePropertyChanged(nameof(AdditionalAddress));
                }
            }
        }
        private void ValidateAdditionalAddress() {
            string message = null;
            SetValidationError(nameof(AdditionalAddress), message);
        }
        #endregion AdditionalAddress

        #region Phone

        private string _phone;
        /// <summary>Phone of this Stakeholder.</summary>
		public string Phone {
            get { return _phone; }
            set {
                if (_phone != value) {
                    string oldValue = _phone;
                    _phone = value;
                    // Phone and Fax are free text. Their checks always clear the error, so any
                    // format, empty string or null is accepted.
                    Validate();
                    FirePropertyChanged(nameof(Phone));
                }
            }
        }
        private void ValidatePhone() {
            string message = null;
            SetValidationError(nameof(Phone), message);
        }
        #endregion Phone

        #region Fax

        private string _fax;
        /// <summary>Fax of this Stakeholder.</summary>
		public string Fax {
            get { return _fax; }
            set {
                if (_fax != value) {
                    string oldValue = _fax;
                    _fax = value;
                    Validate();
                    FirePropertyChanged(nameof(Fax));
                }
            }
        }
        private void ValidateFax() {
            string message = null;
            SetValidationError(nameof(Fax), message);
        }
        #endregion Fax



        #region HasOneRelationships

        /// <summary>
        /// Single child state model. GetChildren reports it, CopyFromViewData sets it through the
        /// setter, and AddChild assigns the field directly.
        /// </summary>
        private ElementStateViewModel _element;
        /// <summary>The Element of this Stakeholder.</summary>
		public ElementStateViewModel Element {
            get { return _element; }
            set {
                if (_element != value) {
                    _element = value;
                    // The new value is parented to this model before validation and notification.
                    // When the property is set to null, nothing is parented, and the previously
                    // held model is left as it is.
                    _element?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }
        private void ValidateElement() {
            string message = null;
            SetValidationError(nameof(Element), message);
        }
        #endregion HasOneRelationships


        #region Mail

        private string _mail;
        /// <summary>Mail of this Stakeholder.</summary>
		public string Mail {
            get { return _mail; }
            set {
                if (_mail != value) {
                    string oldValue = _mail;
                    _mail = value;
                    // Mail runs the same pass as the other contact fields. ValidateMail always
                    // clears its error, so no address format is enforced.
                    Validate();
                    FirePropertyChanged(nameof(Mail));
                }
            }
        }
        private void ValidateMail() {
            string message = null;
            SetValidationError(nameof(Mail), message);
        }
        #endregion Mail

        #region Availability

        private string _availability;
        /// <summary>Availability of this Stakeholder.</summary>
		public string Availability {
            get { return _availability; }
            set {
                if (_availability != value) {
                    string oldValue = _availability;
                    _availability = value;
                    Validate();
                    FirePropertyChanged(nameof(Availability));
                }
            }
        }
        private void ValidateAvailability() {
            string message = null;
            SetValidationError(nameof(Availability), message);
        }
        #endregion Availability

        #region ProcessResultAction

        /// <summary>
        /// Plain auto-property: assigning it raises no change notification and triggers no
        /// validation. Its error entry is still cleared by ValidateProcessResultAction on each
        /// pass.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }
        private void ValidateProcessResultAction() {
            string message = null;
            SetValidationError(nameof(ProcessResultAction), message);
        }
        #endregion ProcessResultAction

         #region Name

        private string _name;
        /// <summary>Name of this Stakeholder.</summary>
		public string Name {
            get { return _name; }
            set {
                if (_name != value) {
                    string oldValue = _name;
                    _name = value;
                    // Because Validate runs before the notification, a binding reacting to Name
                    // already sees whether the empty-name error is set.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        /// <summary>
        /// The only check that can fail. Null or empty names get the localized message for key
        /// GenericDialog_Validation_NameIsEmpty, and any other name clears the error. For example,
        /// Name = "" sets the error, while Name = " " clears it, since string.IsNullOrEmpty does
        /// not treat whitespace as empty.
        /// </summary>
        private void ValidateName() {
            string message = null;
            if (string.IsNullOrEmpty(_name)) {
                message = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError(nameof(Name), message);
        }
        #endregion Name

        #region LastOpenedDiagram

        /// <summary>
        /// Used only while there is no parent. Once ParentViewModel is set, reads and writes go to
        /// the parent's LastOpenedDiagram, and this field keeps whatever it last held.
        /// </summary>
        private ViewModel _lastOpenedDiagram;
        /// <summary>LastOpenedDiagram of this Stakeholder.</summary>
		public ViewModel LastOpenedDiagram {
            get {
                // The parent is cast to StakeholderNodeDialogModel, so the value is held by that
                // parent rather than here.
                return ParentViewModel != null
                    ? ((StakeholderNodeDialogModel)ParentViewModel).LastOpenedDiagram
                    : _lastOpenedDiagram;
            }
            // This setter has no change check, validation or notification. It only stores the
            // value where the getter will read it: the parent's property when a parent exists,
            // otherwise the local field.
            set {
                if (ParentViewModel != null) {
                    ((StakeholderNodeDialogModel)ParentViewModel).LastOpenedDiagram = value;
                }
                else {
                    _lastOpenedDiagram = value;
                }
            }
        }

        private void ValidateLastOpenedDiagram() {
            string message = null;
            SetValidationError(nameof(LastOpenedDiagram), message);
        }
        #endregion LastOpenedDiagram

        /// <summary>
        /// Starts from the base list and appends all items of the four collections in declaration
        /// order, then Element, DialogSettings and ElementDialogHistoryView. The base class thus
        /// sees the same set that CopyFromViewData fills and AddChild rebuilds.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            var children = base.GetChildren();

            children.AddRange(_childStakeholderReqInterestRelationships);
            children.AddRange(_ownsRelationships);
            children.Add(_element);
            children.AddRange(_childCorrelationToStakeholderRships);
            children.AddRange(_correlationFromStakeholderRships);
            children.Add(_dialogSettings);
            children.Add(_elementDialogHistoryView);

            return children;
        }
         /// <summary>
         /// Inverse of GetChildren. The property name picks the collection or field, and the child
         /// is cast to that slot's type, so a child of another type under a known name throws
         /// InvalidCastException.
         /// </summary>
         protected override void AddChild(ViewModel childViewModel, string propertyName) {
            // The fields are written directly, bypassing the setters. No Validate pass and no
            // property change notification happen here.
            switch (propertyName) {

                case nameof(ChildStakeholderReqInterestRelationships):
                _childStakeholderReqInterestRelationships.Add((InterestingRequirementViewModel)childViewModel);
                break;

                case nameof(OwnsRelationships):
                _ownsRelationships.Add((OwnedGoalViewModel)childViewModel);
                break;

                case nameof(Element):
                // A second child for Element or another single slot replaces the field value. For
                // the collections, each call appends.
                _element = (ElementStateViewModel)childViewModel;
                break;

                case nameof(ChildCorrelationToStakeholderRships):
                _childCorrelationToStakeholderRships.Add((StakeholderCorrelationToRshipViewModel)childViewModel);
                break;

                case nameof(CorrelationFromStakeholderRships):
                _correlationFromStakeholderRships.Add((StakeholderCorrelationFromRshipViewModel)childViewModel);
                break;

                case nameof(DialogSettings):
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
                break;

                case nameof(ElementDialogHistoryView):
                _elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
                break;

                // Names not handled here are passed to the base class.
                default:
                base.AddChild(childViewModel, propertyName);
                break;
            }
            // Runs after every branch, including the default one, so each child passed in gets
            // this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Casts to StakeholderDialogData, so any other ViewData type throws. Scalar values go
        /// through the public setters, so each change triggers Validate and a notification.
        /// Collections are refilled through CopyFromViewDataCollection, and single children are
        /// fetched or created by ViewModelFactory.GetOrCreate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            var data = (StakeholderDialogData)viewData;

            Content = data.Content;
            Reasons = data.Reasons;
            FieldOfKnowledge = data.FieldOfKnowledge;
            Involvement = data.Involvement;
            // Name is assigned after Content, Reasons, FieldOfKnowledge and Involvement. Their
            // Validate passes therefore see the previous Name and may set its empty-name error
            // until this line runs.
            Name = data.Name;
            // Identifier uses its internal setter, which only compares, stores and notifies.
            Identifier = data.Identifier;
            Department = data.Department;
            Street = data.Street;
            City = data.City;
            AdditionalAddress = data.AdditionalAddress;
            Phone = data.Phone;
            Fax = data.Fax;
            Mail = data.Mail;
            Availability = data.Availability;
            ZipCode = data.ZipCode;
            Country = data.Country;

            // TabPositionSettings is copied as a string, before the collections are loaded.
            TabPositionSettings = data.TabPositionSettings;

            // Collections are loaded after the scalar fields. Each CopyFromViewDataCollection call
            // receives this model together with the matching data list.
            _childStakeholderReqInterestRelationships.CopyFromViewDataCollection(this, data.ChildStakeholderReqInterestRelationships);
            _ownsRelationships.CopyFromViewDataCollection(this, data.OwnsRelationships);
            // A null Element in the data sets Element to null. Otherwise GetOrCreate supplies the
            // model, and the setter parents it to this model and revalidates.
            Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;
            _childCorrelationToStakeholderRships.CopyFromViewDataCollection(this, data.ChildCorrelationToStakeholderRships);
            _correlationFromStakeholderRships.CopyFromViewDataCollection(this, data.CorrelationFromStakeholderRships);
            // DialogSettings follows the same pattern as Element, so GetCustomWidth and
            // GetCustomHeight fall back to 0 when the data carries no settings.
            DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
            // ElementDialogHistoryView can only be changed here or through AddChild, because its
            // setter is private.
            ElementDialogHistoryView = data.ElementDialogHistoryView != null ? ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, data.ElementDialogHistoryView) : null;
            // HasFilteredUserPropertyValues is recomputed only when an Element with user property
            // values is present. Otherwise it keeps its previous value, which is false for a fresh
            // model.
            if (Element != null && Element.HasUserPropertyValues) {
                // True when at least one property type name is not in the filter list. For
                // example, with names Motivation and Cost, Except removes Motivation and leaves
                // Cost, so the result is true; with only Motivation and Einfluss nothing is left,
                // so it is false. Except also drops duplicates, which does not affect Any.
                HasFilteredUserPropertyValues = Element.UserProperties.Select(cur => cur.PropertyTypeName).Except(_FilteredPropertyTypesInternal).Any();
            }
        }

        /// <summary>
        /// Writes the edited state back into the StakeholderDialogData instance. Collections become
        /// view data lists through GetViewDataCollection, and single children through GetViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            var data = (StakeholderDialogData)viewData;

            data.Content = Content;
            data.Reasons = Reasons;
            data.FieldOfKnowledge = FieldOfKnowledge;
            data.Involvement = Involvement;
            data.Name = Name;
            data.Department = Department;
            data.Street = Street;
            data.City = City;
            data.AdditionalAddress = AdditionalAddress;
            data.Phone = Phone;
            data.Fax = Fax;
            data.Mail = Mail;
            data.Availability = Availability;
            data.ZipCode = ZipCode;
            data.Country = Country;
            // Each collection is converted with its own view data type. The item order written out
            // follows the private collection's order.
            data.ChildStakeholderReqInterestRelationships = _childStakeholderReqInterestRelationships.GetViewDataCollection<InterestingRequirementViewData>(); 
            data.OwnsRelationships = _ownsRelationships.GetViewDataCollection<OwnedGoalViewData>(); 
            // An unset Element is written as null rather than as an empty object.
            data.Element = Element?.GetViewData<ElementStateViewData>();
            data.ChildCorrelationToStakeholderRships = _childCorrelationToStakeholderRships.GetViewDataCollection<StakeholderCorrelationToRshipViewData>(); 
            data.CorrelationFromStakeholderRships = _correlationFromStakeholderRships.GetViewDataCollection<StakeholderCorrelationFromRshipViewData>(); 
            // DialogSettings is handled like Element: null when unset, otherwise its view data.
            data.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
            data.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Yields this model's EntityId when it has one and an empty sequence otherwise. A model
        /// not yet bound to an entity therefore observes nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
        }

        #region IsReadOnly

        private bool _isReadOnly;
        /// <summary>IsReadOnly of this Stakeholder.</summary>
		public bool IsReadOnly {
            get { return _isReadOnly; }
            set {
                // IsReadOnly only raises a change notification. Unlike most data properties,
                // setting it does not trigger Validate.
                if (_isReadOnly != value) {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }
        private void ValidateIsReadOnly() {
            string message = null;
            SetValidationError(nameof(IsReadOnly), message);
        }
        #endregion IsReadOnly


        #region TabPositionSettings

        /// <summary>
        /// Stored as a string and passed unchanged between the view data and this model. Its check
        /// always clears the error.
        /// </summary>
        private string _tabPositionSettings;
        /// <summary>TabPositionSettings of this Stakeholder.</summary>
		public string TabPositionSettings {
            get { return _tabPositionSettings; }
            set {
                if (_tabPositionSettings != value) {
                    string oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }
        private void ValidateTabPositionSettings() {
            string message = null;
            SetValidationError(nameof(TabPositionSettings), message);
        }
        #endregion TabPositionSettings

        #region FilteredPropertyTypes

        /// <summary>
        /// The set of PropertyType names, that shall not be shown in Goal End-User-Dialogs.
        /// </summary>
        private List<string> _FilteredPropertyTypesInternal = new List<string>() {
            "Motivation",
            "Einfluss"
        };

        /// <summary>
        /// The PropertyType names, that shall not be shown in Goal End-User-Dialogs,
        /// as RegEx patterns matching the whole name ("^name$").
        /// </summary>
        public string[] FilteredPropertyTypes { get; private set; }

        /// <summary>
        /// FilteredPropertyTypes has only a private setter, assigned in the constructor. Its error
        /// entry is cleared on each Validate pass.
        /// </summary>
        private void ValidateFilteredPropertyTypes() {
            string message = null;
            SetValidationError(nameof(FilteredPropertyTypes), message);
        }
        #endregion FilteredPropertyTypes

        #region HasFilteredUserPropertyValues
        /// <summary>
        /// Returns true if this dialog contains property values, that are not filtered out.
        /// </summary>
        public bool HasFilteredUserPropertyValues { get; private set; }

        /// <summary>
        /// HasFilteredUserPropertyValues is assigned only in CopyFromViewData. As an auto-property
        /// it raises no change notification, so bindings read it as it stands.
        /// </summary>
        private void ValidateHasFilteredUserPropertyValues() {
            string message = null;
            SetValidationError(nameof(HasFilteredUserPropertyValues), message);
        }
        #endregion HasFilteredUserPropertyValues

        #region CompoundRelationships
        /// <summary>
        /// Same wrapping and creation scheme as the other relationship collections, here for
        /// outgoing correlations.
        /// </summary>
        private readonly ViewModelCollection<StakeholderCorrelationToRshipViewModel> _childCorrelationToStakeholderRships = new ViewModelCollection<StakeholderCorrelationToRshipViewModel>();
        /// <summary>ChildCorrelationToStakeholderRships of this Stakeholder.</summary>
		public ReadOnlyObservableCollection<StakeholderCorrelationToRshipViewModel> ChildCorrelationToStakeholderRships { get; private set; }

        /// <summary>Creates a new StakeholderCorrelationToRship object and adds it to ChildCorrelationToStakeholderRships.</summary>
        /// <param name="localInitialization">True: Local initialization, otherwise full initialization.</param>
        /// <returns>StakeholderCorrelationToRship object.</returns>
        public StakeholderCorrelationToRshipViewModel CreateItemInChildCorrelationToStakeholderRships(bool localInitialization) {
            // With localInitialization true, the item is built locally with InitNew(EntityId,
            // this). With false, creation is delegated to ViewModelService.InitViewModel. The item
            // is appended before it is returned, so it is already visible through
            // ChildCorrelationToStakeholderRships when the caller receives it.
            StakeholderCorrelationToRshipViewModel item;
            if (!localInitialization) {
                item = ViewModelService.InitViewModel<StakeholderCorrelationToRshipViewModel>(this);
            }
            else {
                item = new StakeholderCorrelationToRshipViewModel();
                item.InitNew(EntityId, this);
            }

            _childCorrelationToStakeholderRships.Add(this, item);
            return item;
        }
        private void ValidateChildCorrelationToStakeholderRships() {
            string message = null;
            SetValidationError(nameof(ChildCorrelationToStakeholderRships), message);
        }
        /// <summary>
        /// Removes from the private store only. A model that is currently
        /// SelectedCorrelationToStakeholderRship stays selected.
        /// </summary>
        public void RemoveItemFromChildCorrelationToStakeholderRships(StakeholderCorrelationToRshipViewModel item) {
            _childCorrelationToStakeholderRships.Remove(item);
        }
        #endregion CompoundRelationships

        #region CompoundRelationships
        /// <summary>
        /// Backing store for incoming correlations. Like the others, it is readonly so that the
        /// constructor's wrapper stays bound to it.
        /// </summary>
        private readonly ViewModelCollection<StakeholderCorrelationFromRshipViewModel> _correlationFromStakeholderRships = new ViewModelCollection<StakeholderCorrelationFromRshipViewModel>();
        /// <summary>CorrelationFromStakeholderRships of this Stakeholder.</summary>
		public ReadOnlyObservableCollection<StakeholderCorrelationFromRshipViewModel> CorrelationFromStakeholderRships { get; private set; }

        /// <summary>Creates a new StakeholderCorrelationFromRship object and adds it to CorrelationFromStakeholderRships.</summary>
        /// <param name="localInitialization">True: Local initialization, otherwise full initialization.</param>
        /// <returns>StakeholderCorrelationFromRship object.</returns>
        public StakeholderCorrelationFromRshipViewModel CreateItemInCorrelationFromStakeholderRships(bool localInitialization) {
            // Mirrors CreateItemInChildCorrelationToStakeholderRships: a local or service-based
            // initialization path, followed by an append before returning.
            StakeholderCorrelationFromRshipViewModel item;
            if (!localInitialization) {
                item = ViewModelService.InitViewModel<StakeholderCorrelationFromRshipViewModel>(this);
            }
            else {
                item = new StakeholderCorrelationFromRshipViewModel();
                item.InitNew(EntityId, this);
            }

            _correlationFromStakeholderRships.Add(this, item);
            return item;
        }
        /// <summary>
        /// Removes from the private store. SelectedCorrelationFromStakeholderRship is not changed.
        /// </summary>
        public void RemoveItemFromCorrelationFromStakeholderRships(StakeholderCorrelationFromRshipViewModel item) {
            _correlationFromStakeholderRships.Remove(item);
        }
        private void ValidateCorrelationFromStakeholderRships() {
            string message = null;
            SetValidationError(nameof(CorrelationFromStakeholderRships), message);
        }
        #endregion CompoundRelationships


        #region SelectedElements

        /// <summary>
        /// Selection within ChildCorrelationToStakeholderRships, with no membership check. Null
        /// clears it.
        /// </summary>
        private StakeholderCorrelationToRshipViewModel _selectedCorrelationToStakeholderRship;
        /// <summary>The selected SelectedCorrelationToStakeholderRship of this Stakeholder.</summary>
		public StakeholderCorrelationToRshipViewModel SelectedCorrelationToStakeholderRship
        {
            get { return _selectedCorrelationToStakeholderRship; }
            set
            {
                if (_selectedCorrelationToStakeholderRship != value)
                {
                    _selectedCorrelationToStakeholderRship = value;
                    // Selection changes use setDirtyFlag false and skip validation, like the other
                    // selection properties.
                    FirePropertyChanged(nameof(SelectedCorrelationToStakeholderRship), setDirtyFlag: false);
                }
            }
        }
        private void ValidateSelectedCorrelationToStakeholderRship()
        {
            string message = null;
            SetValidationError(nameof(SelectedCorrelationToStakeholderRship), message);
        }

        #endregion SelectedElements

        #region SelectedElements

        private StakeholderCorrelationFromRshipViewModel _selectedCorrelationFromStakeholderRship;
        /// <summary>The selected SelectedCorrelationFromStakeholderRship of this Stakeholder.</summary>
		public StakeholderCorrelationFromRshipViewModel SelectedCorrelationFromStakeholderRship
        {
            get { return _selectedCorrelationFromStakeholderRship; }
            set
            {
                if (_selectedCorrelationFromStakeholderRship != value)
                {
                    _selectedCorrelationFromStakeholderRship = value;
                    // The same notification-only update applies to the incoming correlation
                    // selection.
                    FirePropertyChanged(nameof(SelectedCorrelationFromStakeholderRship), setDirtyFlag: false);
                }
            }
        }
        private void ValidateSelectedCorrelationFromStakeholderRship()
        {
            string message = null;
            SetValidationError(nameof(SelectedCorrelationFromStakeholderRship), message);
        }

        #endregion SelectedElements

        #region Country

        private string _country;
        /// <summary>Country of this Stakeholder.</summary>
		public string Country {
            get { return _country; }
            set {
                if (_country != value) {
                    string oldValue = _country;
                    _country = value;
                    // Country follows the usual store, validate, notify order. CopyFromViewData
                    // assigns it right after ZipCode.
                    Validate();
                    FirePropertyChanged(nameof(Country));
                }
            }
        }
        private void ValidateCountry() {
            string message = null;
            SetValidationError(nameof(Country), message);
        }
        #endregion Country

        #region ZipCode

        private string _zipCode;
        /// <summary>ZipCode of this Stakeholder.</summary>
		public string ZipCode {
            get { return _zipCode; }
            set {
                if (_zipCode != value) {
                    string oldValue = _zipCode;
                    _zipCode = value;
                    // ZipCode is free text, so its check always clears the error, and any format
                    // or null is accepted.
                    Validate();
                    FirePropertyChanged(nameof(ZipCode));
                }
            }
        }
        private void ValidateZipCode() {
            string message = null;
            SetValidationError(nameof(ZipCode), message);
        }
        #endregion ZipCode

        #region DialogSettings

        /// <summary>
        /// Held as a child model. Its Width and Height feed GetCustomWidth and GetCustomHeight.
        /// </summary>
        private DialogSettingsViewModel _dialogSettings;
        /// <summary>The DialogSettings of this Stakeholder.</summary>
		public DialogSettingsViewModel DialogSettings {
            get { return _dialogSettings; }
            set {
                if (_dialogSettings != value) {
                    _dialogSettings = value;
                    // The new settings model is parented to this model before validation and
                    // notification. Null is stored without parenting anything.
                    _dialogSettings?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(DialogSettings));
                }
            }
        }
        private void ValidateDialogSettings() {
            string message = null;
            SetValidationError(nameof(DialogSettings), message);
        }

        /// <summary>
        /// Returns the saved width, or 0 when no DialogSettings is present. For example, with
        /// DialogSettings null the null-conditional yields null, and ?? turns it into 0.
        /// </summary>
        public long GetCustomWidth() {
            return _dialogSettings?.Width ?? 0;
        }

        /// <summary>
        /// Same fallback as GetCustomWidth, for the height: 0 when DialogSettings is null.
        /// </summary>
        public long GetCustomHeight() {
            return _dialogSettings?.Height ?? 0;
        }

        #endregion DialogSettings

        #region ElementDialogHistoryView

        private ElementDialogHistoryViewModel _elementDialogHistoryView;
        /// <summary>The ElementDialogHistoryView of this Stakeholder.</summary>
		public ElementDialogHistoryViewModel ElementDialogHistoryView {
            get { return _elementDialogHistoryView; }
            // Private setter: only this class can replace the history view. CopyFromViewData does
            // so through this setter, while AddChild writes the field directly.
            private set {
                if (_elementDialogHistoryView != value) {
                    _elementDialogHistoryView = value;
                    // Parenting happens before Validate, as for Element and DialogSettings. The
                    // previous history view model is left as it is.
                    _elementDialogHistoryView?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(ElementDialogHistoryView));
                }
            }
        }
        private void ValidateElementDialogHistoryView() {
            string message = null;
            SetValidationError(nameof(ElementDialogHistoryView), message);
        }
        #endregion ElementDialogHistoryView
    }
}
