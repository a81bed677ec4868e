/*
 * Loads a stored profile into a window, lets the user pick which application stereotypes,
 * components, view types, view attributes, commands, view compositions and view extensions the
 * profile includes, and writes those choices back. The profile stores exclusions: an entry in one
 * of its lists marks the matching application item as deselected, and an item with no entry starts
 * selected. Component entries also carry an IsActive flag that decides whether the component
 * itself is selected. CopyFromViewData fills the profile collections first and then runs the
 * Select...Initially passes, which read them; CopyToViewData copies the collections out and then
 * the Update...ForSave passes add or remove entries so they match the current IsSelected flags.
 * The Name, IsBuildIn, IsPrivate, TabPositionSettings and ApplicationStereotypesView setters all
 * rerun every validator before raising their change event.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
    /// <summary>
    /// The attribute ties this view model to ProfileConfigurationWindowData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(ProfileConfigurationWindowData))]
    public class ProfileConfigurationWindowModel : ValidatingViewModel
    {
        private string _name;
        private bool _isBuildIn;
        private bool _isPrivate;

        /// <summary>
        /// Tree of stereotypes offered by the application. It is null when the loaded data has
        /// none, which changes how CopyToViewData saves stereotypes. SortedApplicationStereotypes
        /// reads it directly, so it needs this to be set.
        /// </summary>
        private ApplicationStereotypesViewModel _applicationStereotypesView;
        private string _tabPositionSettings;

        /// <summary>
        /// Stereotypes the stored profile excludes. It is exposed read-only through
        /// ProfileStereoTypes and changes only through CreateItemInProfileStereoTypes,
        /// RemoveItemFromProfileStereoTypes, AddChild and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ProfileConfigurationStereoTypeViewModel> _profileStereoTypes =
            new ViewModelCollection<ProfileConfigurationStereoTypeViewModel>();

        /// <summary>
        /// One entry per configured component, each holding IsActive and that component's excluded
        /// view types, attributes, commands, compositions and extensions as flat lists.
        /// </summary>
        private readonly ViewModelCollection<ProfileConfigurationComponentViewModel> _profileComponents =
            new ViewModelCollection<ProfileConfigurationComponentViewModel>();

        /// <summary>
        /// Every component the application offers, with the IsSelected and IsEnabled flags the
        /// window edits. On save, the profile's component list is rebuilt in this collection's
        /// order.
        /// </summary>
        private readonly ViewModelCollection<ApplicationComponentViewModel> _applicationComponents =
            new ViewModelCollection<ApplicationComponentViewModel>();

        /// <summary>
        /// Each read-only wrapper is created once over its backing field, so later adds and removes
        /// on the fields show through the public properties without reassigning them. Only the two
        /// profile collections are passed to ObserveChildren; the application component list is
        /// not.
        /// </summary>
        public ProfileConfigurationWindowModel()
        {
            ProfileStereoTypes = new ReadOnlyObservableCollection<ProfileConfigurationStereoTypeViewModel>(_profileStereoTypes);
            ProfileComponents = new ReadOnlyObservableCollection<ProfileConfigurationComponentViewModel>(_profileComponents);
            ApplicationComponents = new ReadOnlyObservableCollection<ApplicationComponentViewModel>(_applicationComponents);
            ObserveChildren<ProfileConfigurationStereoTypeViewModel>(_profileStereoTypes);
            ObserveChildren<ProfileConfigurationComponentViewModel>(_profileComponents);
        }

        /// <summary>
        /// Returns the application components, not the profile entries, in a new collection ordered
        /// by Name on every get. Edits to the returned collection don't reach
        /// _applicationComponents, and a binding sees later additions only when it reads the
        /// property again.
        /// </summary>
        public ObservableCollection<ApplicationComponentViewModel> SortedProfileComponents
        {
            get
            {
                return new ObservableCollection<ApplicationComponentViewModel>((_applicationComponents.OrderBy(aac => aac.Name)));
            }
        }

        /// <summary>
        /// Same pattern for the top-level stereotypes of the loaded stereotype view, ordered by
        /// Name. It makes a fresh copy on each read and does not include the sub-stereotypes.
        /// </summary>
        public ObservableCollection<ApplicationSystemStereoTypeViewModel> SortedApplicationStereotypes
        {
            get
            {
                return new ObservableCollection<ApplicationSystemStereoTypeViewModel>(_applicationStereotypesView.StereoTypes.OrderBy(s => s.Name));
            }
        }

        #region Name
        /// <summary>
        /// ValidateName rejects a null or empty value. Because Validate runs before
        /// FirePropertyChanged, listeners reacting to the event already see the new error state.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Assigning the same text again does nothing: no validation runs and no event is
                // raised.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion

        #region IsBuildIn
        /// <summary>
        /// Has no rule of its own, since ValidateIsBuildIn always clears its error. Setting it only
        /// refreshes the errors of the other properties.
        /// </summary>
        public bool IsBuildIn
        {
            get { return _isBuildIn; }
            set
            {
                if (_isBuildIn != value)
                {
                    _isBuildIn = value;
                    Validate();
                    FirePropertyChanged("IsBuildIn");
                }
            }
        }
        #endregion

        #region ProfileStereoTypes
        public ReadOnlyObservableCollection<ProfileConfigurationStereoTypeViewModel> ProfileStereoTypes { get; private set; }

        /// <summary>
        /// Creates one excluded-stereotype entry and appends it. With localInitialization the view
        /// model is built here and given this window's EntityId and this window as parent through
        /// InitNew; otherwise ViewModelService builds it. Either way the caller gets back the same
        /// instance that was added.
        /// </summary>
        public ProfileConfigurationStereoTypeViewModel CreateItemInProfileStereoTypes(bool localInitialization)
        {
            ProfileConfigurationStereoTypeViewModel profileConfigurationStereoTypeViewModel = null;

            if (localInitialization)
            {
                profileConfigurationStereoTypeViewModel = new ProfileConfigurationStereoTypeViewModel();
                profileConfigurationStereoTypeViewModel.InitNew(EntityId, this);
            }
            else
            {
                profileConfigurationStereoTypeViewModel =
                    ViewModelService.InitViewModel<ProfileConfigurationStereoTypeViewModel>(this);
            }

            _profileStereoTypes.Add(this, profileConfigurationStereoTypeViewModel);

            return profileConfigurationStereoTypeViewModel;
        }

        #endregion

        #region ProfileComponents
        public ReadOnlyObservableCollection<ProfileConfigurationComponentViewModel> ProfileComponents { get; private set; }

        /// <summary>
        /// The same two creation paths as CreateItemInProfileStereoTypes, producing a component
        /// entry in _profileComponents.
        /// </summary>
        public ProfileConfigurationComponentViewModel CreateItemInProfileComponents(bool localInitialization)
        {
            ProfileConfigurationComponentViewModel profileConfigurationComponentViewModel = null;

            if (localInitialization)
            {
                profileConfigurationComponentViewModel = new ProfileConfigurationComponentViewModel();
                profileConfigurationComponentViewModel.InitNew(EntityId, this);
            }
            else
            {
                profileConfigurationComponentViewModel =
                    ViewModelService.InitViewModel<ProfileConfigurationComponentViewModel>(this);
            }

            _profileComponents.Add(this, profileConfigurationComponentViewModel);

            return profileConfigurationComponentViewModel;
        }
        #endregion

        #region ApplicationComponents
        public ReadOnlyObservableCollection<ApplicationComponentViewModel> ApplicationComponents { get; private set; }

        /// <summary>
        /// The same two creation paths, producing an application component; it appears in the
        /// window only after it has been added here.
        /// </summary>
        public ApplicationComponentViewModel CreateItemInApplicationComponents(bool localInitialization)
        {
            ApplicationComponentViewModel applicationComponentViewModel = null;

            if (localInitialization)
            {
                applicationComponentViewModel = new ApplicationComponentViewModel();
                applicationComponentViewModel.InitNew(EntityId, this);
            }
            else
            {
                applicationComponentViewModel =
                    ViewModelService.InitViewModel<ApplicationComponentViewModel>(this);
            }

            _applicationComponents.Add(this, applicationComponentViewModel);

            return applicationComponentViewModel;
        }

        /// <summary>
        /// Removes the given instance from the backing list, and the read-only
        /// ApplicationComponents reflects the removal.
        /// </summary>
        public void RemoveItemFromApplicationComponents(ApplicationComponentViewModel item)
        {
            _applicationComponents.Remove(item);
        }
        #endregion

        /// <summary>
        /// Runs each property's validator in turn. Each calls SetValidationError with either a
        /// message or null, so a property whose rule now passes gets its earlier error cleared.
        /// Only ValidateName can produce a message; the others always pass null.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateIsBuildIn();
            ValidateProfileStereoTypes();
            ValidateProfileComponents();
            ValidateApplicationComponents();

            ValidateIsPrivate();
            ValidateApplicationStereotypesView();
            ValidateTabPositionSettings();
        }

        private void ValidateName()
        {
            string errorMessage = null;
            // Both null and "" count as empty, but a name made only of spaces passes.
            if (string.IsNullOrEmpty(_name))
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");

            SetValidationError("Name", errorMessage);
        }

        private void ValidateIsBuildIn()
        {
            string errorMessage = null;

            SetValidationError("IsBuildIn", errorMessage);
        }

        /// <summary>
        /// Extends the base list with every entry of the three collections and then the stereotype
        /// view, in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_profileStereoTypes.Cast<ViewModel>());
            children.AddRange(_profileComponents.Cast<ViewModel>());
            children.AddRange(_applicationComponents.Cast<ViewModel>());
            children.Add(_applicationStereotypesView);
            return children;
        }

        /// <summary>
        /// Routes an incoming child by the property name it belongs to. The casts throw
        /// InvalidCastException if a child of the wrong type arrives under a known name. The
        /// stereotype view is stored in the field directly, skipping the setter, so no validation
        /// or change event runs here. Unknown names go to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ProfileStereoTypes":
                    _profileStereoTypes.Add((ProfileConfigurationStereoTypeViewModel)childViewModel);
                    break;
                case "ProfileComponents":
                    _profileComponents.Add((ProfileConfigurationComponentViewModel)childViewModel);
                    break;
                case "ApplicationComponents":
                    _applicationComponents.Add((ApplicationComponentViewModel)childViewModel);
                    break;
                case "ApplicationStereotypesView":
                    _applicationStereotypesView = (ApplicationStereotypesViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Runs after every branch, including the base-class one, so each child added here ends
            // up with this window as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads in a fixed order: scalar properties, then the three collections, then the
        /// stereotype view, and only then the selection passes. The selection passes look up
        /// entries in ProfileStereoTypes and ProfileComponents; if they ran before the collections
        /// were copied, every lookup would find nothing and everything would start selected. Each
        /// scalar setter calls Validate, so one load triggers several validation rounds.
        /// </summary>
        protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws if view data of any other type is passed.
            var profileDetailViewData = (ProfileConfigurationWindowData)viewData;

            Name = profileDetailViewData.Name;
            IsBuildIn = profileDetailViewData.IsBuildIn;
            IsPrivate = profileDetailViewData.IsPrivate;
            TabPositionSettings = profileDetailViewData.TabPositionSettings;

            // Fills each backing collection from the matching view data list, with this window
            // passed along. The selection passes below depend on these lists.
            _profileStereoTypes
                .CopyFromViewDataCollection(this, profileDetailViewData.ProfileStereoTypes);

            _profileComponents
                .CopyFromViewDataCollection(this, profileDetailViewData.ProfileComponents);

            _applicationComponents
                .CopyFromViewDataCollection(this, profileDetailViewData.ApplicationComponents);

            // Obtains the stereotype view model through ViewModelFactory.GetOrCreate with this
            // window as owner, and passes null through when the data has none. The setter then
            // sets the parent and validates.
            ApplicationStereotypesView = profileDetailViewData.ApplicationStereotypesView != null
                ? ViewModelFactory.GetOrCreate<ApplicationStereotypesViewModel>(this, profileDetailViewData.ApplicationStereotypesView)
                : null;

            if (ApplicationStereotypesView != null)
            {
                // Marks each stereotype in the tree selected unless ProfileStereoTypes holds an
                // entry for it.
                SelectStereoTypesInitially(ApplicationStereotypesView.StereoTypes);
            }

            if (ApplicationComponents != null)
            {
                // Needs both component collections filled above, because it pairs application
                // components with profile entries.
                SelectComponentsInitially();
            }
        }

        /// <summary>
        /// Saves in two stages. First the plain properties and the current contents of both profile
        /// collections are copied out. Then UpdateStereoTypesForSave and UpdateComponentsForSave
        /// add or remove entries in those copies to match the IsSelected flags.
        /// </summary>
        protected override void CopyToViewData(RiaFramework.RiaViewData.ViewData viewData)
        {
            var profileDetailViewData = (ProfileConfigurationWindowData)viewData;

            profileDetailViewData.Name = Name;
            profileDetailViewData.IsBuildIn = IsBuildIn;
            profileDetailViewData.IsPrivate = IsPrivate;

            // This collection is replaced below when a stereotype view is loaded; without one it
            // is what is saved for stereotypes.
            profileDetailViewData.ProfileStereoTypes = _profileStereoTypes.GetViewDataCollection<ProfileConfigurationStereoTypeViewData>();

            profileDetailViewData.ProfileComponents = _profileComponents.GetViewDataCollection<ProfileConfigurationComponentViewData>();

            profileDetailViewData.TabPositionSettings = TabPositionSettings;

            // With a stereotype view, ProfileStereoTypes is replaced with an empty collection here,
            // so UpdateStereoTypesForSave starts from nothing. Only stereotypes that are deselected
            // now get written, and earlier entries drop out unless they are still deselected. The
            // assignment two lines up is overwritten by this one.
            if (ApplicationStereotypesView != null)
            {
                profileDetailViewData.ProfileStereoTypes = new ViewDataCollection<ProfileConfigurationStereoTypeViewData>();
            }

            // ApplicationStereotypesView is null when the profile was loaded without a stereotype
            // view. In that case the profile's stereotypes copied above are saved unchanged.
            UpdateStereoTypesForSave(profileDetailViewData, ApplicationStereotypesView?.StereoTypes);
            // Runs after ProfileComponents was set from _profileComponents above, so existing
            // component entries are looked up there and edited rather than recreated.
            UpdateComponentsForSave(profileDetailViewData);
        }

        /// <summary>
        /// Yields nothing for a window without an entity id; otherwise it yields only its own id.
        /// </summary>
        protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// Walks the stereotype tree depth-first through SubStereotypes and matches each
        /// stereotype, at any depth, against the same flat ProfileStereoTypes list. Entries with a
        /// null StereoTypeId never match. Example: if ProfileStereoTypes holds only an entry for S,
        /// then S becomes unselected and every other stereotype, including S's children, becomes
        /// selected.
        /// </summary>
        private void SelectStereoTypesInitially(IEnumerable<ApplicationSystemStereoTypeViewModel> stereoTypeViewModels)
        {
            foreach (var stereoTypeViewModel in stereoTypeViewModels)
            {
                var profileConfigurationStereoTypeViewModel =
                    ProfileStereoTypes.FirstOrDefault(
                        s => s.StereoTypeId != null && s.StereoTypeId.EqualsIgnoreVersion(stereoTypeViewModel.EntityId));
                stereoTypeViewModel.IsSelected = profileConfigurationStereoTypeViewModel == null;

                SelectStereoTypesInitially(stereoTypeViewModel.SubStereotypes);
            }
        }

        private void SelectPropertyTypesInitially(IEnumerable<ApplicationSystemPropertyTypeViewModel> propertyTypes, IEnumerable<ProfileConfigurationPropertyTypeViewModel> profilePropertyTypes)
        {
            foreach (var propertyType in propertyTypes)
            {
                var profileConfigurationPropertyTypeViewModel =
                    profilePropertyTypes.FirstOrDefault(
                        p => p.PropertyTypeId != null && p.PropertyTypeId.EqualsIgnoreVersion(propertyType.EntityId));
                propertyType.IsSelected = profileConfigurationPropertyTypeViewModel == null;
            }
        }

        /// <summary>
        /// Sets each application component's flags from its profile entry, matched by
        /// ComponentUuid. With no entry, the component and all its children start selected. With an
        /// entry, the component follows IsActive and its children follow the entry's exclusion
        /// lists. Example: if D's entry has IsActive false, D is unselected and all its children
        /// except extension commands are disabled, while each child stays selected unless D's entry
        /// lists it.
        /// </summary>
        private void SelectComponentsInitially()
        {
            if (ApplicationComponents != null)
            {
                foreach (var componentViewModel in ApplicationComponents)
                {
                    var profileComponent = ProfileComponents.FirstOrDefault(p => p.ComponentUuid == componentViewModel.ComponentUuid);
                    // Set before any child is visited, because the children's IsEnabled values
                    // read this flag.
                    componentViewModel.IsSelected = profileComponent == null || profileComponent.IsActive;
                    // Core components stay visible but locked. Their selection still comes from
                    // the profile; only IsEnabled is cleared.
                    componentViewModel.IsEnabled = !componentViewModel.IsCoreComponent;
                    if (profileComponent == null)
                    {
                        SelectAllChildren(componentViewModel);
                    }
                    else
                    {
                        SelectViewTypesInitially(componentViewModel, componentViewModel.ViewTypes, profileComponent);
                    }
                }
            }
        }

        /// <summary>
        /// Selects every child of a component that has no profile entry. Attributes, commands,
        /// compositions and extensions are always enabled here. View types also need
        /// IsProfileRelevant and a selected component, and extension commands follow the component
        /// they extend.
        /// </summary>
        private void SelectAllChildren(ApplicationComponentViewModel model)
        {
            foreach (var viewTypeViewModel in model.ViewTypes)
            {
                viewTypeViewModel.IsSelected = true;
                viewTypeViewModel.IsEnabled = viewTypeViewModel.IsProfileRelevant && model.IsSelected;

                foreach (var viewAttributeViewModel in viewTypeViewModel.ViewAttributes)
                {
                    viewAttributeViewModel.IsSelected = true;
                    viewAttributeViewModel.IsEnabled = true;
                }

                foreach (var commandType in viewTypeViewModel.CommandTypes)
                {
                    commandType.IsSelected = true;
                    commandType.IsEnabled = true;
                }

                foreach (var commandType in viewTypeViewModel.ExtensionCommandTypes)
                {
                    // The extended component is found by matching its EntityId with ComponentId.
                    // If no application component matches, the command stays enabled.
                    var extendedComponentViewModel = ApplicationComponents.FirstOrDefault(aac => aac.EntityId == commandType.ComponentId);
                    commandType.IsSelected = true;
                    commandType.IsEnabled = extendedComponentViewModel?.IsSelected ?? true;
                }

                foreach (var subViewComposition in viewTypeViewModel.ChildViewTypeCompositions)
                {
                    subViewComposition.IsSelected = true;
                    subViewComposition.IsEnabled = true;
                }

                foreach (var extensionViewType in viewTypeViewModel.ExtendingViewTypes)
                {
                    extensionViewType.IsSelected = true;
                    extensionViewType.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Used for a component that has a profile entry. Each view type is selected unless the
        /// entry's ProfileViewTypes lists its ViewUuid, and enabled only if it is profile-relevant
        /// and the component is selected. Each kind of child is then matched against the
        /// corresponding list on the entry. Regular and extension commands both look in
        /// ProfileCommandTypes, so a CommandUuid listed there deselects either kind.
        /// </summary>
        private void SelectViewTypesInitially(ApplicationComponentViewModel componentViewModel,
            IEnumerable<ApplicationViewTypeViewModel> viewTypeViewModels,
            ProfileConfigurationComponentViewModel profileComponent)
        {
            foreach (var viewTypeViewModel in viewTypeViewModels)
            {
                var profileViewType =
                    profileComponent.ProfileViewTypes.FirstOrDefault(
                        p => p.ViewUuid == viewTypeViewModel.ViewUuid);
                viewTypeViewModel.IsSelected = profileViewType == null;
                viewTypeViewModel.IsEnabled = viewTypeViewModel.IsProfileRelevant && componentViewModel.IsSelected;

                SelectViewAttributesInitially(componentViewModel, viewTypeViewModel.ViewAttributes, profileComponent.ProfileViewAttributes);
                SelectCommandTypesInitially(componentViewModel, viewTypeViewModel.CommandTypes, profileComponent.ProfileCommandTypes);
                SelectExtensionCommandTypesInitially(viewTypeViewModel.ExtensionCommandTypes, profileComponent.ProfileCommandTypes);
                SelectSubViewCompositionsInitially(componentViewModel, viewTypeViewModel.ChildViewTypeCompositions, profileComponent.ProfileViewTypeCompositions);
                SelectExtensionViewTypesInitially(componentViewModel, viewTypeViewModel.ExtendingViewTypes, profileComponent.ProfileViewTypeExtensions);
            }
        }

        /// <summary>
        /// Attributes, commands, compositions and extensions share one rule: a child is selected
        /// unless the profile lists its uuid, and enabled exactly when the owning component is
        /// selected.
        /// </summary>
        private void SelectViewAttributesInitially(ApplicationComponentViewModel componentViewModel,
            IEnumerable<ApplicationViewAttributeViewModel> viewAttributeViewModels,
            IEnumerable<ProfileConfigurationViewAttributeViewModel> profileViewAttributes)
        {
            foreach (var viewAttributeViewModel in viewAttributeViewModels)
            {
                var profileViewAttribute =
                    profileViewAttributes.FirstOrDefault(
                        p => p.AttributeUuid == viewAttributeViewModel.AttributeUuid);
                // Example: an attribute whose AttributeUuid appears in ProfileViewAttributes
                // starts unselected, and one absent from that list starts selected.
                viewAttributeViewModel.IsSelected = profileViewAttribute == null;
                viewAttributeViewModel.IsEnabled = componentViewModel.IsSelected;
            }
        }

        /// <summary>
        /// Keyed by CommandUuid. This method covers only the view type's regular commands.
        /// </summary>
        private void SelectCommandTypesInitially(ApplicationComponentViewModel componentViewModel,
            IEnumerable<ApplicationCommandTypeViewModel> commandTypeViewModels,
            IEnumerable<ProfileConfigurationCommandTypeViewModel> profileCommandTypes)
        {
            foreach (var commandTypeViewModel in commandTypeViewModels)
            {
                var profileCommandType =
                    profileCommandTypes.FirstOrDefault(
                        p => p.CommandUuid == commandTypeViewModel.CommandUuid);
                commandTypeViewModel.IsSelected = profileCommandType == null;
                commandTypeViewModel.IsEnabled = componentViewModel.IsSelected;
            }
        }

        /// <summary>
        /// Unlike the other child passes, enabling does not depend on the owning component. An
        /// extension command is enabled by the selection of the component it extends, looked up by
        /// ComponentId, and stays enabled when that component is not in ApplicationComponents.
        /// </summary>
        private void SelectExtensionCommandTypesInitially(
            IEnumerable<ApplicationExtensionCommandTypeViewModel> commandTypeViewModels,
            IEnumerable<ProfileConfigurationCommandTypeViewModel> profileCommandTypes)
        {
            foreach (var commandTypeViewModel in commandTypeViewModels)
            {
                var profileCommandType =
                    profileCommandTypes.FirstOrDefault(
                        p => p.CommandUuid == commandTypeViewModel.CommandUuid);
                commandTypeViewModel.IsSelected = profileCommandType == null;

                var extendedComponentViewModel = ApplicationComponents.FirstOrDefault(aac => aac.EntityId == commandTypeViewModel.ComponentId);
                // Reads the extended component's IsSelected as it stands at this point of the loop
                // over ApplicationComponents. UpdateIsEnabledOnExtensionCommandViews changes these
                // flags afterwards.
                commandTypeViewModel.IsEnabled = extendedComponentViewModel?.IsSelected ?? true;
            }
        }

        /// <summary>
        /// Keyed by CompositionUuid against the entry's ProfileViewTypeCompositions.
        /// </summary>
        private void SelectSubViewCompositionsInitially(ApplicationComponentViewModel componentViewModel,
             IEnumerable<ApplicationViewTypeCompositionViewModel> subViewTypeCompositionViewModels,
             IEnumerable<ProfileConfigurationViewTypeCompositionViewModel> profileSubViewTypeCompositions)
        {
            foreach (var subViewTypeCompositionViewModel in subViewTypeCompositionViewModels)
            {
                var subViewComposition =
                    profileSubViewTypeCompositions.FirstOrDefault(
                        p => p.CompositionUuid == subViewTypeCompositionViewModel.CompositionUuid);
                subViewTypeCompositionViewModel.IsSelected = subViewComposition == null;
                subViewTypeCompositionViewModel.IsEnabled = componentViewModel.IsSelected;
            }
        }

        /// <summary>
        /// Keyed by ExtensionUuid against the entry's ProfileViewTypeExtensions.
        /// </summary>
        private void SelectExtensionViewTypesInitially(ApplicationComponentViewModel componentViewModel,
            IEnumerable<ApplicationViewTypeExtensionViewModel> extensionViewTypes,
            IEnumerable<ProfileConfigurationViewTypeExtensionViewModel> profileExtensionViewTypes)
        {
            foreach (var extensionViewType in extensionViewTypes)
            {
                var profileExtensionViewType =
                    profileExtensionViewTypes.FirstOrDefault(
                        p => p.ExtensionUuid == extensionViewType.ExtensionUuid);
                extensionViewType.IsSelected = profileExtensionViewType == null;
                extensionViewType.IsEnabled = componentViewModel.IsSelected;
            }
        }

        /// <summary>
        /// Brings the flat stored exclusion list into line with the tree's current selection,
        /// recursing into SubStereotypes so every level writes into the same list. A deselected
        /// stereotype without an entry gets one, and a selected stereotype with an entry loses it.
        /// </summary>
        private void UpdateStereoTypesForSave(ProfileConfigurationWindowData profileDetailViewData,
            IEnumerable<ApplicationSystemStereoTypeViewModel> stereotypes)
        {
            if (stereotypes != null)
            {
                foreach (var stereotype in stereotypes)
                {
                    var configurationStereotype =
                        profileDetailViewData.ProfileStereoTypes.Items.FirstOrDefault(
                            p => p.StereoTypeId == stereotype.EntityId);

                    // Example: S deselected with no entry gets a new entry carrying S's EntityId.
                    // T selected with an entry has that entry removed. A deselected stereotype
                    // that already has an entry, or a selected one without an entry, leaves the
                    // list unchanged.
                    if (configurationStereotype == null && !stereotype.IsSelected)
                    {
                        profileDetailViewData.ProfileStereoTypes.Add(new ProfileConfigurationStereoTypeViewData
                        {
                            StereoTypeId = stereotype.EntityId
                        });
                    }
                    else if (configurationStereotype != null && stereotype.IsSelected)
                    {
                        profileDetailViewData.ProfileStereoTypes.Items.Remove(configurationStereotype);
                    }

                    UpdatePropertyTypesForSave(profileDetailViewData, stereotype);

                    UpdateStereoTypesForSave(profileDetailViewData, stereotype.SubStereotypes);
                }
            }
        }

        private void UpdatePropertyTypesForSave(ProfileConfigurationWindowData profileDetailViewData, ApplicationSystemStereoTypeViewModel stereotype)
        {
        }

        /// <summary>
        /// Builds a new component list in ApplicationComponents order and replaces
        /// ProfileComponents with it, so entries whose ComponentUuid matches no application
        /// component are not carried over. Example: stored entries for A and Z with application
        /// components A and B give A, reused with IsActive updated, and a new entry for B. Z is
        /// left out.
        /// </summary>
        private void UpdateComponentsForSave(ProfileConfigurationWindowData profileDetailViewData)
        {
            var profileComponentViewDatas = new List<ProfileConfigurationComponentViewData>();

            if (ApplicationComponents != null)
            {
                foreach (var component in ApplicationComponents)
                {
                    var profileComponent = profileDetailViewData.ProfileComponents.Items.FirstOrDefault(p => p.ComponentUuid == component.ComponentUuid);
                    if (profileComponent == null)
                    {
                        // A new entry gets all five child lists created empty, because the nested
                        // updaters read .Items and call Add on them. Its IsActive comes from the
                        // component's current selection.
                        profileComponent = new ProfileConfigurationComponentViewData
                                               {
                                                   ComponentUuid = component.ComponentUuid,
                                                   ProfileViewTypes = new ViewDataCollection<ProfileConfigurationViewTypeViewData>(),
                                                   ProfileCommandTypes = new ViewDataCollection<ProfileConfigurationCommandTypeViewData>(),
                                                   ProfileViewAttributes = new ViewDataCollection<ProfileConfigurationViewAttributeViewData>(),
                                                   ProfileViewTypeCompositions = new ViewDataCollection<ProfileConfigurationViewTypeCompositionViewData>(),
                                                   ProfileViewTypeExtensions = new ViewDataCollection<ProfileConfigurationViewTypeExtensionViewData>(),
                                                   IsActive = component.IsSelected
                                               };
                    }
                    else
                    {
                        profileComponent.IsActive = component.IsSelected;
                    }

                    // Also runs for inactive components, so their exclusions are kept in step with
                    // the child flags as well.
                    UpdateViewTypesForSave(profileComponent, component);
                    profileComponentViewDatas.Add(profileComponent);
                }
            }

            profileDetailViewData.ProfileComponents = new ViewDataCollection<ProfileConfigurationComponentViewData>(profileComponentViewDatas);
        }

        /// <summary>
        /// Applies the add/remove rule to each view type by ViewUuid. It then hands the same view
        /// type to the five child updaters, which all write into flat lists on the component entry
        /// rather than into a record per view type.
        /// </summary>
        private void UpdateViewTypesForSave(ProfileConfigurationComponentViewData profileComponentViewData, ApplicationComponentViewModel component)
        {
            if (component.ViewTypes != null)
            {
                foreach (var viewType in component.ViewTypes)
                {
                    var configurationViewType = profileComponentViewData.ProfileViewTypes.Items.FirstOrDefault(p => p.ViewUuid == viewType.ViewUuid);

                    if (configurationViewType == null && !viewType.IsSelected)
                    {
                        profileComponentViewData.ProfileViewTypes.Add(new ProfileConfigurationViewTypeViewData
                        {
                            ViewUuid = viewType.ViewUuid
                        });
                    }
                    else if (configurationViewType != null && viewType.IsSelected)
                    {
                        profileComponentViewData.ProfileViewTypes.Items.Remove(configurationViewType);
                    }

                    UpdateViewAttributesForSave(profileComponentViewData, viewType);
                    UpdateCommandTypesForSave(profileComponentViewData, viewType);
                    UpdateExtensionCommandTypesForSave(profileComponentViewData, viewType);
                    UpdateViewCompositionsForSave(profileComponentViewData, viewType);
                    UpdateViewExtensionsForSave(profileComponentViewData, viewType);
                }
            }
        }

        /// <summary>
        /// Attributes are matched by AttributeUuid in the component's ProfileViewAttributes. An
        /// entry is added when the attribute is deselected and missing, and removed when the
        /// attribute is selected and present.
        /// </summary>
        private void UpdateViewAttributesForSave(ProfileConfigurationComponentViewData profileComponentViewData,
            ApplicationViewTypeViewModel viewType)
        {
            if (viewType.ViewAttributes != null)
            {
                foreach (var viewAttribute in viewType.ViewAttributes)
                {
                    var configurationViewAttribute = profileComponentViewData.ProfileViewAttributes.Items.FirstOrDefault(
                        p => p.AttributeUuid == viewAttribute.AttributeUuid);

                    if (configurationViewAttribute == null && !viewAttribute.IsSelected)
                    {
                        profileComponentViewData.ProfileViewAttributes.Add(new ProfileConfigurationViewAttributeViewData
                        {
                            AttributeUuid = viewAttribute.AttributeUuid
                        });
                    }
                    else if (configurationViewAttribute != null && viewAttribute.IsSelected)
                    {
                        profileComponentViewData.ProfileViewAttributes.Items.Remove(
                            configurationViewAttribute);
                    }
                }
            }
        }

        /// <summary>
        /// Regular commands are matched by CommandUuid in ProfileCommandTypes, under the same
        /// add/remove rule.
        /// </summary>
        private void UpdateCommandTypesForSave(ProfileConfigurationComponentViewData profileComponentViewData,
            ApplicationViewTypeViewModel viewType)
        {
            if (viewType.CommandTypes != null)
            {
                foreach (var commandType in viewType.CommandTypes)
                {
                    var configurationCommandType =
                        profileComponentViewData.ProfileCommandTypes.Items.FirstOrDefault(p => p.CommandUuid == commandType.CommandUuid);

                    if (configurationCommandType == null && !commandType.IsSelected)
                    {
                        profileComponentViewData.ProfileCommandTypes.Add(new ProfileConfigurationCommandTypeViewData
                        {
                            CommandUuid = commandType.CommandUuid
                        });
                    }
                    else if (configurationCommandType != null && commandType.IsSelected)
                    {
                        profileComponentViewData.ProfileCommandTypes.Items.Remove(configurationCommandType);
                    }
                }
            }
        }

        /// <summary>
        /// Extension commands go into the same ProfileCommandTypes list as regular commands, so a
        /// regular and an extension command with the same CommandUuid share one entry. For each
        /// view type this pass runs after the regular one.
        /// </summary>
        private void UpdateExtensionCommandTypesForSave(ProfileConfigurationComponentViewData profileComponentViewData,
            ApplicationViewTypeViewModel viewType)
        {
            if (viewType.CommandTypes != null)
            {
                foreach (var extensionCommandType in viewType.ExtensionCommandTypes)
                {
                    var configurationCommandType =
                        profileComponentViewData.ProfileCommandTypes.Items.FirstOrDefault(
                            p => p.CommandUuid == extensionCommandType.CommandUuid);

                    if (configurationCommandType == null && !extensionCommandType.IsSelected)
                    {
                        profileComponentViewData.ProfileCommandTypes.Add(new ProfileConfigurationCommandTypeViewData
                        {
                            CommandUuid = extensionCommandType.CommandUuid
                        });
                    }
                    else if (configurationCommandType != null && extensionCommandType.IsSelected)
                    {
                        profileComponentViewData.ProfileCommandTypes.Items.Remove(configurationCommandType);
                    }
                }
            }
        }

        /// <summary>
        /// Child view compositions are matched by CompositionUuid in ProfileViewTypeCompositions.
        /// </summary>
        private void UpdateViewCompositionsForSave(ProfileConfigurationComponentViewData profileComponentViewData,
            ApplicationViewTypeViewModel viewType)
        {
            if (viewType.ChildViewTypeCompositions != null)
            {
                foreach (var viewComposition in viewType.ChildViewTypeCompositions)
                {
                    var configurationViewComposition =
                        profileComponentViewData.ProfileViewTypeCompositions.Items.FirstOrDefault(
                            p => p.CompositionUuid == viewComposition.CompositionUuid);

                    if (configurationViewComposition == null && !viewComposition.IsSelected)
                    {
                        profileComponentViewData.ProfileViewTypeCompositions
                            .Add(new ProfileConfigurationViewTypeCompositionViewData
                            {
                                CompositionUuid = viewComposition.CompositionUuid
                            });
                    }
                    else if (configurationViewComposition != null && viewComposition.IsSelected)
                    {
                        profileComponentViewData.ProfileViewTypeCompositions.Items
                            .Remove(configurationViewComposition);
                    }
                }
            }
        }

        /// <summary>
        /// Extending view types are matched by ExtensionUuid in ProfileViewTypeExtensions.
        /// </summary>
        private void UpdateViewExtensionsForSave(ProfileConfigurationComponentViewData profileComponentViewData,
            ApplicationViewTypeViewModel viewType)
        {
            if (viewType.ExtendingViewTypes != null)
            {
                foreach (var viewExtension in viewType.ExtendingViewTypes)
                {
                    var configurationViewExtension =
                        profileComponentViewData.ProfileViewTypeExtensions.Items.FirstOrDefault(
                            p => p.ExtensionUuid == viewExtension.ExtensionUuid);

                    if (configurationViewExtension == null && !viewExtension.IsSelected)
                    {
                        profileComponentViewData.ProfileViewTypeExtensions.Add(
                            new ProfileConfigurationViewTypeExtensionViewData
                            {
                                ExtensionUuid = viewExtension.ExtensionUuid
                            });
                    }
                    else if (configurationViewExtension != null && viewExtension.IsSelected)
                    {
                        profileComponentViewData.ProfileViewTypeExtensions.Items.Remove(
                            configurationViewExtension);
                    }
                }
            }
        }

        /// <summary>
        /// Sets IsEnabled on every extension command that extends the given component, across all
        /// components and their view types. IsSelected and the stored profile data are left as they
        /// are.
        /// </summary>
        public void UpdateIsEnabledOnExtensionCommandViews(bool isEnabled, RiaFramework.RiaViewData.EntityId componentId)
        {
            foreach (var applicationComponentViewModel in ApplicationComponents)
            {
                foreach (var applicationViewTypeViewModel in applicationComponentViewModel.ViewTypes)
                {
                    foreach (var extensionCommandTypeViewModel in applicationViewTypeViewModel.ExtensionCommandTypes)
                    {
                        // Matched with ==, the same comparison the load passes use between
                        // ComponentId and EntityId.
                        if (extensionCommandTypeViewModel.ComponentId == componentId)
                            extensionCommandTypeViewModel.IsEnabled = isEnabled;
                    }
                }
            }
        }

        #region IsPrivate
        /// <summary>
        /// Copied to and from the view data like Name but has no rule, since ValidateIsPrivate
        /// always clears its error.
        /// </summary>
        public bool IsPrivate
        {
            get => _isPrivate;
            set
            {
                if (_isPrivate != value)
                {
                    _isPrivate = value;
                    Validate();
                    FirePropertyChanged("IsPrivate");
                }
            }
        }

        private void ValidateIsPrivate()
        {
            string errorMessage = null;
            SetValidationError("IsPrivate", errorMessage);
        }
        #endregion

        /// <summary>
        /// Drops the entry from the backing list, and the read-only ProfileStereoTypes reflects the
        /// removal.
        /// </summary>
        public void RemoveItemFromProfileStereoTypes(ProfileConfigurationStereoTypeViewModel item)
        {
            _profileStereoTypes.Remove(item);
        }

        /// <summary>
        /// Drops the entry from the backing list. A later CopyToViewData then saves without it, and
        /// UpdateComponentsForSave creates a fresh one if the component is still offered.
        /// </summary>
        public void RemoveItemFromProfileComponents(ProfileConfigurationComponentViewModel item)
        {
            _profileComponents.Remove(item);
        }

        #region ApplicationStereotypesView
        /// <summary>
        /// Compared by reference, so assigning the same instance does nothing. A new non-null value
        /// gets this window as parent before validation and the change event, and null is accepted
        /// without error.
        /// </summary>
        public ApplicationStereotypesViewModel ApplicationStereotypesView
        {
            get => _applicationStereotypesView;
            set
            {
                if (!ReferenceEquals(_applicationStereotypesView, value))
                {
                    _applicationStereotypesView = value;
                    _applicationStereotypesView?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("ApplicationStereotypesView");
                }
            }
        }

        private void ValidateApplicationStereotypesView()
        {
            string errorMessage = null;
            SetValidationError("ApplicationStereotypesView", errorMessage);
        }
        #endregion

        #region TabPositionSettings
        /// <summary>
        /// Only copied between the view data and this property; nothing in this class reads or
        /// parses its content.
        /// </summary>
        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string errorMessage = null;
            SetValidationError("TabPositionSettings", errorMessage);
        }
        #endregion

        /// <summary>
        /// These collection validators never set a message, so they only clear any error stored
        /// under their property names.
        /// </summary>
        private void ValidateProfileStereoTypes()
        {
            string errorMessage = null;

            SetValidationError("ProfileStereoTypes", errorMessage);
        }

        private void ValidateProfileComponents()
        {
            string errorMessage = null;

            SetValidationError("ProfileComponents", errorMessage);
        }

        private void ValidateApplicationComponents()
        {
            string errorMessage = null;

            SetValidationError("ApplicationComponents", errorMessage);
        }
    }
}
