/*
 * Aggregates a profile configuration: two scalar fields and five child collections of view models,
 * which hold view types, view attributes, command types, view type extensions and view type
 * compositions. Each collection is a private ViewModelCollection. The public side sees it only
 * through a ReadOnlyObservableCollection wrapper built in the constructor, so items are added and
 * removed only through the CreateItemIn… and RemoveItemFrom… methods, AddChild, or
 * CopyFromViewData. CopyFromViewData and CopyToViewData move the scalars and all five collections
 * between this object and a ProfileConfigurationComponentViewData. GetChildren and AddChild expose
 * and accept the children by the collection's property name.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels {
    [ViewModel(typeof(ProfileConfigurationComponentViewData))]
    public class ProfileConfigurationComponentViewModel: ValidatingViewModel {
        /// <summary>
        /// Backing field for IsActive. It defaults to false until a setter or CopyFromViewData
        /// assigns it.
        /// </summary>
        private bool _isActive;
        
        //Property for state contained in class ProfileConfigurationComponentViewData, IsActive.
        public bool IsActive {
            get {
                return _isActive;
            }
            set {
                // Only a real change runs Validate and raises the notification. Validate checks
                // both scalars and all five collections, not just IsActive.
                if ((_isActive != value)) {
                    bool oldValue = _isActive;
                    _isActive = value;
                    this.Validate();
                    this.FirePropertyChanged("IsActive");
                }
            }
        }
        /// <summary>
        /// Backing field for ComponentUuid. It defaults to Guid.Empty until it is assigned.
        /// </summary>
        private Guid _componentUuid;
        
        //Property for state contained in class ProfileConfigurationComponentViewData, ComponentUuid.
        public Guid ComponentUuid {
            get {
                return _componentUuid;
            }
            set {
                // As with IsActive, assigning an equal Guid skips validation and notification
                // entirely.
                if ((_componentUuid != value)) {
                    Guid oldValue = _componentUuid;
                    _componentUuid = value;
                    this.Validate();
                    this.FirePropertyChanged("ComponentUuid");
                }
            }
        }
        /// <summary>
        /// Readonly and created at field initialisation, so the wrapper built in the constructor
        /// stays bound to this same instance for the object's lifetime.
        /// </summary>
        private readonly ViewModelCollection<ProfileConfigurationViewTypeViewModel> _profileViewTypes = new ViewModelCollection<ProfileConfigurationViewTypeViewModel>();

        /// <summary>
        ///Child viewmodels of type ProfileConfigurationViewTypeViewModel from ProfileViewTypes.
        ///</summary>
        public ReadOnlyObservableCollection<ProfileConfigurationViewTypeViewModel> ProfileViewTypes {
            get;
             private set;
        }
        
        // Create and add a viewmodel to ProfileViewTypes
        public ProfileConfigurationViewTypeViewModel CreateItemInProfileViewTypes(bool localInitialization) {
            ProfileConfigurationViewTypeViewModel viewModel;
            // With true, the child is built here and given this object's EntityId and this object
            // as its parent. With false, ViewModelService builds it with this object as parent.
            // Either way it is then added to the collection and returned.
            if (localInitialization) {
                viewModel = new ProfileConfigurationViewTypeViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else {
                viewModel = ViewModelService.InitViewModel<ProfileConfigurationViewTypeViewModel>(this);
            }
            // The two-argument Add passes this object with the child. AddChild instead calls the
            // one-argument Add and sets the parent itself.
            this._profileViewTypes.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Same pattern as _profileViewTypes, for ProfileConfigurationViewAttributeViewModel
        /// children.
        /// </summary>
        private readonly ViewModelCollection<ProfileConfigurationViewAttributeViewModel> _profileViewAttributes = new ViewModelCollection<ProfileConfigurationViewAttributeViewModel>();

        /// <summary>
        ///Child viewmodels of type ProfileConfigurationViewAttributeViewModel from ProfileViewAttributes.
        ///</summary>
        public ReadOnlyObservableCollection<ProfileConfigurationViewAttributeViewModel> ProfileViewAttributes {
            get;
             private set;
        }
        
        // Create and add a viewmodel to ProfileViewAttributes
        public ProfileConfigurationViewAttributeViewModel CreateItemInProfileViewAttributes(bool localInitialization) {
            ProfileConfigurationViewAttributeViewModel viewModel;
            // Same two ways of building a child as CreateItemInProfileViewTypes.
            if (localInitialization) {
                viewModel = new ProfileConfigurationViewAttributeViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else {
                viewModel = ViewModelService.InitViewModel<ProfileConfigurationViewAttributeViewModel>(this);
            }
            this._profileViewAttributes.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Same pattern, for ProfileConfigurationCommandTypeViewModel children.
        /// </summary>
        private readonly ViewModelCollection<ProfileConfigurationCommandTypeViewModel> _profileCommandTypes = new ViewModelCollection<ProfileConfigurationCommandTypeViewModel>();

        /// <summary>
        ///Child viewmodels of type ProfileConfigurationCommandTypeViewModel from ProfileCommandTypes.
        ///</summary>
        public ReadOnlyObservableCollection<ProfileConfigurationCommandTypeViewModel> ProfileCommandTypes {
            get;
             private set;
        }
        
        // Create and add a viewmodel to ProfileCommandTypes
        public ProfileConfigurationCommandTypeViewModel CreateItemInProfileCommandTypes(bool localInitialization) {
            ProfileConfigurationCommandTypeViewModel viewModel;
            if (localInitialization) {
                viewModel = new ProfileConfigurationCommandTypeViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else {
                viewModel = ViewModelService.InitViewModel<ProfileConfigurationCommandTypeViewModel>(this);
            }
            this._profileCommandTypes.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Same pattern, for ProfileConfigurationViewTypeExtensionViewModel children.
        /// </summary>
        private readonly ViewModelCollection<ProfileConfigurationViewTypeExtensionViewModel> _profileViewTypeExtensions = new ViewModelCollection<ProfileConfigurationViewTypeExtensionViewModel>();

        /// <summary>
        ///Child viewmodels of type ProfileConfigurationViewTypeExtensionViewModel from ProfileViewTypeExtensions.
        ///</summary>
        public ReadOnlyObservableCollection<ProfileConfigurationViewTypeExtensionViewModel> ProfileViewTypeExtensions {
            get;
             private set;
        }
        
        // Create and add a viewmodel to ProfileViewTypeExtensions
        public ProfileConfigurationViewTypeExtensionViewModel CreateItemInProfileViewTypeExtensions(bool localInitialization) {
            ProfileConfigurationViewTypeExtensionViewModel viewModel;
            if (localInitialization) {
                viewModel = new ProfileConfigurationViewTypeExtensionViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else {
                viewModel = ViewModelService.InitViewModel<ProfileConfigurationViewTypeExtensionViewModel>(this);
            }
            this._profileViewTypeExtensions.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Same pattern, for ProfileConfigurationViewTypeCompositionViewModel children.
        /// </summary>
        private readonly ViewModelCollection<ProfileConfigurationViewTypeCompositionViewModel> _profileViewTypeCompositions = new ViewModelCollection<ProfileConfigurationViewTypeCompositionViewModel>();

        /// <summary>
        ///Child viewmodels of type ProfileConfigurationViewTypeCompositionViewModel from ProfileViewTypeCompositions.
        ///</summary>
        public ReadOnlyObservableCollection<ProfileConfigurationViewTypeCompositionViewModel> ProfileViewTypeCompositions {
            get;
             private set;
        }
        
        // Create and add a viewmodel to ProfileViewTypeCompositions
        public ProfileConfigurationViewTypeCompositionViewModel CreateItemInProfileViewTypeCompositions(bool localInitialization) {
            ProfileConfigurationViewTypeCompositionViewModel viewModel;
            if (localInitialization) {
                viewModel = new ProfileConfigurationViewTypeCompositionViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else {
                viewModel = ViewModelService.InitViewModel<ProfileConfigurationViewTypeCompositionViewModel>(this);
            }
            this._profileViewTypeCompositions.Add(this, viewModel);
            return viewModel;
        }

        // Wrap the child collections and observe their items
        public ProfileConfigurationComponentViewModel() {
            // The wrappers must be built here. Until this runs, the five public collection
            // properties are null.
            this.ProfileViewTypes = new ReadOnlyObservableCollection<ProfileConfigurationViewTypeViewModel>(this._profileViewTypes);
            this.ProfileViewAttributes = new ReadOnlyObservableCollection<ProfileConfigurationViewAttributeViewModel>(this._profileViewAttributes);
            this.ProfileCommandTypes = new ReadOnlyObservableCollection<ProfileConfigurationCommandTypeViewModel>(this._profileCommandTypes);
            this.ProfileViewTypeExtensions = new ReadOnlyObservableCollection<ProfileConfigurationViewTypeExtensionViewModel>(this._profileViewTypeExtensions);
            this.ProfileViewTypeCompositions = new ReadOnlyObservableCollection<ProfileConfigurationViewTypeCompositionViewModel>(this._profileViewTypeCompositions);
            // Each of the five private collections is passed to ObserveChildren, one call per
            // collection, and each call is typed to that collection's child view model.
            this.ObserveChildren<ProfileConfigurationViewTypeViewModel>(this._profileViewTypes);
            this.ObserveChildren<ProfileConfigurationViewAttributeViewModel>(this._profileViewAttributes);
            this.ObserveChildren<ProfileConfigurationCommandTypeViewModel>(this._profileCommandTypes);
            this.ObserveChildren<ProfileConfigurationViewTypeExtensionViewModel>(this._profileViewTypeExtensions);
            this.ObserveChildren<ProfileConfigurationViewTypeCompositionViewModel>(this._profileViewTypeCompositions);
        }

        //Execute low level validation
        protected override void Validate() {
            // The order is fixed: the two scalars first, then the collections in declaration
            // order. Each step records its result under that property's name.
            this.ValidateIsActive();
            this.ValidateComponentUuid();
            this.ValidateProfileViewTypes();
            this.ValidateProfileViewAttributes();
            this.ValidateProfileCommandTypes();
            this.ValidateProfileViewTypeExtensions();
            this.ValidateProfileViewTypeCompositions();
        }

        private void ValidateIsActive() {
            // Error stays null, so this records no error for IsActive. The five collection
            // validators below do the same for their names.
            string error = null;
            this.SetValidationError("IsActive", error);
        }

        private void ValidateComponentUuid() {
            string error = null;
            this.SetValidationError("ComponentUuid", error);
        }

        // Get the nested viewmodels
        protected override List<ViewModel> GetChildren() {
            // The base children come first, then the five collections in a fixed order. For
            // example, with one view type and two command types, the list holds the base children,
            // then that view type, then the two command types.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_profileViewTypes.Cast<ViewModel>());
            children.AddRange(_profileViewAttributes.Cast<ViewModel>());
            children.AddRange(_profileCommandTypes.Cast<ViewModel>());
            children.AddRange(_profileViewTypeExtensions.Cast<ViewModel>());
            children.AddRange(_profileViewTypeCompositions.Cast<ViewModel>());
            return children;
        }
        
        // Add a container child
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            // The match is an exact string comparison against the public property names. A name
            // that is misspelled or differs in case matches none of the five branches and goes to
            // base.AddChild.
            if ((propertyName == "ProfileViewTypes")) {
                // The cast throws InvalidCastException if the child's type does not match the
                // named collection.
                this._profileViewTypes.Add(((ProfileConfigurationViewTypeViewModel)(childViewModel)));
            }
            else if ((propertyName == "ProfileViewAttributes")) {
                this._profileViewAttributes.Add(((ProfileConfigurationViewAttributeViewModel)(childViewModel)));
            }
            else if ((propertyName == "ProfileCommandTypes")) {
                this._profileCommandTypes.Add(((ProfileConfigurationCommandTypeViewModel)(childViewModel)));
            }
            else if ((propertyName == "ProfileViewTypeExtensions")) {
                this._profileViewTypeExtensions.Add(((ProfileConfigurationViewTypeExtensionViewModel)(childViewModel)));
            }
            else if ((propertyName == "ProfileViewTypeCompositions")) {
                this._profileViewTypeCompositions.Add(((ProfileConfigurationViewTypeCompositionViewModel)(childViewModel)));
            }
            else {
                // Names that match none of the five collections are handed to the base class.
                base.AddChild(childViewModel, propertyName);
            }
            // This runs after every branch, including the base call, so each child added here gets
            // this object as its parent.
            childViewModel.SetParentViewModel(this);
        }
        
        //Copy view model data from view data
        protected override void CopyFromViewData(ViewData viewData) {
            // The scalars go through their setters, so a changed value triggers Validate and a
            // notification before the collections are copied.
            ProfileConfigurationComponentViewData data = ((ProfileConfigurationComponentViewData)(viewData));
            this.IsActive = data.IsActive;
            this.ComponentUuid = data.ComponentUuid;
            // Each collection is filled from the matching view data list, with this object passed
            // as the parent.
            this._profileViewTypes.CopyFromViewDataCollection(this,data.ProfileViewTypes);
            this._profileViewAttributes.CopyFromViewDataCollection(this,data.ProfileViewAttributes);
            this._profileCommandTypes.CopyFromViewDataCollection(this,data.ProfileCommandTypes);
            this._profileViewTypeExtensions.CopyFromViewDataCollection(this,data.ProfileViewTypeExtensions);
            this._profileViewTypeCompositions.CopyFromViewDataCollection(this,data.ProfileViewTypeCompositions);
        }
        
        //Copy view data from view model
        protected override void CopyToViewData(ViewData viewData) {
            // The data object is written in place. Every property, including all five lists, is
            // overwritten.
            ProfileConfigurationComponentViewData data = ((ProfileConfigurationComponentViewData)(viewData));
            data.IsActive = this.IsActive;
            data.ComponentUuid = this.ComponentUuid;
            // Each list is a fresh view data collection taken from the matching view model
            // collection. Whatever list the data object held before is replaced.
            data.ProfileViewTypes = this._profileViewTypes.GetViewDataCollection<ProfileConfigurationViewTypeViewData>();
            data.ProfileViewAttributes = this._profileViewAttributes.GetViewDataCollection<ProfileConfigurationViewAttributeViewData>();
            data.ProfileCommandTypes = this._profileCommandTypes.GetViewDataCollection<ProfileConfigurationCommandTypeViewData>();
            data.ProfileViewTypeExtensions = this._profileViewTypeExtensions.GetViewDataCollection<ProfileConfigurationViewTypeExtensionViewData>();
            data.ProfileViewTypeCompositions = this._profileViewTypeCompositions.GetViewDataCollection<ProfileConfigurationViewTypeCompositionViewData>();
        }

        //Gets entity ids for entities observed in the viewmodel
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Only this object's own EntityId is reported; none from the children. The sequence is
            // empty when EntityId is null.
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
        
        // Remove viewmodel from ProfileViewTypes
        public void RemoveItemFromProfileViewTypes(ProfileConfigurationViewTypeViewModel item) {
            // Only the collection is changed here. No parent or validation call is made for the
            // removed item.
            this._profileViewTypes.Remove(item);
        }
        
        // Remove viewmodel from ProfileViewAttributes
        public void RemoveItemFromProfileViewAttributes(ProfileConfigurationViewAttributeViewModel item) {
            this._profileViewAttributes.Remove(item);
        }
        
        // Remove viewmodel from ProfileCommandTypes
        public void RemoveItemFromProfileCommandTypes(ProfileConfigurationCommandTypeViewModel item) {
            this._profileCommandTypes.Remove(item);
        }
        
        // Remove viewmodel from ProfileViewTypeExtensions
        public void RemoveItemFromProfileViewTypeExtensions(ProfileConfigurationViewTypeExtensionViewModel item) {
            this._profileViewTypeExtensions.Remove(item);
        }
        
        // Remove viewmodel from ProfileViewTypeCompositions
        public void RemoveItemFromProfileViewTypeCompositions(ProfileConfigurationViewTypeCompositionViewModel item) {
            this._profileViewTypeCompositions.Remove(item);
        }

        private void ValidateProfileViewTypes() {
            string error = null;
            this.SetValidationError("ProfileViewTypes", error);
        }

        private void ValidateProfileViewAttributes() {
            string error = null;
            this.SetValidationError("ProfileViewAttributes", error);
        }

        private void ValidateProfileCommandTypes() {
            string error = null;
            this.SetValidationError("ProfileCommandTypes", error);
        }

        private void ValidateProfileViewTypeExtensions() {
            string error = null;
            this.SetValidationError("ProfileViewTypeExtensions", error);
        }

        private void ValidateProfileViewTypeCompositions() {
            string error = null;
            this.SetValidationError("ProfileViewTypeCompositions", error);
        }
    }
}
