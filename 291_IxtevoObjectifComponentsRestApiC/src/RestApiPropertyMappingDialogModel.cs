/*
 * Backs a dialog that maps source artifacts onto stereotypes and their properties and values onto
 * property types and property type values. CopyFromViewData loads the process, project and
 * application values and the two child collections from the view data. It then builds
 * AllAvailableStereoTypes, a sorted flat list with an empty "not selected" entry first.
 * InitMappingsFromConfiguration and InitDefaultStereotypeMapping fill in mapped stereotypes by
 * matching keys and names against that list, so they need it built first. CopyToViewData writes
 * only the scalars and the two owned collections back. Each scalar setter runs Validate before
 * raising its change notification.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;

    [ViewModelAttribute(typeof(RestApiPropertyMappingDialogData))]
    public class RestApiPropertyMappingDialogModel: ValidatingViewModel
    {
        public RestApiPropertyMappingDialogModel()
        {
            // Field initializers run before this body, so the backing collections already exist
            // here. The public properties are read-only live views: callers see every change but
            // must add and remove items through the CreateItemIn and RemoveItemFrom methods.
            ArtifactMappings = new ReadOnlyObservableCollection<RestApiArtifactMappingViewModel>(this._artifactMappings);
            AvailableStereoTypes = new ReadOnlyObservableCollection<AvailableStereoTypeViewModel>(this._availableStereoTypes);
            AllAvailableStereoTypes = new ReadOnlyObservableCollection<AvailableStereoTypeViewModel>(this._allAvailableStereoTypes);
        }

        /// <summary>
        /// Runs the per-property checks in a fixed order. As shown, each check records a null
        /// message under its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateProcessName();
            ValidateArtifactMappings();
            ValidateAvailableStereoTypes();
            ValidateAllAvailableStereoTypes();
            ValidateSelectedSourceArtifactMapping();
            ValidateSelectedArtifactPropertyMapping();
            ValidateInitializingMappingsFromConfiguration();
            ValidateProjectName();
            ValidateApplication();
        }

        private void ValidateProcessName()
        {

            String message = null;
            SetValidationError("ProcessName", message);
        }

        private void ValidateArtifactMappings()
        {

            String message = null;
            SetValidationError("ArtifactMappings", message);
        }

        private void ValidateAvailableStereoTypes()
        {

            String message = null;
            SetValidationError("AvailableStereoTypes", message);
        }

        /// <summary>
        /// Adds the artifact mappings and the top-level available stereotypes to the base children.
        /// The flattened AllAvailableStereoTypes list, including its locally built empty entry, is
        /// not reported as children.
        /// </summary>
        protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> res = base.GetChildren();
            res.AddRange(_artifactMappings.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            res.AddRange(_availableStereoTypes.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            return res;
        }

        /// <summary>
        /// Routes a child by the property name string. A view model of the wrong type for
        /// "ArtifactMappings" or "AvailableStereoTypes" makes the cast throw InvalidCastException.
        /// The parent is set after every branch, including the base call.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, String propertyName)
        {
            if (propertyName == "ArtifactMappings")
            {
                _artifactMappings.Add((RestApiArtifactMappingViewModel)childViewModel);
            }
            else if (propertyName == "AvailableStereoTypes")
            {
                _availableStereoTypes.Add((AvailableStereoTypeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The order matters. InitAllAvailableStereoTypes reads AvailableStereoTypes, so it must
        /// run after _availableStereoTypes is filled. Otherwise the flat list would hold only the
        /// empty entry. Each scalar assignment goes through its setter, so each may trigger
        /// Validate and a change notification.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RestApiPropertyMappingDialogData typedData = (RestApiPropertyMappingDialogData)viewData;
            ProcessName = typedData.ProcessName;
            ProjectName = typedData.ProjectName;
            Application = typedData.Application;
            _artifactMappings.CopyFromViewDataCollection(this, typedData.ArtifactMappings);
            _availableStereoTypes.CopyFromViewDataCollection(this, typedData.AvailableStereoTypes);

            this.InitAllAvailableStereoTypes();
        }

        /// <summary>
        /// Only ProcessName, ProjectName, Application and the two owned collections go back into
        /// the view data. The flat stereotype list and both selections stay in the view model only.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            RestApiPropertyMappingDialogData typedData = (RestApiPropertyMappingDialogData)viewData;
            typedData.ProcessName = ProcessName;
            typedData.ProjectName = ProjectName;
            typedData.Application = Application;
            typedData.ArtifactMappings = _artifactMappings.GetViewDataCollection<RestApiArtifactMappingViewData>();
            typedData.AvailableStereoTypes = _availableStereoTypes.GetViewDataCollection<AvailableStereoTypeViewData>();
        }

        /// <summary>
        /// Yields no ids while EntityId is null, and exactly one id otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private readonly ViewModelCollection<RestApiArtifactMappingViewModel> _artifactMappings = new ViewModelCollection<RestApiArtifactMappingViewModel>();
        private readonly ViewModelCollection<AvailableStereoTypeViewModel> _availableStereoTypes = new ViewModelCollection<AvailableStereoTypeViewModel>();
        /// <summary>
        /// True only while InitMappingsFromConfiguration runs, so other code in the assembly can
        /// tell loaded values from user edits. It is reset only after the loop ends, so an
        /// exception thrown inside the loop leaves it true.
        /// </summary>
        internal bool InitializingMappingsFromConfiguration { get; private set; }
        private RestApiArtifactMappingViewModel _selectedSourceArtifactMapping;
        private RestApiArtifactPropertyMappingViewModel _selectedArtifactPropertyMapping;
        /// <summary>
        /// Rebuilt from scratch by InitAllAvailableStereoTypes on every CopyFromViewData. It is
        /// exposed only through the read-only AllAvailableStereoTypes wrapper.
        /// </summary>
        private ObservableCollection<AvailableStereoTypeViewModel> _allAvailableStereoTypes = new ObservableCollection<AvailableStereoTypeViewModel>();
        private string _projectName = null;
        private string _application = null;

        public ReadOnlyObservableCollection<AvailableStereoTypeViewModel> AllAvailableStereoTypes
        {
            get;
            private set;
        }

       	/// <summary>
       	/// Same pattern as the other scalar setters. Nothing happens when the value is unchanged.
       	/// Validate runs before FirePropertyChanged, so a listener that reacts to the notification
       	/// already sees the updated validation state.
       	/// </summary>
       	public String ProcessName
		{
			get { return _processName; }
			set
			{
				if (_processName != value)
				{
					_processName = value;
					Validate();
					FirePropertyChanged("ProcessName");
				}
			}
		}
		private String _processName;

       	public ReadOnlyObservableCollection<RestApiArtifactMappingViewModel> ArtifactMappings { get; private set; }

        /// <summary>
        /// With localInitialization true, the item is built here and initialised with this EntityId
        /// and this model as parent. Otherwise ViewModelService creates it with a 0 argument and
        /// null. In both cases it is added through the owning collection with this model passed
        /// along.
        /// </summary>
        public RestApiArtifactMappingViewModel CreateItemInArtifactMappings(bool localInitialization)
        {
            RestApiArtifactMappingViewModel newViewModel;
            if (localInitialization)
            {
                newViewModel = new RestApiArtifactMappingViewModel();
                newViewModel.InitNew(this.EntityId, this);
            }
            else
            {
                newViewModel = ViewModelService.InitViewModel<RestApiArtifactMappingViewModel>(this, 0, null);
            }
            this._artifactMappings.Add(this, newViewModel);
            return newViewModel;
        }

        /// <summary>
        /// Removes through the backing collection, so the read-only ArtifactMappings view updates
        /// too.
        /// </summary>
        public void RemoveItemFromArtifactMappings(RestApiArtifactMappingViewModel item)
        {
            this._artifactMappings.Remove(item);
        }

       	public ReadOnlyObservableCollection<AvailableStereoTypeViewModel> AvailableStereoTypes { get; private set; }

        public AvailableStereoTypeViewModel CreateItemInAvailableStereoTypes(bool localInitialization)
        {
            AvailableStereoTypeViewModel newViewModel;
            if (localInitialization)
            {
                newViewModel = new AvailableStereoTypeViewModel();
                newViewModel.InitNew(this.EntityId, this);
            }
            else
            {
                newViewModel = ViewModelService.InitViewModel<AvailableStereoTypeViewModel>(this, 0, null);
            }
            this._availableStereoTypes.Add(this, newViewModel);
            return newViewModel;
        }

        public void RemoveItemFromAvailableStereoTypes(AvailableStereoTypeViewModel item)
        {
            this._availableStereoTypes.Remove(item);
        }

        /// <summary>
        /// When a mapping with no stereotype is selected, it gets the empty entry, so a selector
        /// bound to AllAvailableStereoTypes shows "not selected" instead of nothing. If the flat
        /// list has not been built yet, FirstOrDefault returns null and MappedStereoType stays
        /// null. Deselecting, by setting null, skips this step.
        /// </summary>
        public RestApiArtifactMappingViewModel SelectedSourceArtifactMapping
		{
			get { return _selectedSourceArtifactMapping; }
			set
			{
				if (_selectedSourceArtifactMapping != value)
				{
					_selectedSourceArtifactMapping = value;
                    if (this.SelectedSourceArtifactMapping != null &&
                        this.SelectedSourceArtifactMapping.MappedStereoType == null)
                    {
                        this.SelectedSourceArtifactMapping.MappedStereoType = this.AllAvailableStereoTypes.FirstOrDefault(s => s.IsEmptyValue);
                    }

					Validate();
					FirePropertyChanged("SelectedSourceArtifactMapping");
				}
			}
		}

		/// <summary>
		/// Plain selection property with the same change check, Validate, then notify order as the
		/// other setters.
		/// </summary>
		public RestApiArtifactPropertyMappingViewModel SelectedArtifactPropertyMapping
		{
			get { return _selectedArtifactPropertyMapping; }
			set
			{
				if (_selectedArtifactPropertyMapping != value)
				{
					_selectedArtifactPropertyMapping = value;
					Validate();
					FirePropertyChanged("SelectedArtifactPropertyMapping");
				}
			}
		}

        /// <summary>
        /// Looks at this model and at each artifact mapping's own recursive check. The available
        /// stereotypes are not checked. With no artifact mappings, All returns true, so the result
        /// equals IsValid.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                if (!this.IsValid)
                {
                    return false;
                }
                else
                {
                    return this._artifactMappings.All(m => m.SelfAndChildrenAreValid);
                }
            }
        }

        /// <summary>
        /// Clears the list, adds the available stereotypes together with their SubStereoTypes as
        /// gathered by WithChildren, and sorts them by Name. The empty entry is inserted at index 0
        /// after sorting, so it stays first whatever its localized name. Example: if WithChildren
        /// yields Task, Bug and Epic, the list becomes [not selected, Bug, Epic, Task].
        /// </summary>
        private void InitAllAvailableStereoTypes()
        {
            this._allAvailableStereoTypes.Clear();

            foreach (var availableStereoType
                in this.AvailableStereoTypes.WithChildren(s => s.SubStereoTypes).OrderBy(s => s.Name))
            {
                this._allAvailableStereoTypes.Add(availableStereoType);
            }

            var emptyAsset = this.BuildEmptyStereoType();
            this._allAvailableStereoTypes.Insert(0, emptyAsset);
        }

        /// <summary>
        /// Built with no entity id and flagged IsEmptyValue, which is how the selection setter
        /// finds it. It never enters _availableStereoTypes, so it is never copied back to the view
        /// data.
        /// </summary>
        private AvailableStereoTypeViewModel BuildEmptyStereoType()
        {
            var viewModel = new AvailableStereoTypeViewModel();
            viewModel.InitNew(null);
            viewModel.Name = LocalizationManager.Instance.LocalizeString("RestApiPropertyMappingDialog_ComboItem_NotSelected", true, false, false);
            viewModel.IsEmptyValue = true;

            return viewModel;
        }

        /// <summary>
        /// Requires AllAvailableStereoTypes to be built and each artifact mapping's property lists
        /// to be present. Matching works level by level. An artifact matches by SourceKey and its
        /// stereotype by Name. A property matches by SourceKey and its type by Name,
        /// PropertyTypeKind and IsBuiltIn together. A value matches by SourceKey and its type value
        /// by Name. Name comparisons use ordinal, case-sensitive string equality. Entries with no
        /// match are skipped silently, and with duplicates the first match wins.
        /// </summary>
        internal void InitMappingsFromConfiguration(List<RestApiArtifactMappingConfiguration> artifactMappingConfigurations)
        {
            this.InitializingMappingsFromConfiguration = true;
            foreach (var artifactMappingConfiguration in artifactMappingConfigurations)
            {
                var artifactMapping =
                    this.ArtifactMappings.FirstOrDefault(m => m.SourceKey == artifactMappingConfiguration.SourceKey);
                if (artifactMapping != null)
                {
                    var mappedStereoType =
                        this.AllAvailableStereoTypes.FirstOrDefault(s => s.Name == artifactMappingConfiguration.MappedStereoTypeName);
                    // When the saved stereotype name is no longer present, the artifact keeps its
                    // current mapping. Its query string and all of its property mappings from the
                    // configuration are skipped as well.
                    if (mappedStereoType != null)
                    {
                        artifactMapping.MappedStereoType = mappedStereoType;
                        artifactMapping.QueryString = artifactMappingConfiguration.QueryString;

                        foreach (var artifactPropertyMappingConfiguration in artifactMappingConfiguration.PropertyMappings)
                        {
                            var propertyMapping =
                                artifactMapping.PropertyMappings
                                    .FirstOrDefault(p => p.SourceKey == artifactPropertyMappingConfiguration.SourceKey);
                            if (propertyMapping != null)
                            {
                                var mappedPropertyType =
                                    propertyMapping.AvailablePropertyTypes
                                        .FirstOrDefault(s => s.Name == artifactPropertyMappingConfiguration.MappedPropertyName &&
                                                             s.PropertyTypeKind == artifactPropertyMappingConfiguration.PropertyTypeKind &&
                                                             s.IsBuiltIn == artifactPropertyMappingConfiguration.MappedPropertyIsBuiltIn);

                                // A property type is taken only when name, kind and built-in flag
                                // all match. For example, a saved built-in "Status" does not match
                                // a non-built-in "Status". When nothing matches, the saved
                                // direction and value mappings for that property are ignored.
                                if (mappedPropertyType != null)
                                {
                                    propertyMapping.MappedPropertyType = mappedPropertyType;
                                    propertyMapping.SynchronizationDirection = artifactPropertyMappingConfiguration.SynchronizationDirection;
                                    // A saved two-way direction is not kept for a property that
                                    // can sync only one way. It is turned into
                                    // Objectif-to-external sync, and a warning is raised so the
                                    // user sees the change.
                                    if (propertyMapping.SynchronizationDirection == RestApiSynchronizationDirection.Both &&
                                        propertyMapping.IsSyncOnlyInOneDirection)
                                    {
                                        propertyMapping.ShowSyncOnlyInOneDirectionWarning = true;
                                        propertyMapping.SynchronizationDirection = RestApiSynchronizationDirection.OnlyToRestApi;
                                    }

                                    // Value mappings are read from propertyMapping after
                                    // MappedPropertyType has been assigned above. Only mappings
                                    // whose saved value name is still offered are applied.
                                    foreach (var artifactPropertyValueMappingConfiguration in artifactPropertyMappingConfiguration.PropertyValueMappings)
                                    {
                                        var propertyValueMapping =
                                            propertyMapping.PropertyValueMappings
                                                .FirstOrDefault(p => p.SourceKey == artifactPropertyValueMappingConfiguration.SourceKey);
                                        if (propertyValueMapping != null)
                                        {
                                            var mappedPropertyTypeValue =
                                                propertyValueMapping.AvailablePropertyTypeValues
                                                    .FirstOrDefault(s => s.Name == artifactPropertyValueMappingConfiguration.MappedPropertyValueName);

                                            if (mappedPropertyTypeValue != null)
                                            {
                                                propertyValueMapping.MappedPropertyTypeValue = mappedPropertyTypeValue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            this.InitializingMappingsFromConfiguration = false;
        }

        /// <summary>
        /// Does something only when IsJiraConfiguration accepts Application. Each artifact is
        /// matched to the stereotype named "JIRA_" plus its SourceName. For example, SourceName
        /// "Story" looks for "JIRA_Story". A match overwrites any current mapping, and no match
        /// leaves the mapping as it was. Needs AllAvailableStereoTypes to be built first.
        /// </summary>
        public void InitDefaultStereotypeMapping()
        {
            if (RestApiApplicationConstants.IsJiraConfiguration(this.Application))
            {
                foreach (var artifactMapping in this.ArtifactMappings)
                {
                    var mappedStereoType =
                        this.AllAvailableStereoTypes.FirstOrDefault(s => s.Name == ("JIRA_" + artifactMapping.SourceName));
                    if (mappedStereoType != null)
                    {
                        artifactMapping.MappedStereoType = mappedStereoType;
                    }
                }
            }
        }

        private void ValidateAllAvailableStereoTypes()
        {

            String message = null;
            SetValidationError("AllAvailableStereoTypes", message);
        }

        private void ValidateSelectedSourceArtifactMapping()
        {

            String message = null;
            SetValidationError("SelectedSourceArtifactMapping", message);
        }

        private void ValidateSelectedArtifactPropertyMapping()
        {

            String message = null;
            SetValidationError("SelectedArtifactPropertyMapping", message);
        }

        private void ValidateInitializingMappingsFromConfiguration()
        {

            String message = null;
            SetValidationError("InitializingMappingsFromConfiguration", message);
        }

       	public String ProjectName
		{
			get { return _projectName; }
			set
			{
				if (_projectName != value)
				{
					_projectName = value;
					Validate();
					FirePropertyChanged("ProjectName");
				}
			}
		}

        private void ValidateProjectName()
        {

            String message = null;
            SetValidationError("ProjectName", message);
        }

       	/// <summary>
       	/// The value is read by ShowProcessName, ShowJQLQueryTab and InitDefaultStereotypeMapping
       	/// to choose behaviour for each application.
       	/// </summary>
       	public String Application
		{
			get { return _application; }
			set
			{
				if (_application != value)
				{
					_application = value;
					Validate();
					FirePropertyChanged("Application");
				}
			}
		}

        private void ValidateApplication()
        {

            String message = null;
            SetValidationError("Application", message);
        }

       	/// <summary>
       	/// Computed from Application on every read through IsAzureDevOpsConfiguration. There is no
       	/// stored value.
       	/// </summary>
       	public Boolean ShowProcessName
		{
			get
			{
				 return RestApiApplicationConstants.IsAzureDevOpsConfiguration(this.Application);
			}
		}

       	/// <summary>
       	/// Computed from Application on every read through IsJiraConfiguration, the same test that
       	/// InitDefaultStereotypeMapping uses.
       	/// </summary>
       	public Boolean ShowJQLQueryTab
		{
			get
			{
				 return RestApiApplicationConstants.IsJiraConfiguration(this.Application);
			}
		}
    }
}
